/*
 * Loads images by URL into UITexture components, trying an in-memory dictionary first, then a disk
 * cache indexed by numbered PlayerPrefs entries, and then the network. ImageFromURL shows a
 * placeholder right away and either applies a texture from memory or enqueues the request.
 * downloadCacheDequeue drains the cache queue one request at a time and passes misses to the
 * download queue. downloadDequeue drains that queue through textureDownload and downloadStart, and
 * each new download is also written to disk. Each stage keeps two parallel queues, one for the
 * flags and URL and one for the target, and they must be enqueued and dequeued together to stay
 * aligned.
 */
using Script.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// FileCache를 이용한 Texture캐슁 및 다운로드 매니져
/// </summary>
public class ImageDownloadManager : Singleton<ImageDownloadManager>
{
    /// <summary>
    /// True while downloadDequeue is processing an item; together with the queue count it decides
    /// whether a new consumer coroutine must be started.
    /// </summary>
    private bool isDownload = false;
    private bool isCacheDownload = false;
    /// <summary>
    /// The tuple items are (isPixelPerfect, isDuplicate, url); DownloadQueue2 holds the matching
    /// target at the same position.
    /// </summary>
    private Queue<UniRx.Tuple<bool, bool, string>> DownloadQueue = new Queue<UniRx.Tuple<bool, bool, string>>();   // 텍스쳐 다운로드 및 적용 순서 
    private Queue<UITexture> DownloadQueue2 = new Queue<UITexture>();   // ugui_texture 적용

    // url별 텍스쳐 메모리 캐시
    private Dictionary<string, Texture2D> TextureDic = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Uses the same tuple layout as DownloadQueue; ImageFromURL fills it and downloadCacheDequeue
    /// drains it.
    /// </summary>
    private Queue<UniRx.Tuple<bool, bool, string>> CacheQueue = new Queue<UniRx.Tuple<bool, bool, string>>();   // 텍스쳐 캐슁 및 적용(Disk) 순서
    private Queue<UITexture> CacheQueue2 = new Queue<UITexture>();      // ugui_texture 적용

    /// <summary>
    /// Destroys every memory-cached texture on each scene load, so none outlive the scene; the disk
    /// cache and its PlayerPrefs slots remain.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        if (TextureDic.Count > 0)
        {
            foreach (Texture2D tex in TextureDic.Values)
            {
                UnityEngine.Object.Destroy(tex);
            }
            TextureDic.Clear();
        }
    }


    public void ImageFromURL(string imageURL, GameObject go, bool isPixelPerfect = false, bool isDuplicate = false)
    {
        if (go)
        {
            if (string.IsNullOrEmpty(imageURL))
            {
                UITexture texP = go.GetComponent<UITexture>();
                if (texP == null)
                {
                    texP = go.AddComponent<UITexture>();
                }
                UICustomUtils.SetTexture(texP, "Public/Texture/Basic/JobIcon/No Image", isPixelPerfect);
            }
            else
            {
                UITexture tex = go.GetComponent<UITexture>();
                if (tex == null)
                {
                    tex = go.AddComponent<UITexture>();
                }
                // The placeholder is set even on a memory hit, so the target shows it until a real
                // texture is assigned, or keeps it if loading fails.
                UICustomUtils.SetTexture(tex, "Public/Texture/Basic/JobIcon/No Image", isPixelPerfect);

                if (TextureDic.ContainsKey(imageURL))
                {
                    Texture2D mTex = TextureDic[imageURL];

                    if (mTex != null)
                    {
                        // With isDuplicate the target gets its own copy, so it does not share the
                        // dictionary's texture object.
                        if (isDuplicate)
                        {
                            mTex = Instantiate(mTex) as Texture2D;
                        }
                        tex.mainTexture = mTex;

                        if (isPixelPerfect)
                        {
                            StartCoroutine("waitMakePixelPerfect", tex);
                        }
                    }
                }
                else
                {
                    CacheQueue.Enqueue(UniRx.Tuple.Create(isPixelPerfect, isDuplicate, imageURL));
                    CacheQueue2.Enqueue(tex);

                    // A consumer is started only when this is the first queued request and none is
                    // running; otherwise the running downloadCacheDequeue loop picks this request
                    // up.
                    if (CacheQueue.Count == 1 && isCacheDownload == false)
                    {
                        StartCoroutine(downloadCacheDequeue());
                    }
                }
            }
        }
    }

    public void ImageFromURL(string imageURL, UITexture uiTexture, bool isPixelPerfect = false, bool isDuplicate = false)
    {
        ImageFromURL(imageURL, uiTexture.gameObject, isPixelPerfect, isDuplicate);
    }


    IEnumerator downloadDequeue()
    {
        while (DownloadQueue.Count > 0)
        {
            isDownload = true;
            // Both queues are dequeued together so each tuple stays paired with its target; the
            // next item waits until this whole download finishes.
            yield return StartCoroutine(textureDownload(DownloadQueue.Dequeue(), DownloadQueue2.Dequeue()));
            yield return new WaitForSeconds(0.01f);
            isDownload = false;
        }
    }

    IEnumerator downloadCacheDequeue()
    {
        while (CacheQueue.Count > 0)
        {
            isCacheDownload = true;
            UniRx.Tuple<bool, bool, string> que = CacheQueue.Dequeue();
            UITexture uiTexture = CacheQueue2.Dequeue();
            string url = que.Item3;
            bool isPixelPerfect = que.Item1;
            bool isDuplicate = que.Item2;

            bool success = false;

            int keyIndex = 0;
            WWW www = null;
            // Scans slots 0, 1, 2 and so on until a stored URL matches or the first missing URL
            // key ends the search. For example, if slots 0 and 1 hold other URLs and slot 2 is
            // empty, the scan stops at 2 with success still false.
            while (true)
            {
                if (PlayerPrefs.HasKey(getURLKey(keyIndex)))
                {
                    if (PlayerPrefs.GetString(getURLKey(keyIndex)) == url)
                    {
                        string path = "file:///" + getImagePath(keyIndex);
                        www = new WWW(path);
                        yield return www;

                        if (string.IsNullOrEmpty(www.error))
                        {
                            success = true;
                        }
                        else
                        {
                            // A failed file read is treated as a miss, so the URL is downloaded
                            // again below.
                            Constants.LogError(www.error);
                            www.Dispose();
                        }
                        break;
                    }
                }
                else
                {
                    break;
                }
                keyIndex++;
            }

            if (success)
            {
                Texture2D mTex = www.texture;
                www.Dispose();

                // The dictionary may already hold this URL from an earlier request, so Add is
                // guarded against a duplicate key.
                if (!TextureDic.ContainsKey(url))
                    TextureDic.Add(url, mTex);

                if (uiTexture != null)
                {
                    if (isDuplicate)
                    {
                        mTex = Instantiate(mTex) as Texture2D;
                    }
                    uiTexture.mainTexture = mTex;

                    if (isPixelPerfect)
                    {
                        StartCoroutine("waitMakePixelPerfect", uiTexture);
                    }
                }
            }
            else
            {
                // A miss moves to the download stage with the same flags and target.
                DownloadQueue.Enqueue(UniRx.Tuple.Create(isPixelPerfect, isDuplicate, url));
                DownloadQueue2.Enqueue(uiTexture);

                if (DownloadQueue.Count == 1 && isDownload == false)
                {
                    StartCoroutine(downloadDequeue());
                }
            }
            
            yield return new WaitForSeconds(0.01f);
            isCacheDownload = false;
        }

    }


    IEnumerator textureDownload(UniRx.Tuple<bool, bool, string> url, UITexture uiTexture)
    {
        // Downloads only when the URL is not already in memory, so a URL queued twice reuses the
        // first result.
        if (!TextureDic.ContainsKey(url.Item3))
        {
            yield return StartCoroutine(downloadStart(url.Item3, uiTexture, url.Item1));
        }

        // After a failed download there is no entry, so the target keeps its placeholder.
        if (uiTexture != null && TextureDic.ContainsKey(url.Item3))
        {
            Texture2D mTex = TextureDic[url.Item3];

            if (mTex != null)
            {
                if (url.Item2)
                {
                    mTex = Instantiate(mTex) as Texture2D;
                }
                uiTexture.mainTexture = mTex;

                if (url.Item1)
                {
                    StartCoroutine("waitMakePixelPerfect", uiTexture);
                }
            }
        }
    }

    /// <summary>
    /// Waits for the end of the frame so the new texture is in place before resizing; the target
    /// may have been destroyed in the meantime, which is why it is checked.
    /// </summary>
    IEnumerator waitMakePixelPerfect(UITexture texture)
    {
        yield return new WaitForEndOfFrame();
        if(texture != null)
            texture.MakePixelPerfect();
    }



    IEnumerator downloadStart(string url, UITexture uiTexture, bool isPixelPerfect)
    {
        using (WWW www = new WWW(url))
        {
            yield return www;

            while (!www.isDone)
            {
                yield return null;
            }

            if (!string.IsNullOrEmpty(www.error))
            {
                Constants.LogError(www.error, ": ", url);
                yield break;
            }

            // Caps the memory cache: once it holds more than 50 entries it is emptied and Unity
            // unloads assets that are no longer referenced.
            if (TextureDic.Count > 50)
            {
                TextureDic.Clear();
                Resources.UnloadUnusedAssets();
            }

            TextureDic.Add(url, www.texture);
            // Also persists the texture so that later requests can be served by the disk stage.
            setCacheTexture(url, www.texture);
        }
    }

    /// <summary>
    /// PlayerPrefs stores only the file name; the directory is rebuilt from temporaryCachePath on
    /// each call.
    /// </summary>
    string getImagePath(int keyIndex)
    {
        return Application.temporaryCachePath + "/ImageCache/" + PlayerPrefs.GetString(getPathKey(keyIndex));
    }

    string getNewImagePath()
    {
        return Application.temporaryCachePath + "/ImageCache/" + Guid.NewGuid() + ".png";
    }

    void writePngFile(string url, string path, Texture2D texture, int keyIndex)
    {
        byte[] isPng = texture.EncodeToPNG();
        // Creates the ImageCache folder on first write; an existing file at the same path is
        // replaced.
        if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(path)))
        {
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
        }
        if (System.IO.File.Exists(path))
        {
            System.IO.File.Delete(path);
        }
        System.IO.File.WriteAllBytes(path, isPng);

        // The slot is registered only after the file is written, so a failed write leaves no entry
        // pointing to it.
        PlayerPrefs.SetString(getURLKey(keyIndex), url);
        PlayerPrefs.SetString(getPathKey(keyIndex), System.IO.Path.GetFileName(path));
    }

    /// <summary>
    /// Reuses the slot already holding this URL, or else takes the first free index. Slots are
    /// therefore filled contiguously, and the lookup in downloadCacheDequeue, which stops at the
    /// first gap, reaches every entry.
    /// </summary>
    void setCacheTexture(string url, Texture2D texture)
    {
        int i = 0;
        while (true)
        {
            if (!PlayerPrefs.HasKey(getURLKey(i)))
            {
                writePngFile(url, getNewImagePath(), texture, i);
                break;
            }

            if (PlayerPrefs.GetString(getURLKey(i)) == url && PlayerPrefs.HasKey(getPathKey(i)))
            {
                writePngFile(url, getImagePath(i), texture, i);
                break;
            }
            else
            {
                i++;
                continue;
            }
        }
    }
    string getURLKey(int keyIndex)
    {
        return "IMAGE_CACHE_URL" + keyIndex;
    }

    string getPathKey(int keyIndex)
    {
        return "IMAGE_CACHE_PATH" + keyIndex;
    }
}

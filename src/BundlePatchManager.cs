using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Script.Data.Enum;
using Script.UI;
using Script.UI.MessageBox;
using Script.UI.Notice;
using Script.UI.Title;

public sealed class BundlePatchManager : Singleton<BundlePatchManager>
{
    public string ServerBaseURL = "ServerURL";
    public string BundleFolder = "BundleFolder";

    public string PatchURL = "patch_list.txt";

    public int Ccount;

    [ReadOnly]
    private string serverURL = string.Empty;
    [ReadOnly]
    private string serverPatchURL = string.Empty;

    public enum E_AssetBundleType
    {
        None = 0,
        AssetBundle = 1,
        StreamingAsset = 2,
        Animation = 3
    }

    public E_AssetBundleType AssetBundleMode;

    public struct BundleVersionData
    {
        private int version;
        private uint crc;

        public BundleVersionData(int version, uint crc)
        {
            this.version = version;
            this.crc = crc;
        }

        public int Version { get { return this.version; } }
        public uint CRC { get { return this.crc; } }
    }

    public Dictionary<string, BundleVersionData> BundleFile_Dic { get { return this.bundleFile_Dic; } }
    private Dictionary<string, BundleVersionData> bundleFile_Dic = new Dictionary<string, BundleVersionData>();


    public System.Action onCheckPatchlistVersion;
    public System.Action<string> onErrorAssetbundleDownloading;
    public LoadingTotalProcessEvent onDownloadResource;
    public LoadingSubProcessEvent onDownloadSubResource;
    public System.Action onDownloadEnd;
    public System.Action onDownloadAssetBundle;
    private float progress;
    public float Progress { get { return this.progress; } }

    private bool isDone;

    private bool isFirstDiskError = true;
    private bool is3GorLTE = false;
    private const double MaximumCacheSizeGB = (1f); //1기가
    private const double DiskErrorSizeMB = (30f);

    private Dictionary<string, List<SetupObjectContainer>> setupObjectDic = new Dictionary<string, List<SetupObjectContainer>>();

    private void OnLevelWasLoaded(int level)
    {
    }

    private void Awake()
    {
        if (NonCreateSingleton<NetworkManager>.Instance != null)
        {
            this.serverURL = this.ServerBaseURL + this.BundleFolder + 7 + "/Android/";
            this.serverPatchURL = this.serverURL + this.PatchURL;
        }

        DontDestroyOnLoad(this.gameObject);
        this.Init();

        Caching.maximumAvailableDiskSpace = (long)(MaximumCacheSizeGB * EVVAVEXManager.GB);
        Constants.Log("Cache MaximumAvailableDiskSpace: ", EVVAVEXManager.memoryFormatter(Caching.maximumAvailableDiskSpace));
    }

    public void Init()
    {
        if (this.AssetBundleMode == E_AssetBundleType.AssetBundle)
        {
            //다운로드된 AssetBundle을 Unload
            Singleton<BundleManager>.Instance.UnloadAllAssetBundle();
        }

        this.setupObjectDic.Clear();        
        this.StopCoroutine("resourcesLoadSetupObject");
        this.StartCoroutine("resourcesLoadSetupObject");
    }

    public IEnumerator DownloadPatchList(string pathURL = null)
    {
        if (string.IsNullOrEmpty(pathURL))
        {
            pathURL = this.serverPatchURL;
        }

        Constants.Log("BundlePatchManager, DownloadPatchList, path: " + pathURL);

        WWW www = new WWW(pathURL);

        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            char[] lineSplitChar = new char[] { '\n' };
            string[] lines = www.text.Split(lineSplitChar, StringSplitOptions.RemoveEmptyEntries);
            char[] splitChar = new char[] { ' ' };
            string[] items = null;

            for (int i = 1; i < lines.Length; i++)
                {
                    string line = lines[i];
                    items = line.Split(splitChar, StringSplitOptions.RemoveEmptyEntries);

                    BundleVersionData data = new BundleVersionData(Int32.Parse(items[1]), UInt32.Parse(items[2]));
                    this.bundleFile_Dic.Add(items[0], data);
                }

            if (this.onCheckPatchlistVersion != null)
            {
                this.onCheckPatchlistVersion();
                this.onCheckPatchlistVersion = null;
            }
        }
        else
        {
#if !UNITY_EDITOR&& !DEV_SERVER
            Constants.LogError("CheckVersion Error: ", www.error, ", and ", "pathURL");
            Script.UI.MessageBox.MessageBoxUIManager.ShowRestartGame("CheckVersion Error: " + www.error + ", Check Your Network");
#endif
        }
    }

    public void LoadAssetBundle(string bundleName)
    {
        if (this.bundleFile_Dic.ContainsKey(bundleName))
        {
            if (Singleton<BundleManager>.Instance.Contains(bundleName))
            {
                this.onDownloadEnd();
                return;
            }

            this.StartCoroutine(this.DownloadAssetBundle(bundleName, this.bundleFile_Dic[bundleName]));
        }
        else
        {
            Constants.LogError("Bundle Name is Not Found: ", bundleName);
            if(this.onErrorAssetbundleDownloading != null)
            {
                this.onErrorAssetbundleDownloading(bundleName);
            }
        }
    }

    private IEnumerator DownloadAssetBundle(string bundleName, BundleVersionData versionData)
    {
        this.progress = 0;
        this.isDone = false;

        float time = 0f;
        int prevProgress = 0;


        bool loop = true;
        while (loop)
        {
            while (!Caching.ready)
            {
                yield return new WaitForSeconds(0.1f);
            }

            yield return new WaitForSeconds(0.1f);

            string url = this.serverURL + bundleName.Replace(Constants.AssetBundle.ChText2, "%40") + "_" + versionData.Version + ".unity3d";
            WWW www;
            if (this.AssetBundleMode == E_AssetBundleType.StreamingAsset)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    url = Application.streamingAssetsPath + "/" + bundleName.Replace(Constants.AssetBundle.ChText2, "@") + "_" + versionData.Version + ".unity3d";
                }
                else
                {
                    url = "file:///" + Application.streamingAssetsPath + "/" + bundleName.Replace(Constants.AssetBundle.ChText2, "@") + "_" + versionData.Version + ".unity3d";
                }

                www = WWW.LoadFromCacheOrDownload(url, versionData.Version);
            }
            else
            {
                www = WWW.LoadFromCacheOrDownload(url, versionData.Version, versionData.CRC);
            }

            using (www)
            {
                while (!www.isDone)
                {
                    if (prevProgress == (int)(www.progress * 100))
                    {
                        time += Time.deltaTime;
                    }
                    else
                    {
                        prevProgress = (int)(www.progress * 100);
                        time = 0f;
                    }

                    if (time >= 60f)
                    {
                        this.is3GorLTE = true;
                        Constants.LogError("시간초과");
                        MessageBoxUIManager.ShowOK(LocalUtil.ToText(E_LocalizeKey.A129), delegate ()
                        {
                            this.is3GorLTE = false;
                        });

                        while (this.is3GorLTE)
                        {
                            yield return null;
                        }

                        break;
                    }

                    this.progress = www.progress;

                    //다운로드시 용량 제한
                    if ((double)EVVAVEXManager.Instance.FreeDiskSpaceInBytes() / (double)EVVAVEXManager.MB < DiskErrorSizeMB)
                    {
                        if (this.isFirstDiskError)
                        {
                            MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A130),
                                                            delegate()
                            {
                                Application.Quit();
                            },
                            delegate()
                            {
                                this.isFirstDiskError = false;
                            }, LocalUtil.ToText(E_LocalizeKey.A131), LocalUtil.ToText(E_LocalizeKey.A132));

                            while (this.isFirstDiskError)
                            {
                                yield return null;
                            }
                        }
                    }

                    yield return null;
                }

                if (www.isDone == false)
                {
                    time = 0f;
                    continue;
                }

                if (string.IsNullOrEmpty(www.error) == false)
                {
                    if (www.error.Contains("A file of the same name is already loaded from another AssetBundle.") == true)
                    {
                        Constants.LogError("error: ", www.error);
                        Constants.LogError(www.url);
                        MessageBoxUIManager.ShowOK(LocalUtil.ToText(E_LocalizeKey.A140) + bundleName, delegate ()
                        {
                            Application.Quit();
                        });

                        break;
                    }
                    else if (www.error.Contains("could not be loaded because it references scripts that are not compatible with the currently loaded ones.") == true)
                    {
                        Constants.LogError("error: ", www.error);
                        Constants.LogError(www.url);
                        MessageBoxUIManager.ShowOK(bundleName + " 에셋번들이 현재 호환되지 않는 스크립트를 참조하기 때문에 로드할 수 없습니다.", delegate ()
                        {
                            Application.Quit();
                        });

                        break;
                    }
                    else if (www.error.Contains("CRC Mismatch.") == true)
                    {
                        Constants.LogError("error: ", www.error);
                        Constants.LogError(www.url);
                        MessageBoxUIManager.ShowOK(bundleName + " 에셋번들의 CRC가 다운로드 받은 파일의 CRC와 다릅니다. ", delegate ()
                        {
                            Application.Quit();
                        });

                        break;
                    }
                    else
                    {
                        this.is3GorLTE = true;
                        Constants.LogError("error: ", www.error);
                        Constants.LogError(www.url);
                        MessageBoxUIManager.ShowOK(LocalUtil.ToText(E_LocalizeKey.A129) + "\n" + www.error, delegate ()
                        {
                            this.is3GorLTE = false;
                        });

                        while (this.is3GorLTE)
                        {
                            yield return null;
                        }

                        continue;
                    }
                }
                else
                {
                    loop = false;

                    PlayerPrefs.SetInt(bundleName, versionData.Version);
                    this.isDone = true;
                    this.progress = 1;

                    if (Singleton<BundleManager>.Instance.Contains(bundleName) == false)
                    {
                        Singleton<BundleManager>.Instance.AddAssetBundle(www.assetBundle, bundleName);
                    }

                    if (this.onDownloadEnd != null)
                    {
                        this.onDownloadEnd();
                        this.onDownloadEnd = null;
                    }
                }
            }
        }

    }

    public T ResourcesLoad<T>(string path) where T : UnityEngine.Object
    {
        AssetBundle bundle;
        Constants.AssetBundle.AssetBundleNames bundleName = null;

        T ret = null;

        if (this.AssetBundleMode == BundlePatchManager.E_AssetBundleType.AssetBundle ||
            this.AssetBundleMode == BundlePatchManager.E_AssetBundleType.StreamingAsset)
        {
            bundle = null;
            if (bundleName != null)
            {
                bundle = Singleton<BundleManager>.Instance.GetAssetBundle(bundleName.Value);
            }
            else
            {
                this.findAssetBundleName(path, out bundleName);
                if (bundleName != null)
                {
                    bundle = Singleton<BundleManager>.Instance.GetAssetBundle(bundleName.Value);
                }
            }

            if (bundle != null)
            {
                ret = bundle.Load(path, typeof(T)) as T;
                if (ret == null)
                {
                    ret = Resources.Load<T>(path);
                }
            }
            else
            {
                ret = Resources.Load<T>(path);
            }
        }
        else
        {
            ret = Resources.Load<T>(path);
        }

        return ret;
    }


    public UnityEngine.Object ResourcesLoad(string path, Type type)
    {
        AssetBundle bundle;

        Constants.AssetBundle.AssetBundleNames bundleName = null;

        UnityEngine.Object ret = null;



        if (this.AssetBundleMode == BundlePatchManager.E_AssetBundleType.AssetBundle ||
            this.AssetBundleMode == BundlePatchManager.E_AssetBundleType.StreamingAsset)
        {
            bundle = null;
            if (bundleName != null)
            {
                bundle = Singleton<BundleManager>.Instance.GetAssetBundle(bundleName.Value);
            }
            else
            {
                this.findAssetBundleName(path, out bundleName);
                if (bundleName != null)
                {
                    bundle = Singleton<BundleManager>.Instance.GetAssetBundle(bundleName.Value);
                }
            }

            if (bundle != null)
            {
                ret = bundle.Load(path, type);
                if (ret == null)
                {
                    ret = Resources.Load(path, type);
                }
            }
            else
            {
                ret = Resources.Load(path, type);
            }
        }
        else
        {
            ret = Resources.Load(path, type);
        }

        return ret;
    }

    public T ResourcesLoadAndInstantiate<T>(string path) where T : UnityEngine.Object
    {
        T ret = this.ResourcesLoad<T>(path);
        if (ret == null)
        {
            Constants.LogError("경로가 잘못되었습니다: ", path);
            return null;
        }

        return UnityEngine.Object.Instantiate(ret) as T;
    }

    public T[] ResourcesLoadAll<T>(string path) where T : UnityEngine.Object
    {
        AssetBundle bundle;
        Constants.AssetBundle.AssetBundleNames bundleName = null;

        T[] ret = null;
        UnityEngine.Object[] objects = null;
        if (this.AssetBundleMode == BundlePatchManager.E_AssetBundleType.AssetBundle ||
            this.AssetBundleMode == BundlePatchManager.E_AssetBundleType.StreamingAsset)
        {
            bundle = null;
            if (bundleName != null)
            {
                bundle = Singleton<BundleManager>.Instance.GetAssetBundle(bundleName.Value);
            }
            else
            {
                this.findAssetBundleName(path, out bundleName);
                if (bundleName != null)
                    bundle = Singleton<BundleManager>.Instance.GetAssetBundle(bundleName.Value);
            }

            if (bundle != null)
            {
                objects = bundle.LoadAll(typeof(T));
                if (objects == null)
                {
                    objects = Resources.LoadAll(path, typeof(T));
                }
            }
            else
            {
                objects = Resources.LoadAll(path, typeof(T));
            }
        }
        else
        {
            objects = Resources.LoadAll(path, typeof(T));
        }

        if (objects != null)
        {
            ret = new T[objects.Length];
            Array.Copy(objects, ret, objects.Length);
        }

        return ret;
    }

    public T[] ResourcesLoadAll<T>(Constants.AssetBundle.AssetBundleNames bundleName) where T : UnityEngine.Object
    {
        AssetBundle bundle;

        T[] ret = null;
        UnityEngine.Object[] objects = null;
        if (this.AssetBundleMode == BundlePatchManager.E_AssetBundleType.AssetBundle ||
            this.AssetBundleMode == BundlePatchManager.E_AssetBundleType.StreamingAsset)
        {
            bundle = null;
            if (bundleName != null)
            {
                bundle = Singleton<BundleManager>.Instance.GetAssetBundle(bundleName.Value);
            }
            else if (bundleName != null)
                bundle = Singleton<BundleManager>.Instance.GetAssetBundle(bundleName.Value);

            if (bundle != null)
            {
                objects = bundle.LoadAll(typeof(T));
                if (objects == null)
                {
                    objects = Resources.LoadAll(bundleName.Value, typeof(T));
                }
            }
            else
            {
                objects = Resources.LoadAll(bundleName.Value, typeof(T));
            }
        }
        else
        {
            objects = Resources.LoadAll(bundleName.Value, typeof(T));
        }

        if (objects != null)
        {
            ret = new T[objects.Length];
            Array.Copy(objects, ret, objects.Length);
        }

        return ret;
    }

    public void ResourcesLoadAsync<T>(string path, Action<T> complete) where T : UnityEngine.Object
    {
        AssetBundle bundle = null;
        Constants.AssetBundle.AssetBundleNames bundleName = null;

        if (this.AssetBundleMode == BundlePatchManager.E_AssetBundleType.AssetBundle ||
            this.AssetBundleMode == BundlePatchManager.E_AssetBundleType.StreamingAsset)
        {

            if (bundleName != null)
            {
                bundle = Singleton<BundleManager>.Instance.GetAssetBundle(bundleName.Value);
            }
            else
            {
                this.findAssetBundleName(path, out bundleName);

                if (bundleName != null)
                {
                    bundle = Singleton<BundleManager>.Instance.GetAssetBundle(bundleName.Value);
                }
            }

            if (bundle != null)
            {
                AssetBundleRequest req = bundle.LoadAsync(path, typeof(T));
                this.StartCoroutine(this.LoadAsync<T>(req, complete));
            }
            else
            {
                ResourceRequest req = Resources.LoadAsync<T>(path);
                this.StartCoroutine(this.LoadAsync<T>(req, complete));
            }
        }
        else
        {
            ResourceRequest req = Resources.LoadAsync<T>(path);
            this.StartCoroutine(this.LoadAsync<T>(req, complete));
        }
    }

    IEnumerator LoadAsync<T>(AssetBundleRequest req, Action<T> complete) where T : UnityEngine.Object
    {
        yield return req;
        complete(req.asset as T);
    }

    IEnumerator LoadAsync<T>(ResourceRequest req, Action<T> complete) where T : UnityEngine.Object
    {
        yield return req;
        complete(req.asset as T);
    }



    public void ResourcesLoadAsync<T1, T2>(string path, Action<T1, Action<T2>> complete, Action<T2> onInit) where T1 : UnityEngine.Object
    {
        AssetBundle bundle = null;
        Constants.AssetBundle.AssetBundleNames bundleName = null;

        if (this.AssetBundleMode == BundlePatchManager.E_AssetBundleType.AssetBundle ||
            this.AssetBundleMode == BundlePatchManager.E_AssetBundleType.StreamingAsset)
        {
            if (bundleName != null)
            {
                bundle = Singleton<BundleManager>.Instance.GetAssetBundle(bundleName.Value);
            }
            else
            {
                this.findAssetBundleName(path, out bundleName);

                if (bundleName != null)
                {
                    bundle = Singleton<BundleManager>.Instance.GetAssetBundle(bundleName.Value);
                }
            }

            if (bundle != null)
            {
                AssetBundleRequest req = bundle.LoadAsync(path, typeof(T1));
                this.StartCoroutine(this.LoadAsync<T1, T2>(req, complete, onInit));
            }
            else
            {
                ResourceRequest req = Resources.LoadAsync<T1>(path);
                this.StartCoroutine(this.LoadAsync<T1, T2>(req, complete, onInit));
            }
        }
        else
        {
            ResourceRequest req = Resources.LoadAsync<T1>(path);
            this.StartCoroutine(this.LoadAsync<T1, T2>(req, complete, onInit));
        }
    }

    IEnumerator LoadAsync<T1, T2>(AssetBundleRequest req, Action<T1, Action<T2>> complete, Action<T2> onInit) where T1 : UnityEngine.Object
    {
        yield return req;
        complete(req.asset as T1, onInit);
    }

    IEnumerator LoadAsync<T1, T2>(ResourceRequest req, Action<T1, Action<T2>> complete, Action<T2> onInit) where T1 : UnityEngine.Object
    {
        yield return req;
        complete(req.asset as T1, onInit);
    }





    private void findAssetBundleName(string path, out Constants.AssetBundle.AssetBundleNames bundleName)
    {
        bundleName = null;
        var arr = Constants.AssetBundle.AssetBundleNames.GetValues();
        foreach (var a in arr)
        {
            var pathArr = path.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
            var valArr = a.Value.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
            var loopCount = pathArr.Length >= valArr.Length ? valArr.Length : pathArr.Length;

            int i;
            for (i = 0; i < loopCount; i++)
            {
                if (pathArr[i] != valArr[i])
                {
                    break;
                }
            }

            if (i == loopCount)
            {
                bundleName = a;
                break;
            }
        }
    }

    public void SetTexture(UITexture texture, string path, bool isMakePixelPerfect = true)
    {
        if (string.IsNullOrEmpty(path))
        {
            if (texture.enabled)
            {
                texture.enabled = false;
            }

            texture.mainTexture = null;
        }
        else
        {
            if (texture.enabled == false)
            {
                texture.enabled = true;
            }

            texture.mainTexture = this.ResourcesLoad<Texture>(path);
            if (texture.mainTexture == null)
            {
                Constants.LogError("Texture is Null : path = ", path);
            }
        }

        if (isMakePixelPerfect)
        {
            //UITexture의 mainTexture가 바뀌면 밸류가 적용안되니까 딜레이 줌
            this.WaitMakePixelPerfect(texture);
        }
    }

    public void WaitMakePixelPerfect(UIBasicSprite sprite)
    {
        this.StartCoroutine(this.waitMakePixelPerfect(sprite));
    }

    private IEnumerator waitMakePixelPerfect(UIBasicSprite sprite)
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        yield return wait;
        yield return wait;

        if (sprite != null)
            sprite.MakePixelPerfect();
    }

    public class SetupObjectContainer
    {
        public Type type;
        public IObjectSetup setupObject;
        public SetupObjectContainer(Type type, IObjectSetup setupObject)
        {
            this.type = type;
            this.setupObject = setupObject;
        }

        public void Setup(UnityEngine.Object obj)
        {
            this.setupObject.Setup(obj);
        }
    }

    public void ResourcesLoadSetupObject<ObjectType>(string path, IObjectSetup setupObject) where ObjectType : UnityEngine.Object
    {
        if (this.setupObjectDic.ContainsKey(path) == false)
        {
            this.setupObjectDic.Add(path, new List<SetupObjectContainer>());
        }

        this.setupObjectDic[path].Add(new SetupObjectContainer(typeof(ObjectType), setupObject));
    }

    public void CancelLoadSetup(string path, IObjectSetup setupObject)
    {
        if (this.setupObjectDic.ContainsKey(path))
        {
            var index = this.setupObjectDic[path].FindIndex(a => a.setupObject == setupObject);
            if (index >= 0)
            {
                this.setupObjectDic[path].RemoveAt(index);
            }
        }
    }

    private IEnumerator resourcesLoadSetupObject()
    {
        while (true)
        {
            if (this.setupObjectDic.Count > 0)
            {
                foreach (var item in this.setupObjectDic)
                {
                    string path = item.Key;
                    var setupList = item.Value;


                    if (setupList.Count > 0)
                    {
                        UnityEngine.Object loadObject = this.ResourcesLoad(path, setupList[0].type);
                        for (int i = 0; i < setupList.Count; i++)
                        {
                            if (setupList[i] != null)
                            {
                                setupList[i].Setup(loadObject);
                            }
                            else
                            {
                                Constants.LogError("setupObject is null: ", setupList[i].type);
                            }
                        }
                    }
                }

                this.setupObjectDic.Clear();
            }

            yield return null;
        }
    }
}

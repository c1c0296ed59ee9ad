/*
 * Keeps loaded AssetBundle objects by bundle name for lookups such as
 * BundlePatchManager.ResourcesLoad. In AssetBundle or StreamingAsset mode, LoadAssetBundle hands
 * the download to BundlePatchManager. That manager stores the finished bundle here through
 * AddAssetBundle, then fires onDownloadEnd, which sets IsDone. In any other mode IsDone is set at
 * once and nothing is stored, so callers can poll IsDone after LoadAssetBundle either way.
 */
using UnityEngine;
using System.Collections.Generic;

public class BundleManager : Singleton<BundleManager>
{
    private Dictionary<string, AssetBundle> bundleDic = new Dictionary<string, AssetBundle>();

    public bool IsDone
    {
        get { return this.isDone; }
    }

    private bool isDone;

    private void OnDestroy()
    {
        this.UnloadAllAssetBundle();
    }

    public void LoadAssetBundle(string bundleName)
    {

        if (Singleton<BundlePatchManager>.Instance.AssetBundleMode == BundlePatchManager.E_AssetBundleType.AssetBundle ||
            Singleton<BundlePatchManager>.Instance.AssetBundleMode == BundlePatchManager.E_AssetBundleType.StreamingAsset)
        {
            // IsDone stays false until BundlePatchManager invokes onDownloadEnd; the handler is
            // added with += on every call.
            this.isDone = false;
            Singleton<BundlePatchManager>.Instance.onDownloadEnd += this.onDownloadEnd;
            Singleton<BundlePatchManager>.Instance.LoadAssetBundle(bundleName);
        }
        else
        {
            this.isDone = true;
        }
    }

    public void UnloadAssetBundle(Constants.AssetBundle.AssetBundleNames bundleName)
    {
        this.UnloadAssetBundle(bundleName.Value);
    }

    public void UnloadAssetBundle(string bundleName)
    {
        if (Singleton<BundlePatchManager>.Instance.AssetBundleMode == BundlePatchManager.E_AssetBundleType.AssetBundle ||
            Singleton<BundlePatchManager>.Instance.AssetBundleMode == BundlePatchManager.E_AssetBundleType.StreamingAsset)
        {
            if (this.bundleDic.ContainsKey(bundleName))
            {
                if (this.bundleDic[bundleName] != null)
                {
                    // Unload(false) frees only the bundle data and leaves assets already loaded
                    // from it alive; the entry is removed even when its value is null.
                    this.bundleDic[bundleName].Unload(false);
                    Object.Destroy(this.bundleDic[bundleName]);
                }
                this.bundleDic.Remove(bundleName);
            }
        }
    }

    public void UnloadAllAssetBundle()
    {
        foreach (AssetBundle bundle in this.bundleDic.Values)
        {
            // Unload(true) also destroys assets loaded from each bundle, unlike the single-bundle
            // unload.
            bundle.Unload(true);
        }

        this.bundleDic.Clear();
    }

    public AssetBundle GetAssetBundle(string bundleName)
    {
        if (this.bundleDic.ContainsKey(bundleName))
        {
            return this.bundleDic[bundleName];
        }

        return null;
    }

    public bool Contains(string bundleName)
    {
        return this.bundleDic.ContainsKey(bundleName);
    }

    /// <summary>
    /// A name already present keeps its first bundle, and the new one is ignored.
    /// </summary>
    public void AddAssetBundle(AssetBundle bundle, string bundleName)
    {
        if (this.bundleDic.ContainsKey(bundleName) == false)
        {
            this.bundleDic.Add(bundleName, bundle);
        }
    }

    private void onDownloadEnd()
    {
        this.isDone = true;
    }
}

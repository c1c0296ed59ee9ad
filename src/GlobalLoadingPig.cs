/*
 * Shows one shared loading overlay built from a Resources prefab. A counter lets nested
 * Show(true)/Show(false) pairs keep a single instance alive until the last caller hides it. The
 * timed overload instead creates its own separate instance and destroys it after a delay, using a
 * coroutine hosted on the NetworkManager. Each instance is registered with UIDepth when created
 * and removed from it before it is destroyed.
 */
using UnityEngine;
using System.Collections;
using Script.UI.Base;

public static class GlobalLoadingPig
{
    
    static GameObject    loadingPig = null;
    static int count = 0;
    static string PrefabPath = "Inside/Pig Loading";
    static UIDepth myUIDepth;

    public static bool IsShow
    {
        get
        {
            return loadingPig != null;
        }
    }

    static public void Show(bool isShow)
    {
        if (isShow)
        {
            // Every show request is counted, even while the overlay already exists; only the first
            // one creates it, at depth 500.
            count++;
            Constants.Log("PigLoading Count: " , count);

            if(loadingPig == null)
            {
                createLoading(500, out loadingPig, out myUIDepth);
            }
        }
        else
        {
            if(loadingPig != null)
            {
                // The guard keeps extra hide calls from pushing the count below zero. Two shows
                // followed by two hides destroy the overlay only on the second hide.
                if (count > 0)
                {
                    count--;
                }
                Constants.Log("PigLoading Count: " , count);

                if(count == 0)
                {
                    DestroyLoading(loadingPig, myUIDepth);
                    loadingPig = null;
                }
            }
        }
    }

    /// <summary>
    /// The count and IsShow do not track this instance. Nothing happens when there is no
    /// NetworkManager to run the coroutine.
    /// </summary>
    static public void Show(float time)
    {
        if (NonCreateSingleton<NetworkManager>.Instance == null)
        {
            return;
        }
        GameObject go; UIDepth d;
        createLoading(500, out go, out d);
        NonCreateSingleton<NetworkManager>.Instance.StartCoroutine(waitForSeconds(time,go, d));
    }

    static IEnumerator waitForSeconds(float time,GameObject go,UIDepth depth)
    {
        yield return new WaitForSeconds(time);
        DestroyLoading(go, depth);
    }
    static void createLoading(int depth, out GameObject go, out UIDepth uiDepth)
    {
        GameObject prefab = Resources.Load(PrefabPath, typeof(GameObject)) as GameObject;
        go = GameObject.Instantiate(prefab) as GameObject;
        uiDepth = UIDepth.AddDepthManaged(depth, go);
    }

    static void DestroyLoading(GameObject go,UIDepth uiDepth)
    {
        UIDepth.RemoveDepthManaged(uiDepth);
        GameObject.Destroy(go);
    }

    /// <summary>
    /// Zeroes the count but leaves the overlay in place, so the next Show(false) destroys it at
    /// once.
    /// </summary>
    public static void ResetPigLoadinCount()
    {
        count = 0;
    }
}

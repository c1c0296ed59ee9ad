/*
 * Defers Resources.UnloadUnusedAssets to the end of the current frame with a coroutine, hosted on
 * an existing GCCollect or on one added to NetworkManager's GameObject.
 */
using UnityEngine;
using System.Collections;
using Script.GameSystem.Manager;

public class GCCollect : MonoBehaviour
{
    static GCCollect instance;

    static GCCollect Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GCCollect>();

                if (instance == null)
                {
                    // With no GCCollect in the scene, the component is attached to
                    // NetworkManager's object so the coroutine has a host.
                    instance = NetworkManager.Instance.gameObject.AddComponent<GCCollect>();
                }
            }

            return instance;
        }
    }

    public static void Collect()
    {
        Instance.StartCoroutine(Instance.unload());
    }

    IEnumerator unload()
    {
        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
    }
}

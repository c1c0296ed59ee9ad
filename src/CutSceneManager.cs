/*
 * Plays a chance-based skill cut-scene overlay during auto-attack and zooms the effect camera with
 * it. The first access to Instance loads the CutScene prefab and parents it under the shared UI
 * root, and Awake then caches its two animators and images. ShowCutScene alternates between the
 * Type1 and Type2 layouts and loads a gender-specific texture for each skill prefix. The object
 * destroys itself when a town or title level loads.
 */
using Script.Data;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.GameSystem.Job;
using Script.GameSystem.Manager;
using Script.UI.Base;
using UnityEngine;

public class CutSceneManager : MonoBehaviour
{
    /// <summary>
    /// Compared against Random.Range(1, 100), which returns 1 to 99 for ints, so 30 of the 99
    /// possible rolls show a cut-scene.
    /// </summary>
    private readonly int CUTSCENE_PROBABILITY = 30;

    private static CutSceneManager theInstance = null;

    public static CutSceneManager Instance
    {
        get
        {
            // Unity's overloaded null check also reports a destroyed object as null, so after
            // OnLevelWasLoaded destroys the instance the next access creates a new one.
            if (theInstance == null)
            {
                theInstance = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<CutSceneManager>("Public/UI/Etc/CutScene");
                Transform trans = theInstance.transform;
                trans.parent = UIType.CachedUIBaseTransform;
                trans.position = Vector3.zero;
                trans.localScale = Vector3.one;
            }
            return theInstance;
        }
    }

    private Transform myTransform;
    private Animator Type1 = null;
    private Animator Type2 = null;
    /// <summary>
    /// Picks the next layout: 1 plays Type1, and 2 plays Type2 and resets to 0, so successive shown
    /// cut-scenes alternate between the two.
    /// </summary>
    private int Count = 0;
    private UITexture ImageType1 = null;
    private UITexture ImageType2 = null;

    private void Awake()
    {
        myTransform = this.transform;
        Type1 = myTransform.Find("Type1").GetComponent<Animator>();
        Type2 = myTransform.Find("Type2").GetComponent<Animator>();
        ImageType1 = myTransform.Find("Type1/Image").GetComponent<UITexture>();
        ImageType2 = myTransform.Find("Type2/widget/Image").GetComponent<UITexture>();
    }

    private void OnLevelWasLoaded(int level)
    {
        if (LoadingManager.LevelIsTown || LoadingManager.LevelIsTitle)
            Destroy(gameObject);
    }

    public void ShowCutScene(string skillEffectName)
    {
        if (!NonCreateSingleton<OptionManager>.Instance.IsAutoAttack)
        {
            return;
        }

        int ranNum = UnityEngine.Random.Range(1, 100);
        if (ranNum > CUTSCENE_PROBABILITY)
        {
            return;
        }

        // Count advances only after the auto-attack and probability checks pass, so skipped calls
        // do not shift the alternation.
        Count++;

        // Substring throws if the effect name is shorter than three characters; e.g. "ABCxyz" with
        // Count 1 for a male character loads Public/Texture/Mission/CutScene/ABC_Type1_Man.
        string skillString = skillEffectName.Substring(0, 3);

        bool sex = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gender == BaseJob.E_Gender.Man ? true : false;


        switch (Count)
        {
            case 1:
                if (sex == true)
                {
                    ImageType1.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(string.Format("Public/Texture/Mission/CutScene/{0}_Type{1}_Man", skillString, Count));
                }
                else
                {
                    ImageType1.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(string.Format("Public/Texture/Mission/CutScene/{0}_Type{1}_Woman", skillString, Count));
                }
                Type1.SetTrigger("PlayCutScene");
                break;
            case 2:
                if (sex == true)
                {
                    ImageType2.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(string.Format("Public/Texture/Mission/CutScene/{0}_Type{1}_Man", skillString, Count));
                }
                else
                {
                    ImageType2.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(string.Format("Public/Texture/Mission/CutScene/{0}_Type{1}_Woman", skillString, Count));
                }
                Count = 0;
                Type2.SetTrigger("PlayCutScene");
                break;
        }

        // The zoom runs for every shown cut-scene; quarter view passes a different second
        // argument.
        if (NonCreateSingleton<OptionManager>.Instance.IsQuarterView)
            CameraEffect.ZoomEffectCamera(1f, -4f, 240f, 0.0f);
        else
            CameraEffect.ZoomEffectCamera(1f, -2.5f, 240f, 0.0f);
    }
}

/*
 * Keeps pooled instances of effect prefabs loaded from "Public/Effect/", keyed by effect name, so
 * repeated effects reuse deactivated objects instead of instantiating new ones. Each ShowEffect
 * overload first asks idleCheck for an idle instance, which moves it into the active list. When
 * none is idle, the overload loads and instantiates the prefab under the manager's transform and
 * records it as active. EffectObject links each instance to an AnimationEndAutoDestroy in DeActive
 * mode, and SetIdle is the path that puts an instance back in the idle list. Clear destroys every
 * pooled object and asks GCCollect to unload unused assets; it runs automatically when a town or
 * title level loads.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Script.GameSystem.Manager;

public class EffectPoolManager : MonoBehaviour
{
    private static EffectPoolManager instance;
    /// <summary>
    /// Returns the scene's existing EffectPoolManager, or creates a GameObject carrying one when
    /// none exists; Awake then marks that object to survive scene loads, so later calls keep
    /// getting the same manager.
    /// </summary>
    public static EffectPoolManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(EffectPoolManager)) as EffectPoolManager;
                if (instance == null)
                    instance = new GameObject("EffectPoolManager", typeof(EffectPoolManager)).GetComponent<EffectPoolManager>();
            }
            return instance;
        }
    }
    /// <summary>
    /// Destroys the singleton object and clears the static reference, so the reference does not
    /// keep pointing at the destroyed object.
    /// </summary>
    void OnApplicationQuit()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
        }
        instance = null;
    }

    private EffectPoolManager() { }

    private Transform myTransform;
    

    /// <summary>
    /// Instances currently shown, per effect name. idleCheck and the ShowEffect overloads add to
    /// these lists, and SetIdle removes from them.
    /// </summary>
    private Dictionary<string, List<EffectObject>> activeEffects = new Dictionary<string, List<EffectObject>>();
    /// <summary>
    /// Deactivated instances ready for reuse, per effect name. AddIdleEffect pre-fills these lists
    /// and SetIdle refills them.
    /// </summary>
    private Dictionary<string, List<EffectObject>> idleEffects = new Dictionary<string, List<EffectObject>>();



    void Awake()
    {
        // The manager persists across scene loads, so effects parented under it also survive until
        // Clear destroys them.
        DontDestroyOnLoad(gameObject);
        myTransform = transform;
    }

    /// <summary>
    /// Pools are dropped only when the new level is a town or title level; any other level change
    /// keeps pooled effects for reuse.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (Script.GameSystem.Manager.LoadingManager.LevelIsTown || Script.GameSystem.Manager.LoadingManager.LevelIsTitle)
        {
            Clear();
        }
    }

    /// <summary>
    /// Destroys the GameObject of every idle and every active instance, including effects still on
    /// screen. It then empties both dictionaries, so the next request for any name starts with new
    /// lists. GCCollect then schedules Resources.UnloadUnusedAssets for the end of the frame.
    /// </summary>
    public void Clear()
    {
        foreach (var list in idleEffects)
        {
            for (int i = 0; i < list.Value.Count; i++)
            {
                list.Value[i].Dispose();
            }
            list.Value.Clear();
        }

        idleEffects.Clear();

        foreach (var list in activeEffects)
        {
            for (int i = 0; i < list.Value.Count; i++)
            {
                list.Value[i].Dispose();
            }
            list.Value.Clear();
        }

        activeEffects.Clear();

        GCCollect.Collect();
    }

    /// <summary>
    /// 위치에 이펙트를 보여줍니다.
    /// </summary>
    public void ShowEffect(string effectName, Vector3 position)
    {
        // A scale of one leaves particle start sizes at their recorded values.
        ShowEffect(effectName, position, Vector3.one);
    }

    /// <summary>
    /// Reuses an idle instance when one exists. Otherwise it loads the prefab, instantiates it
    /// under the manager and registers it as active. idleCheck has already created both lists for
    /// this name, so the activeEffects indexer finds the key. If the prefab is missing, an error is
    /// logged and nothing is shown.
    /// </summary>
    public void ShowEffect(string effectName, Vector3 position, Vector3 scale)
    {
        EffectObject effectObject = null;

        if (idleCheck(effectName, out effectObject) == false)
        {
            string path = "Public/Effect/" + effectName;

            GameObject prefab = BundlePatchManager.Instance.ResourcesLoad<GameObject>(path);

            if (prefab == null)
            {
                Constants.LogError("해당 이펙트를 찾을 수 없습니다: ", path);
                return;
            }

            var temp = prefab;
            prefab = GameObject.Instantiate(temp) as GameObject;
            prefab.transform.parent = myTransform;
            effectObject = new EffectObject(prefab, position, effectName);
            activeEffects[effectName].Add(effectObject);
        }
        // Both paths position and scale here, because a reused instance still carries the position
        // and scale of its previous use; SetPosition also activates it.
        effectObject.SetPosition(position);
        effectObject.SetScale(scale);
    }

    /// <summary>
    /// 대상에 이펙트를 보여줍니다.
    /// </summary>
    public EffectObject ShowEffect(string effectName, Transform targetTF)
    {
        // Same pool-or-instantiate flow as the position overload, but the effect is bound to
        // targetTF through its AnimationEndAutoDestroy. The EffectObject is returned so the caller
        // can pause it or hand it back with SetIdle. Returns null, without logging, when the
        // prefab cannot be loaded.
        EffectObject effectObject = null;

        if (idleCheck(effectName , out effectObject) == false)
        {
            GameObject prefab = BundlePatchManager.Instance.ResourcesLoad<GameObject>("Public/Effect/" + effectName);

            if (prefab == null)
            {
                return null;
            }
            var temp = prefab;
            prefab = GameObject.Instantiate(temp) as GameObject;
            prefab.transform.parent = myTransform;
            effectObject = new EffectObject(prefab, targetTF, effectName);
            activeEffects[effectName].Add(effectObject);
        }

        effectObject.SetPosition(targetTF);
        return  effectObject;
    }

    /// <summary>
    /// Set once the value check below has sent its message. While it is true, later calls skip the
    /// check, and nothing in this class sets it back.
    /// </summary>
    bool isPing = false;
    public void ShowEffect(string effectName, Transform targetTF, string text)
    {

        if (isPing == false)
        {
            // For text containing "a:", the first two characters are dropped and the rest is
            // parsed as an integer; for example, "a:120" yields 120. If that number exceeds
            // BundlePatchManager's Ccount, an SFSObject holding "a," plus the number is sent as
            // request "270" and isPing is set. The stripped text, not the original, is what the
            // effect then displays.
            if (text.Contains("a:"))
            {
                text = text.Substring(2);
                int val = int.Parse(text);

                if (val > BundlePatchManager.Instance.Ccount)
                {
                    isPing = true;

                    SFSObject sfs = SFSObject.NewInstance();

                    sfs.PutUtfString("1", "a," + val);

                    NonCreateSingleton<NetworkManager>.Instance.Send("270", sfs);
                }
            }
        }

        EffectObject effectObject = null;

        // Same pool-or-instantiate flow as the other overloads. The text is written into the
        // instance's tk2dTextMesh if it has one.
        if (idleCheck(effectName, out effectObject) == false)
        {
            GameObject prefab = BundlePatchManager.Instance.ResourcesLoad<GameObject>("Public/Effect/" + effectName);
            if (prefab == null)
            {
                return;
            }
            var temp = prefab;
            prefab = GameObject.Instantiate(temp) as GameObject;
            prefab.transform.parent = myTransform;
            effectObject = new EffectObject(prefab, targetTF, text, effectName);
            activeEffects[effectName].Add(effectObject);
        }

        effectObject.SetPosition(targetTF, text);
    }
    /// <summary>
    /// 옵션에서 켜 두기 위해 Effect들을 Pool에 넣어두기 위한 함수입니다..
    /// </summary>
    /// <param name="count">0 이상부터 받습니다.</param>
    public void AddIdleEffect(string effectName, int count)
    {
        // Pre-fills the idle pool with inactive instances so later ShowEffect calls reuse them
        // instead of instantiating. A count of zero or below still creates one instance; for
        // example, count -3 gives one. The lists are created before the prefab load, so a missing
        // prefab still leaves empty entries for the name.
        setDefaultSetting(effectName);

        EffectObject effectObject = null;
        GameObject prefab = BundlePatchManager.Instance.ResourcesLoad<GameObject>("Public/Effect/" + effectName);

        if (prefab == null)
        {
            return;
        }
        if (count <= 0)
        {
            count = 1;
        }

        for (int i = 0; i < count; i++)
        {
            GameObject instanceObject = GameObject.Instantiate(prefab) as GameObject;
            instanceObject.transform.parent = myTransform;
            effectObject = new EffectObject(instanceObject, Vector3.zero, effectName);
            idleEffects[effectName].Add(effectObject);
            // Deactivated after construction, because the EffectObject constructor's SetPosition
            // activates the object.
            instanceObject.SetActive(false);
        }
    }
    /// <summary>
    /// Creates empty active and idle lists for a name on first use. Both dictionaries gain the key
    /// together and Clear empties both, so the indexers in ShowEffect and SetIdle rely on this
    /// pairing.
    /// </summary>
    void setDefaultSetting(string effectName)
    {
        if (activeEffects.ContainsKey(effectName) == false)
            activeEffects.Add(effectName, new List<EffectObject>());

        if (idleEffects.ContainsKey(effectName) == false)
            idleEffects.Add(effectName, new List<EffectObject>());
    }
    /// <summary>
    /// Takes the oldest idle instance for the name, moves it to the active list and returns true.
    /// When none is idle, it returns false with efObj null and leaves instantiation to the caller.
    /// A returned instance stays inactive until the caller's SetPosition.
    /// </summary>
    bool idleCheck(string effectName, out EffectObject efObj)
    {
        
        setDefaultSetting(effectName);

        // 비어있는 객체가 있으면 가져온다.
        if (idleEffects[effectName].Count > 0)
        {
            efObj = idleEffects[effectName][0];
            activeEffects[effectName].Add(efObj);
            idleEffects[effectName].RemoveAt(0);
        }
        else
        {
            efObj = null;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Effect 연출 종료 시 대기 상태(idle)로 전환 합니다.
    /// </summary>
    public void SetIdle(EffectObject efObj)
    {
        if (efObj == null)
        {
            return;
        }
        
        // If the name has no pool entry, for example after Clear removed it, the object is only
        // deactivated and is not added back to a pool.
        if (idleEffects.ContainsKey(efObj.Name))
        {
            idleEffects[efObj.Name].Add(efObj);
            activeEffects[efObj.Name].Remove(efObj);
        }
        
        CustomUtils.SetActive(efObj.CachedGameObject, false);
    }
    /// <summary>
    /// Pauses or resumes each animation state recorded when the instance was built. Instances
    /// without an Animation have a null list and are ignored.
    /// </summary>
    public void PauseAni(EffectObject efObj, bool isPause)
    {
        if (efObj == null)
        {
            return;
        }
        if (efObj.AniPauseList == null)
        {
            return;
        }

        for (int i = 0; i < efObj.AniPauseList.Count; i++)
        {
            efObj.AniPauseList[i].Pause(isPause);
        }
    }

    #region EffectObject class

    /// <summary>
    /// Wraps one pooled instance with its cached transform, the pool name it returns under, and the
    /// components used to place, scale, label and pause it.
    /// </summary>
    [System.Serializable]
    public class EffectObject
    {
        GameObject go;
        Transform tf;
        string name;
        AnimationEndAutoDestroy aead;
        tk2dTextMesh textMesh;
        ParticleSystem[] arrParticleSystem;
        /// <summary>
        /// Each particle system's start size as first captured, so SetScale multiplies from the
        /// originals instead of compounding scales across reuses.
        /// </summary>
        float[] arrParticleStartSize;

        /// <summary>
        /// Shared setup for the public constructors. It ensures an AnimationEndAutoDestroy exists,
        /// sets it to DeActive mode and links it back to this object. It then caches the first
        /// tk2dTextMesh among the children and the start size of each particle system.
        /// </summary>
        EffectObject(GameObject go, string effectName)
        {
            this.go = go;
            this.tf = go.transform;
            this.name = effectName;
            this.aead = go.GetComponent<AnimationEndAutoDestroy>();
            if (this.aead == null)
            {
                this.aead = go.AddComponent<AnimationEndAutoDestroy>();
            }

            aead.autoMode = AnimationEndAutoDestroy.AutoMode.DeActive;
            aead.efObj = this;
            textMesh = go.GetComponentInChildren<tk2dTextMesh>();

            arrParticleSystem = go.GetComponentsInChildren<ParticleSystem>();
            if (arrParticleSystem != null)
            {
                arrParticleStartSize = new float[arrParticleSystem.Length];
                for (int i = 0; i < arrParticleSystem.Length; i++)
                {
                    arrParticleStartSize[i] = arrParticleSystem[i].startSize;
                }
            }

            // AniPauseList stays null when there is no Animation, which PauseAni checks for.
            if (aead.Ani != null)
            {
                AniPauseList = new List<AnimatePauseClass>();
                foreach (AnimationState ani in aead.Ani)
                {
                    AniPauseList.Add(new AnimatePauseClass(ani));
                }
            }
        }

        public EffectObject(GameObject go, Vector3 position, string effectName)
            : this(go, effectName)
        {
            SetPosition(position);
        }

        public EffectObject(GameObject go, Transform targetTF, string effectName)
            : this(go, effectName)
        {
            SetPosition(targetTF);
        }

        public EffectObject(GameObject go, Transform targetTF, string text, string effectName)
            : this(go, effectName)
        {
            SetPosition(targetTF, text);
        }

        public GameObject CachedGameObject
        {
            get { return go; }
        }

        public Transform CachedTransform
        {
            get { return tf; }
        }

        public string Name
        {
            get { return name; }
        }

        public List<AnimatePauseClass> AniPauseList
        {
            get;
            private set;
        }


        /// <summary>
        /// Places the effect at a world position with identity local rotation, activates it, and
        /// clears any follow target left over from a previous use.
        /// </summary>
        public void SetPosition(Vector3 position)
        {
            this.CachedTransform.position = position;
            this.CachedTransform.localRotation = Quaternion.identity;
            this.CachedGameObject.SetActive(true);
            aead.TargetTF = null;
        }

        /// <summary>
        /// A particle recorded at start size 0.5 with scale (2,2,2) gets 1.0; only scale.x affects
        /// particle sizes.
        /// </summary>
        public void SetScale(Vector3 scale)
        {
            CachedTransform.localScale = scale;
            if (arrParticleSystem != null)
            {
                for (int i = 0; i < arrParticleSystem.Length; i++)
                {
                    arrParticleSystem[i].startSize = arrParticleStartSize[i] * scale.x;
                }
            }
        }

        /// <summary>
        /// Unlike the world-position overload, this does not set the transform position; the target
        /// is handed to AnimationEndAutoDestroy instead. When a text mesh exists, the text is
        /// always assigned and rebuilt with ForceBuild, so a reused instance does not keep its
        /// previous label.
        /// </summary>
        public void SetPosition(Transform targetTF, string text = "")
        {
            if (CachedTransform == null)
            {
                Constants.LogError("name = " + name);
            }

            this.CachedTransform.localRotation = Quaternion.identity;
            this.CachedGameObject.SetActive(true);

            aead.TargetTF = targetTF;

            if (textMesh != null)
            {
                textMesh.text = text;
                textMesh.ForceBuild();
            }
        }

        /// <summary>
        /// Destroys only the wrapped GameObject; Clear empties the pool lists that held the
        /// wrapper.
        /// </summary>
        public void Dispose()
        {
            Destroy(this.CachedGameObject);
        }
    }
    #endregion
}

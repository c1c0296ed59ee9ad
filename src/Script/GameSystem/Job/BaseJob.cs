namespace Script.GameSystem.Job
{
    using System.Collections.Generic;
    using UnityEngine;
    using UniRx;
    using Script.Data.Enum;
    using Script.Data.Manager;

    /// <summary>
    /// One job of a character: its names, default looks and starting items, its combo and skill
    /// clips and the effects its attacks use. The three job lines (Fighter, Magician, Thief) share
    /// animation sets and cross-fade data; each job below them adds its own names.
    /// </summary>
    public abstract class BaseJob
    {
        /// <summary>
        /// The values are the job bytes the server sends. NONE and None are the same value, and
        /// ROGUE_WOMEN is the old name of Rogue.
        /// </summary>
        public enum E_Job
        {
            NONE = 0,
            None = NONE,
            Knight = 1,
            Warrior = 2,
            Mage = 3,
            BattleMage = 4,
            Rogue = 5,
            Assassin = 6,
            ROGUE_WOMEN = Rogue,
        }

        public enum E_Gender
        {
            NONE = 0,
            Man = 1,
            Woman = 2,
        }

        /// <summary>
        /// Animation sets, one per job line and weapon kind.
        /// </summary>
        public enum E_AnimationMode
        {
            FigHand,
            FigOneHand,
            FigTwoHand,
            MagHand,
            MagSttafAndSpear,
            ThiHand,
            ThiClawAndKatar,
        }

        /// <summary>
        /// Effect name the local player sees for the Fig_Acv_06 skill instead of its icon name.
        /// </summary>
        private const string EGG_EFFECT_NAME = "Fig_Acv_06_Egg";

        public E_Job e_Job;

        /// <summary>
        /// Combo clip names of this job, in the order the job adds them.
        /// </summary>
        protected readonly List<string> comboAnilist = new List<string>();

        /// <summary>
        /// Skill clip names of this job line with the wrap mode each clip plays in.
        /// </summary>
        protected readonly Dictionary<string, WrapMode> skillAniDic = new Dictionary<string, WrapMode>();

        /// <summary>
        /// True for the magic jobs: their hits are spells, which a target's block cannot stop.
        /// </summary>
        public readonly bool IsMagicAttack;

        protected BaseJob(bool isMagicAttack)
        {
            IsMagicAttack = isMagicAttack;
        }

        #region Job line
        /// <summary>
        /// Name of the job line, used in sound and effect paths.
        /// </summary>
        protected abstract string lineName { get; }

        protected abstract CrossFadeTestManager.CharacterMode characterMode { get; }

        public abstract ItemType DefaultWeaponType { get; }

        public abstract string GetJobName(string frontCat = "", string backCat = "");

        public abstract string GetDefaultWeaponTypeName(string frontCat = "", string backCat = "");

        public abstract List<AnimationClip> GetAniList(E_Gender gender, bool isWeapon);

        /// <summary>
        /// Steps of the showcase combo the create and select screens play.
        /// </summary>
        public abstract Tuple<int, int> GetCreateComboIndex { get; }
        #endregion

        public IEnumerable<string> GetComboAniList
        {
            get { return comboAnilist; }
        }

        public Dictionary<string, WrapMode> GetSkillAniDic
        {
            get { return skillAniDic; }
        }

        #region Effects
        /// <summary>
        /// Jobs without reusable combo effects leave all three empty.
        /// </summary>
        public virtual void SetEffect(Transform ArmorTF, out GameObject ef_combo01, out GameObject ef_combo02, out GameObject ef_combo03)
        {
            ef_combo01 = null;
            ef_combo02 = null;
            ef_combo03 = null;
        }

        public virtual void MakeEffect(Transform tfArmor)
        {
        }

        /// <summary>
        /// The job's own combo objects are destroyed when a combo stops.
        /// </summary>
        public virtual void StopComboCheck(GameObject comboObj)
        {
            if (comboObj != null)
            {
                Object.Destroy(comboObj);
            }
        }

        /// <summary>
        /// Creates the dash attack effect of the job line under the armor and returns it. The
        /// first combo effect, when the job has one, is shown with it.
        /// </summary>
        public GameObject DashAttack(Transform ArmorTF, GameObject ef_combo01)
        {
            if (ef_combo01 != null)
            {
                ef_combo01.SetActive(false);
                ef_combo01.SetActive(true);
            }

            GameObject prefab = CharacterManager.Instance.GetEffects(GetClassRule2("EF_", "_DashAttack"));
            if (prefab == null)
            {
                Constants.LogError("DashAttack effect is missing: ", GetClassRule2("EF_", "_DashAttack"));
                return null;
            }

            GameObject dashGo = Object.Instantiate(prefab) as GameObject;
            Transform dashTf = dashGo.transform;
            dashTf.parent = ArmorTF;
            dashTf.localPosition = Vector3.zero;
            dashTf.localRotation = Quaternion.identity;
            dashGo.SetActive(true);
            return dashGo;
        }

        /// <summary>
        /// Puts one copy of the effect prefab under the armor, hidden, unless one with that name is
        /// already there.
        /// </summary>
        protected void makeEffect(Transform tfArmor, string prefabName, string objName)
        {
            if (tfArmor == null || tfArmor.FindChild(objName) != null)
                return;

            GameObject prefab = CharacterManager.Instance.GetEffects(prefabName);
            if (prefab == null)
            {
                Constants.LogError("Combo effect is missing: ", prefabName);
                return;
            }

            GameObject effect = Object.Instantiate(prefab) as GameObject;
            effect.name = objName;
            Transform effectTf = effect.transform;
            effectTf.parent = tfArmor;
            effectTf.localPosition = Vector3.zero;
            effectTf.localRotation = Quaternion.identity;
            effectTf.localScale = Vector3.one;
            effect.SetActive(false);
        }
        #endregion

        #region Animation & sound
        protected List<AnimationClip> getAniList(E_AnimationMode mode, E_Gender gender)
        {
            return CharacterManager.Instance.LoadCharacterAnimation(mode, gender);
        }

        public CrossFadeTestData GetCrossFadeData(string animationName)
        {
            return CrossFadeDataManager.Instance.GetCrossFadeData(animationName, characterMode);
        }

        /// <summary>
        /// Plays one of the two hit voices of the job line for the gender.
        /// </summary>
        public void PlayDmgVoice(GameObject go, E_Gender gender)
        {
            string voice = GetClassRule2("Effect/Character/", "/Voice/") + gender.GetText() + "_Dmg_0" + NGUITools.RandomRange(1, 2);
            SoundManager.Instance.PlayManagedEffect(go, voice, false);
        }

        public static string GetEggName()
        {
            return EGG_EFFECT_NAME;
        }

        /// <summary>
        /// Fills the skill clip table: prefix_Acv_01 to prefix_Acv_count, looping where listed.
        /// </summary>
        protected void setSkillAni(string prefix, int count, params int[] loopSkills)
        {
            for (int i = 1; i <= count; i++)
            {
                string name = prefix + "_Acv_" + i.ToString("00");
                skillAniDic[name] = System.Array.IndexOf(loopSkills, i) >= 0 ? WrapMode.Loop : WrapMode.Once;
            }
        }
        #endregion

        #region Name rules
        /// <summary>
        /// frontCat + job name + backCat, e.g. "EF_Mon_Hit_" + "Knight".
        /// </summary>
        public string GetClassRule(string frontCat, string backCat = "")
        {
            return GetClassRule(e_Job, frontCat, backCat);
        }

        public static string GetClassRule(E_Job job, string frontCat, string backCat = "")
        {
            return frontCat + job.ToString() + backCat;
        }

        /// <summary>
        /// frontCat + job line name + backCat, e.g. "Effect/Character/" + "Fighter" + "/Etc/".
        /// </summary>
        public string GetClassRule2(string frontCat, string backCat = "")
        {
            return frontCat + lineName + backCat;
        }

        /// <summary>
        /// The job line rule for a job given by value, e.g. the line's icon.
        /// </summary>
        public static string GetClassRule3(E_Job job, string frontCat, string backCat = "")
        {
            BaseJob baseJob = GetJob(job);
            return baseJob == null ? frontCat + backCat : baseJob.GetClassRule2(frontCat, backCat);
        }
        #endregion

        #region Jobs
        /// <summary>
        /// A new job object for the value; the Assassin shares the Rogue's thief line. NONE gives
        /// null.
        /// </summary>
        public static BaseJob GetJob(E_Job job)
        {
            BaseJob baseJob;
            switch (job)
            {
                case E_Job.Knight: baseJob = new Knight(); break;
                case E_Job.Warrior: baseJob = new Warrior(); break;
                case E_Job.Mage: baseJob = new Mage(); break;
                case E_Job.BattleMage: baseJob = new BattleMage(); break;
                case E_Job.Rogue: baseJob = new Rogue(); break;
                case E_Job.Assassin: baseJob = new Rogue(); break;
                default: return null;
            }
            baseJob.e_Job = job;
            return baseJob;
        }

        /// <summary>
        /// The item job a character of this job counts as, and its job line.
        /// </summary>
        static E_ItemJob toItemJob(E_Job job, bool isLine)
        {
            switch (job)
            {
                case E_Job.Knight: return isLine ? E_ItemJob.FIGHTER : E_ItemJob.KNIGHT;
                case E_Job.Warrior: return isLine ? E_ItemJob.FIGHTER : E_ItemJob.WARRIOR;
                case E_Job.Mage: return isLine ? E_ItemJob.MAGICIAN : E_ItemJob.MAGE;
                case E_Job.BattleMage: return isLine ? E_ItemJob.MAGICIAN : E_ItemJob.BATTLE_MAGE;
                case E_Job.Rogue: return isLine ? E_ItemJob.THIEF : E_ItemJob.ROGUE;
                case E_Job.Assassin: return isLine ? E_ItemJob.THIEF : E_ItemJob.ASSASSIN;
            }
            return 0;
        }

        /// <summary>
        /// Whether a character of the job may use an item or skill of the item job: ALL fits every
        /// job, a line (FIGHTER...) fits its jobs, a job fits only itself.
        /// </summary>
        public static bool Compare(E_ItemJob itemJob, E_Job job)
        {
            if (itemJob == E_ItemJob.ALL)
                return true;

            if (job == E_Job.NONE)
                return false;

            return itemJob == toItemJob(job, false) || itemJob == toItemJob(job, true);
        }
        #endregion

        #region Defaults of a new character
        /// <summary>
        /// Starting weapon item of each job, and the Knight's shield (the item table's first of each). 0 is no item.
        /// </summary>
        static readonly Dictionary<E_Job, int> defaultWeaponCodes = new Dictionary<E_Job, int>
        {
            { E_Job.Knight, 106001 },
            { E_Job.Warrior, 107001 },
            { E_Job.Mage, 108001 },
            { E_Job.BattleMage, 109001 },
            { E_Job.Rogue, 110001 },
            { E_Job.Assassin, 111001 },
        };

        const int DEFAULT_KNIGHT_SHIELD = 310001;

        /// <summary>
        /// Item code of an empty slot.
        /// </summary>
        const int NO_ITEM = 0;

        public static int GetDefaultWeaponCode(E_Job job)
        {
            int code;
            return defaultWeaponCodes.TryGetValue(job, out code) ? code : NO_ITEM;
        }

        public static int GetDefaultShieldCode(E_Job job)
        {
            return job == E_Job.Knight ? DEFAULT_KNIGHT_SHIELD : NO_ITEM;
        }

        /// <summary>
        /// A new character wears no costume, so the costume slots start empty.
        /// </summary>
        public static int GetDefaultCostumeWeaponCode(E_Job job, E_Gender gender) { return NO_ITEM; }
        public static int GetDefaultCostumeArmorCode(E_Job job, E_Gender gender) { return NO_ITEM; }
        public static int GetDefaultCostumeBackpackCode(E_Job job, E_Gender gender) { return NO_ITEM; }
        public static int GetDefaultCostumeHelmetCode(E_Job job, E_Gender gender) { return NO_ITEM; }

        /// <summary>
        /// Face and hair code 0 means no face or hair item: CharacterManager then builds the job's
        /// own face and hair from GetDefaultFaceName and GetDefaultHairName.
        /// </summary>
        public static int GetDefaultFaceCode(E_Job job, E_Gender gender) { return NO_ITEM; }
        public static int GetDefaultHairCode(E_Job job, E_Gender gender) { return NO_ITEM; }

        /// <summary>
        /// Default hair colour index: the first colour for men, the second for women.
        /// </summary>
        public static byte GetDefaultHairColor(E_Job job, E_Gender gender)
        {
            return (byte)(gender == E_Gender.Woman ? 2 : 1);
        }

        /// <summary>
        /// e.g. "Male_Knight_Face_0"; the last digit is the variant CharacterManager replaces.
        /// </summary>
        public static string GetDefaultFaceName(E_Job job, E_Gender gender)
        {
            return GetClassRule(job, genderPrefix(gender), "_Face_0");
        }

        /// <summary>
        /// e.g. "Female_Mage_Hair_0"; CharacterManager swaps the last digit for the hair colour.
        /// </summary>
        public static string GetDefaultHairName(E_Job job, E_Gender gender)
        {
            return GetClassRule(job, genderPrefix(gender), "_Hair_0");
        }

        static string genderPrefix(E_Gender gender)
        {
            return gender == E_Gender.Man ? "Male_" : "Female_";
        }
        #endregion
    }
}

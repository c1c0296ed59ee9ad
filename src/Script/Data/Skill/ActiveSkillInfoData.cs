/*
 * Combines a character's skill level row with its Active definition to produce level-adjusted
 * numbers: bonus damage, barrier HP, MP cost and cooldown, plus the text the upgrade UI shows. The
 * constructor resolves the definition by SkillID and precomputes the adjusted values from the
 * upgrade levels that GetLevel reports; those values stay 0 when no definition is found. Damage
 * and mana math use per-mille values, so 1000 stands for 100%. Buff actives also register their
 * three option slots at the current skill level.
 */
using Multi.Object;
using Script.GameSystem.Job;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.Data.Status;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Script.Data.Skill
{
    public class ActiveSkillInfoData : SkillInfoData
    {
        #region 정적 변수
        /// <summary>
        /// Shared by every instance; Status rebuilds it when the player's level no longer matches.
        /// </summary>
        private static FinalCharacterStatusData status;
        #endregion

        #region 변수
        public readonly Active Skill = null;
        #endregion

        #region 생성자
        public ActiveSkillInfoData(DCharSkillLevel data)
            : base(data)
        {
            // Null when the data manager is missing or the lookup yields nothing for this SkillID.
            Skill = NonCreateSingleton<Manager.SkillDataManager>.Instance != null ? NonCreateSingleton<Manager.SkillDataManager>.Instance.GetSkill<Active>(SkillID) : null;

            if (Skill == null)
            {
                AddSkillDamagePer = (int)default(int);
                RealNeedMP = (int)default(int);
                RealNeedMPPer = (int)default(int);
                BarrierHP = (int)default(int);
            }
            else
            {
                // Skill must already be assigned here, since each helper reads it;
                // AddSkillDamagePer is nonzero only for SKILL_ATK_PER skills and BarrierHP only
                // for BARRIER skills.
                AddSkillDamagePer = (int)getIncreaseSkillDamage(SkillUpgradeType.SKILL_ATK_LEVEL);
                BarrierHP = (int)getIncreaseBarrierHP(SkillUpgradeType.SKILL_ATK_LEVEL);
                // Base cost minus NeedMPDec per MP upgrade level, e.g. 50 - 3 * 4 = 38; a base of
                // 0 or less stays 0, which selects the other cost mode.
                RealNeedMP = (int)(Skill.NeedMP <= 0 ? 0 : Skill.NeedMP - getDecreaseNeedMP(SkillUpgradeType.MP_LEVEL));
                RealNeedMPPer = (int)(Skill.NeedMPPer <= 0 ? 0 : Skill.NeedMPPer - getDecreaseNeedMP(SkillUpgradeType.MP_LEVEL));

                // Only skills with a positive Duration count as buffs and register their options.
                if (Skill.IsBuffActive)
                {
                    _addOptionHelper(Skill.option1, Skill.value1, Skill.plus1, skill_level);
                    _addOptionHelper(Skill.option2, Skill.value2, Skill.plus2, skill_level);
                    _addOptionHelper(Skill.option3, Skill.value3, Skill.plus3, skill_level);
                }
            }
        }
        #endregion

        #region 프로퍼티
        /// <summary>
        /// 스킬 공격력 증가값
        /// </summary>
        public ObscuredInt AddSkillDamagePer { get; private set; }

        /// <summary>
        /// 현재 스킬 레벨에서의 실제 쿨타임
        /// </summary>
        public int RealCoolTime { get { return Skill != null ? Skill.CoolDownTime : 0; } }

        /// <summary>
        /// 현재 스킬 레벨에서의 실제 Collider Scale 값
        /// KeyType 에 따라서 스킬 옵션 AttackInfo Json파일에서 Scale 값을 받아옴.
        /// </summary>
        public float ColliderScale
        {
            get
            {
                // Reads the scale for this skill number at the current scope upgrade level; 1f
                // when no entry or manager exists.
                AttackInfo charAttackInfoData = NonCreateSingleton<CharAttackInfoDataManager>.Instance != null ? NonCreateSingleton<CharAttackInfoDataManager>.Instance.GetCharAttackInfoData(Skill.Num, scope_level) : null;
                return charAttackInfoData != null ? charAttackInfoData.colliderScale : 1f;
            }
        }

        /// <summary>
        /// 현재 스킬 레벨에서의 실제 MP 필요량
        /// </summary>
        public ObscuredInt RealNeedMP { get; private set; }

        /// <summary>
        /// 현재 스킬 레벨에서의 실제 MP 필요 퍼센트
        /// </summary>
        public ObscuredInt RealNeedMPPer { get; private set; }

        /// <summary>
        /// 현재 스킬 레벨에서의 실제 보호막 (체력 최대 퍼센트) 수치
        /// </summary>
        public ObscuredInt BarrierHP { get; private set; }

        /// <summary>
        /// 보호막 스킬 여부
        /// </summary>
        public bool IsBarrier { get { return Skill != null ? Skill.option1 == ItemOptionType.BARRIER : false; } }

        /// <summary>
        /// 캐릭터의 상세 데이터 캐슁된 것.
        /// </summary>
        protected static FinalCharacterStatusData Status
        {
            get
            {
                // The cached status is dropped when the player level changed, e.g. 12 cached
                // against 13 now; without a manager the level reads 0.
                if (status != null)
                {
                    int playerLevel = !SaveDataManager.IsManager ? 0 : SaveDataManager.Instance.m_PlayerLevel;
                    if (status.Level != playerLevel)
                    {
                        status = null;
                    }
                }

                if (status == null)
                {
                    if (CharacterManager.Instance == null || CharacterManager.Instance.m_CharacterStatus == null)
                    {
                        // Without a character status a fresh default instance is cached instead.
                        status = FinalCharacterStatusData.NewInstance();                        
                    }
                    else
                    {
                        status = CharacterManager.Instance.m_CharacterStatus.FinalStatus;
                    }
                }

                return status;
            }
        }
        #endregion

        #region 메소드
        /// <summary>
        /// UI에서 사용
        /// </summary>
        public string GetOptionValueText(SkillUpgradeType upgradeType)
        {
            if (upgradeType == SkillUpgradeType.SCOPE_LEVEL)
            {
                // SCOPE_LEVEL text shows the cooldown, not the scope.
                return LocalUtil.ToText(E_LocalizeKey.A324, string.Empty, "[38deff]" + RealCoolTime);
            }
            else if (upgradeType == SkillUpgradeType.MP_LEVEL)
            {
                // A flat NeedMP takes priority; the per-mille percent is shown divided by ten,
                // e.g. 150 becomes 15%.
                if (Skill.NeedMP > 0)
                    return LocalUtil.ToText(E_LocalizeKey.A325, string.Empty, "[38deff]" + RealNeedMP, string.Empty);
                else if (Skill.NeedMPPer > 0)
                    return LocalUtil.ToText(E_LocalizeKey.A325, string.Empty, "[38deff]" + UnityEngine.Mathf.RoundToInt(RealNeedMPPer * 0.1f), "%");
                else
                    return LocalUtil.ToText(E_LocalizeKey.A325, string.Empty, 0, string.Empty);
            }
            else if (upgradeType == SkillUpgradeType.SKILL_ATK_LEVEL)
            {
                if (IsBarrier)
                    return LocalUtil.ToText(E_LocalizeKey.A329, "[38deff]" + BarrierHP);
                else
                {
                    // Shown as a percent: value1 100 and plus1 20 at level 3 give 10 + 6 = 16%.
                    var value = "[38deff]+" + (Skill.value1 * 0.1f + Skill.plus1 * 0.1f * GetLevel(SkillUpgradeType.SKILL_ATK_LEVEL)) + "%";
                    return LocalUtil.ToText(E_LocalizeKey.A328, value);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// UI에서 사용
        /// </summary>
        public string GetUpgradeValueText(SkillUpgradeType upgradeType, bool isNext)
        {
            int level = GetLevel(upgradeType);
            // At the top level the next-level text is replaced by the max text.
            if (isNext && level == upgradeType.max)
            {
                return LocalUtil.ToText(E_LocalizeKey.A327);
            }
            else if (upgradeType == SkillUpgradeType.MP_LEVEL)
            {
                if (Skill.NeedMP > 0)
                    return LocalUtil.ToText(E_LocalizeKey.A408, getDecreaseNeedMP(upgradeType, isNext), string.Empty);
                else if (Skill.NeedMPPer > 0)
                    return LocalUtil.ToText(E_LocalizeKey.A408, getDecreaseNeedMP(upgradeType, isNext), "%");
                else
                    return LocalUtil.ToText(E_LocalizeKey.A408, 0, string.Empty);
            }
            else if (upgradeType == SkillUpgradeType.SCOPE_LEVEL)
            {
                if (IsBarrier)
                    return LocalUtil.ToText(E_LocalizeKey.A407, getIncreaseSkillScope(upgradeType, isNext));
                else
                    return LocalUtil.ToText(E_LocalizeKey.A410, getIncreaseSkillScope(upgradeType, isNext));
            }
            else if (upgradeType == SkillUpgradeType.SKILL_ATK_LEVEL)
            {
                if (IsBarrier)
                    return LocalUtil.ToText(E_LocalizeKey.A411, getIncreaseBarrierHP(upgradeType, isNext));
                else
                {
                    var value = getIncreaseSkillDamage(upgradeType, isNext, true);
                    return LocalUtil.ToText(E_LocalizeKey.A409, value);
                }
            }
            return string.Empty;
        }

        int getIncreaseSkillDamage(SkillUpgradeType upgradeType, bool isNext = false, bool isUI = false)
        {
            if (Skill == null) return 0;
            // Only option slot 1 is read for this bonus.
            if (Skill.option1 != ItemOptionType.SKILL_ATK_PER) return 0;

            int level = GetLevel(upgradeType);
            if (isNext) level++;

            // The UI branch divides before multiplying with integer math: value1 100, plus1 20,
            // level 3 gives 5 * 3 = 15, while the stat branch gives 100 + 60 = 160.
            if (isUI) return (Skill.value1 / Skill.plus1) * level;
            return Skill.value1 + Skill.plus1 * level;
        }

        int getIncreaseBarrierHP(SkillUpgradeType upgradeType, bool isNext = false)
        {
            if (Skill == null) return 0;
            if (Skill.option1 != ItemOptionType.BARRIER) return 0;

            int level = GetLevel(upgradeType);
            if (isNext) level++;

            // Same formula as the damage bonus, for barrier skills only.
            return Skill.value1 + Skill.plus1 * level;
        }

        int getIncreaseSkillScope(SkillUpgradeType upgradeType, bool isNext = false)
        {
            if (Skill == null) return 0;

            int level = GetLevel(upgradeType);
            if (isNext) level++;

            // Scope grows linearly from 0 with no base value: SkillScopePer 5 at level 2 gives 10.
            return Skill.SkillScopePer * level;
        }

        int getDecreaseNeedMP(SkillUpgradeType upgradeType, bool isNext = false)
        {
            if (Skill == null) return 0;

            int level = GetLevel(upgradeType);
            if (isNext) level++;

            // Amount removed from the base MP cost; level 0 removes nothing.
            return Skill.NeedMPDec * level;
        }

        // 스킬 액션 퍼센트 적용
        public int GetRealDamage(int minATK, int maxATK)
        {
            if (Skill == null) return 0;

            // Uses the midpoint of the attack range, e.g. 800 and 1200 give 1000.
            var atk = CustomUtils.RoundToInt((minATK + maxATK) * 0.5f);
            return getRealDamage(atk);
        }

        public void GetRealDamage(ref int minATK, ref int maxATK, int addSkillAttack, bool isPVP)
        {
            // Each bound is scaled separately with the same bonus and PvP rate.
            minATK = getRealDamage(minATK, isPVP, addSkillAttack);
            maxATK = getRealDamage(maxATK, isPVP, addSkillAttack);
        }

        int getRealDamage(int atk, bool isPVP = false, int addSkillAttack = 0)
        {
            // Per-mille math: atk 1000 with a 200 bonus and SkillDam 50 gives 1000 + 200 + 50 =
            // 1250; in PvP with PVPRate 500 that becomes 625.
            return CustomUtils.RoundToInt((atk +
                            (atk * ((int)AddSkillDamagePer + addSkillAttack) * 0.001f) +
                            Skill.SkillDam) * (isPVP ? Skill.PVPRate * 0.001f : 1f));
        }

        public int GetRealNeedMP(PlayerHealth playerHealth)
        {
            // int.MaxValue is returned whenever the cost cannot be worked out.
            if (Skill == null || playerHealth == null)
                return int.MaxValue;

            if (Skill.NeedMP > 0)
            {
                // Flat cost already reduced by the MP upgrade level in the constructor.
                return RealNeedMP;
            }
            else if (Skill.NeedMPPer > 0)
            {
                // Percent cost is per-mille of max mana: 150 with MaxMana 400 gives 60.
                return CustomUtils.RoundToInt(playerHealth.MaxMana * RealNeedMPPer * 0.001f);
            }
            else return int.MaxValue;
        }
        #endregion
    }
}//end of namespace Script.Data.Skill

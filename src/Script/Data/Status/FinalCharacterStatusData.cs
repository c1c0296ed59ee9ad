/*
 * Computes a character's final combat stats, stored in obscured types, from the level's base row
 * plus option bonuses summed from items, skills, mission buffs and an optional fever.
 * SetFinalStatus writes most results twice, into an inherited underscore field and into the public
 * property. The later adjusters (the league and occupation rates, the Plus methods, SetHPMP)
 * change only the properties, so the underscore fields keep what SetFinalStatus produced.
 * Instances come from NewInstance, which zeroes the stats. An adjustment made before
 * SetFinalStatus is lost, because SetFinalStatus overwrites every property.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.Data.Skill;
using Script.GameSystem.Job;
using UnityEngine;

namespace Script.Data.Status
{
    public class FinalCharacterStatusData : BaseCharacterStatusData
    {
        public ObscuredInt MinATK { get; private set; }
        public ObscuredInt MaxATK { get; private set; }

        public ObscuredInt Defence { get; private set; }

        public ObscuredInt HealthPoint { get; private set; }

        public ObscuredInt ManaPoint { get; private set; }

        public ObscuredInt HPRegen { get; private set; }

        public ObscuredInt MPRegen { get; private set; }

        public ObscuredInt Critical { get; private set; }

        public ObscuredInt CriticalAvoid { get; private set; }

        public ObscuredInt CriticalDamageAdd { get; private set; }

        public ObscuredInt CriticalDamagePer { get; private set; }

        public ObscuredInt Accuracy { get; private set; }

        public ObscuredInt Dodge { get; private set; }

        public ObscuredInt Block { get; private set; }

        public ObscuredInt MoveSpeed { get; private set; }

        public ObscuredInt DecCoolDown { get; private set; }

        public ObscuredInt DecCoolDownPer { get; private set; }

        public ObscuredInt NeedMPDecrease { get; private set; }

        public ObscuredInt NeedMPDecreasePer { get; private set; }

        public ObscuredInt SkillAtk { get; private set; }

        public ObscuredInt DecObstacleDamage { get; private set; }

        public ObscuredBool IsAutoGold { get; private set; }

        public ObscuredInt PVPATK { get; private set; }

        public ObscuredInt PVPDEF { get; private set; }

        /// <summary>
        /// Starting block value; Block is this plus the BLOCK_PER option, with no inherited base.
        /// </summary>
        private readonly ObscuredInt BasicBlock = 50;
        public readonly ObscuredInt BlockDamage = 600;

        private FinalCharacterStatusData()
        {
        }

        /// <summary>
        /// Sets every int stat to zero; IsAutoGold is left at its default until SetFinalStatus
        /// runs.
        /// </summary>
        public static FinalCharacterStatusData NewInstance()
        {
            FinalCharacterStatusData characterStatusData = new FinalCharacterStatusData();

            characterStatusData.MinATK = 0;
            characterStatusData.MaxATK = 0;

            characterStatusData.Defence = 0;

            characterStatusData.HealthPoint = 0;

            characterStatusData.ManaPoint = 0;

            characterStatusData.HPRegen = 0;

            characterStatusData.MPRegen = 0;

            characterStatusData.Critical = 0;

            characterStatusData.CriticalAvoid = 0;

            characterStatusData.CriticalDamageAdd = 0;

            characterStatusData.CriticalDamagePer = 0;

            characterStatusData.Accuracy = 0;

            characterStatusData.Dodge = 0;

            characterStatusData.Block = 0;

            characterStatusData.MoveSpeed = 0;

            characterStatusData.DecCoolDown = 0;

            characterStatusData.DecCoolDownPer = 0;

            characterStatusData.NeedMPDecrease = 0;

            characterStatusData.NeedMPDecreasePer = 0;

            characterStatusData.SkillAtk = 0;

            characterStatusData.DecObstacleDamage = 0;

            characterStatusData.PVPATK = 0;
            characterStatusData.PVPDEF = 0;

            return characterStatusData;
        }

        /// <summary>
        /// Scales attack by a per-mille rate: MinATK 1200 with permili 850 becomes round(1020.0) =
        /// 1020. For a non-player, MP is also multiplied by 9.
        /// </summary>
        public void ApplyLeagueRate(int permili, bool isPlayer)
        {
            MinATK = Mathf.RoundToInt(MinATK * permili * 0.001f);
            MaxATK = Mathf.RoundToInt(MaxATK * permili * 0.001f);
            if (!isPlayer)
            {
                applyAIsMP();
            }
        }

        /// <summary>
        /// Scales HP and attack by plain factors, e.g. HP 2000 at rateHP 1.5 becomes 3000, and
        /// always multiplies MP by 9, for players too.
        /// </summary>
        public void ApplyOccupationRate(float rateHP, float rateATK)
        {
            HealthPoint = _RoundToInt(HealthPoint * rateHP);
            MinATK = _RoundToInt(MinATK * rateATK);
            MaxATK = _RoundToInt(MaxATK * rateATK);
            applyAIsMP();
        }

        /// <summary>
        /// Overwrites only the properties; _HP, _MP and the regen values derived from them stay
        /// unchanged.
        /// </summary>
        public void SetHPMP(int hp, int mp)
        {
            HealthPoint = hp;
            ManaPoint = mp;
        }

        public void PlusHPMP(int plusHP, int plusMP)
        {
            HealthPoint += plusHP;
            ManaPoint += plusMP;
        }

        public void PlusATK(int plusATK)
        {
            MinATK += plusATK;
            MaxATK += plusATK;
        }

        public void PlusDEF(int plusDEF)
        {
            Defence += plusDEF;
        }

        /// <summary>
        /// Multiplies the current MP, so calls compound: both rate methods on a non-player give 9 ×
        /// 9 = 81 times the MP.
        /// </summary>
        private void applyAIsMP()
        {
            ManaPoint *= 9;
        }

        /// <summary>
        /// Steps run in order: sum all option sources, load the level row, derive STR/INT/DEX/CON,
        /// then the basic attack, defence, HP and MP, then every final stat from those.
        /// </summary>
        public void SetFinalStatus(int level, BaseJob.E_Job job,
            ItemInfoData itemInfo, SkillInfoData skillInfo, MissionBuffData missionBuff, FeverInfo feverInfo, GuildSkill guildSkill)
        {
            // Each + builds a new TotalItemOptionData, so the sources are not modified and options
            // of the same type add up.
            TotalItemOptionData totalItemOptionData = itemInfo + skillInfo + missionBuff;

            if (feverInfo != null)
            {
                totalItemOptionData += feverInfo;
            }

            // 레벨 스테이터스
            _basicData = StatusDataManager.Instance.GetStatusPlayer(level, job);

            // _basicData is null when the status table has no row for this level and job.
            _STR = getTotalStatus(_BasicSTR, totalItemOptionData.GetOptionValue(ItemOptionType.STR_ADD), totalItemOptionData.GetOptionValue(ItemOptionType.STR_PER));
            _INT = getTotalStatus(_BasicINT, totalItemOptionData.GetOptionValue(ItemOptionType.INT_ADD), totalItemOptionData.GetOptionValue(ItemOptionType.INT_PER));
            _DEX = getTotalStatus(_BasicDEX, totalItemOptionData.GetOptionValue(ItemOptionType.DEX_ADD), totalItemOptionData.GetOptionValue(ItemOptionType.DEX_PER));
            _CON = getTotalStatus(_BasicCON, totalItemOptionData.GetOptionValue(ItemOptionType.CON_ADD), totalItemOptionData.GetOptionValue(ItemOptionType.CON_PER));

            // Item flat attack and defence are added before the option step, so per-mille options
            // scale them too: base 500 with item 100 and ATK_PER 100 gives 600 + 60 = 660.
            _BasicMinATK = getBasicAttack() + itemInfo.AttackMin;
            _BasicMaxATK = getBasicAttack() + itemInfo.AttackMax;
            _BasicDefence = getBasicDefence() + itemInfo.Defence;
            _BasicHP = getBasicHP();
            _BasicMP = getBasicMP();

            // The generic attack options apply to both min and max, on top of their own MIN_ and
            // MAX_ options.
            int conAtkAdd = totalItemOptionData.GetOptionValue(ItemOptionType.ATK_ADD);
            int conAtkPer = totalItemOptionData.GetOptionValue(ItemOptionType.ATK_PER);

            int healHP;
            int healMP;

            int tmp = getTotalStatus(_BasicMinATK, totalItemOptionData.GetOptionValue(ItemOptionType.MIN_ATK_ADD) + conAtkAdd,
                totalItemOptionData.GetOptionValue(ItemOptionType.MIN_ATK_PER) + conAtkPer);
            _MinATK = tmp;
            MinATK = tmp;

            tmp = getTotalStatus(_BasicMaxATK, totalItemOptionData.GetOptionValue(ItemOptionType.MAX_ATK_ADD) + conAtkAdd,
                totalItemOptionData.GetOptionValue(ItemOptionType.MAX_ATK_PER) + conAtkPer);
            _MaxATK = tmp;
            MaxATK = tmp;

            tmp = getTotalStatus(_BasicDefence, totalItemOptionData.GetOptionValue(ItemOptionType.DEF_ADD),
                totalItemOptionData.GetOptionValue(ItemOptionType.DEF_PER));
            _Defence = tmp;
            Defence = tmp;

            tmp = getTotalStatus(_BasicHP, totalItemOptionData.GetOptionValue(ItemOptionType.HP_ADD),
                totalItemOptionData.GetOptionValue(ItemOptionType.HP_PER));
            _HP = tmp;
            HealthPoint = tmp;

            tmp = getTotalStatus(_BasicMP, totalItemOptionData.GetOptionValue(ItemOptionType.MP_ADD),
                totalItemOptionData.GetOptionValue(ItemOptionType.MP_PER));
            _MP = tmp;
            ManaPoint = tmp;

            // Regen starts at one thirtieth of the final HP or MP, e.g. HP 3000 gives 100, and the
            // HEAL options then apply to that.
            healHP = _RoundToInt((float)_HP / 30f);
            healMP = _RoundToInt((float)_MP / 30f);

            HPRegen = getTotalStatus(healHP, totalItemOptionData.GetOptionValue(ItemOptionType.HEAL_HP_ADD), totalItemOptionData.GetOptionValue(ItemOptionType.HEAL_HP_PER));
            MPRegen = getTotalStatus(healMP, totalItemOptionData.GetOptionValue(ItemOptionType.HEAL_MP_ADD), totalItemOptionData.GetOptionValue(ItemOptionType.HEAL_MP_PER));

            // Critical and the stats below are flat sums: the option value is added as it is, not
            // scaled through getTotalStatus.
            tmp = _BasicCritical + totalItemOptionData.GetOptionValue(ItemOptionType.CRI_PER);
            _Critical = tmp;
            Critical = tmp;

            tmp = _BasicCriticalAvoid + totalItemOptionData.GetOptionValue(ItemOptionType.CRI_REG_PER);
            _CriticalAvoid = tmp;
            CriticalAvoid = tmp;

            // No base part; only the options supply this value.
            CriticalDamageAdd = totalItemOptionData.GetOptionValue(ItemOptionType.CRI_DAMAGE_ADD);

            tmp = _BasicCriticalDamagePer + totalItemOptionData.GetOptionValue(ItemOptionType.CRI_DAMAGE_PER);
            _CriticalDamagePer = tmp;
            CriticalDamagePer = tmp;

            tmp = _BasicAccuracy + totalItemOptionData.GetOptionValue(ItemOptionType.ACCURACY_PER);
            _Accuracy = tmp;
            Accuracy = tmp;

            tmp = _BasicDodge + totalItemOptionData.GetOptionValue(ItemOptionType.DODGE_PER);
            _Dodge = tmp;
            Dodge = tmp;

            Block = BasicBlock + totalItemOptionData.GetOptionValue(ItemOptionType.BLOCK_PER);

            tmp = _BasicMoveSpeed + totalItemOptionData.GetOptionValue(ItemOptionType.MOVE_SPEED);
            _MoveSpeed = tmp;
            MoveSpeed = tmp;

            DecCoolDown = totalItemOptionData.GetOptionValue(ItemOptionType.COOLDOWN_TIME_DEC);
            DecCoolDownPer = totalItemOptionData.GetOptionValue(ItemOptionType.COOLDOWN_TIME_DEC_PER);
            NeedMPDecrease = totalItemOptionData.GetOptionValue(ItemOptionType.NEED_MP_DEC);
            NeedMPDecreasePer = totalItemOptionData.GetOptionValue(ItemOptionType.NEED_MP_DEC_PER);

            SkillAtk = totalItemOptionData.GetOptionValue(ItemOptionType.SKILL_ATK_PER);
            // True only when the options sum to exactly 1; two sources of 1 each sum to 2 and give
            // false.
            IsAutoGold = totalItemOptionData.GetOptionValue(ItemOptionType.AUTO_GOLD) == 1;

            // These always come out 0 here.
            DecObstacleDamage = 0;
            PVPATK = 0;
            PVPDEF = 0;
        }

        /// <summary>
        /// base + flat + round(base × per / 1000); the per-mille part scales the base only, not the
        /// flat bonus. Example: base 1000, flat 50, per 200 gives 1000 + 50 + 200 = 1250.
        /// </summary>
        private int getTotalStatus(int baseStat, int plusStat, int plusStatPer)
        {
            return baseStat + plusStat + CustomUtils.RoundToInt((baseStat * plusStatPer) * 0.001f);
        }
    }
}

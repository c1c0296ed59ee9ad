using Script.Data.DNData;
using Script.Data.Enum;

namespace Script.Data.Skill
{
    /// <summary>
    /// Active skill table row. Per-level values come from the base value plus an upgrade-level
    /// multiple of the matching *Per or *Dec field.
    /// </summary>
    public class Active : Skill
    {
        #region Variables
        #region Constant
        /// <summary>
        /// 스킬 사용시 어느정도 청결도 하락 시키는지 여부
        /// </summary>
        public readonly int SkillDam;

        /// <summary>
        /// 스킬 시전 시간　( 사용되지 않음. )
        /// </summary>
        public readonly float CastingTime;

        /// <summary>
        /// (캐릭터별처리)타겟몬스터 최대 수( 사용되지 않음. )
        /// </summary>
        public readonly int MonsterLimit;

        /// <summary>
        /// 버프 스킬의 지속 시간. ( 소수 첫째 자리까지 사용. )
        /// </summary>
        public readonly float Duration;

        /// <summary>
        /// 스킬 다운공격
        /// </summary>
        public readonly bool DownAtk;

        /// <summary>
        /// 슈퍼아머 발동 여부
        /// </summary>
        public readonly bool SuperArmor;

        /// <summary>
        /// 몬스터 다운, 스턴, 빙결, 화상 등의 옵션을 비트 연산으로 변경하여 하나의 변수에 대입함.
        /// </summary>
        public E_ActiveOptionType ActiveOptionType;

        /// <summary>
        /// pvp룰에서 데미지 대미지 증감율
        /// </summary>
        public readonly int PVPRate;        

        /// <summary>
        /// 액티브 스킬 CoolTime
        /// </summary>
        public readonly int CoolDownTime;

        /// <summary>
        /// 액티브 스킬 Scope
        /// </summary>
        public readonly int SkillScope;

        /// <summary>
        /// 액티브 스킬 강화시 Scope 증가량
        /// </summary>
        public readonly int SkillScopePer;

        /// <summary>
        /// 스킬 사용시 (강화 이전)필요한 MP 량
        /// </summary>
        public readonly int NeedMP;

        /// <summary>
        /// 스킬 사용시 (강화 이전)필요한 MP 비율
        /// </summary>
        public readonly int NeedMPPer;

        /// <summary>
        /// 액티브 스킬 강화시 MP_Dec 증가량
        /// </summary>
        public readonly int NeedMPDec;
        #endregion
        #endregion

        #region 생성자
        public Active(SkillDataHelper data)
            : base(data)
        {
            SkillDam = data.skill_dam;
            CastingTime = data.casting_time;
            MonsterLimit = data.monster_limit;
            Duration = data.duration;
            DownAtk = data.down_atk == 1;
            SuperArmor = data.super_armor == 1;
            // Each table flag that equals 1 adds one bit, so a skill can carry several status
            // effects at once.
            ActiveOptionType = E_ActiveOptionType.None;
            if (data.monster_down == 1)
                ActiveOptionType |= E_ActiveOptionType.Blow;
            if (data.stun == 1)
                ActiveOptionType |= E_ActiveOptionType.Stun;
            if (data.frozen == 1)
                ActiveOptionType |= E_ActiveOptionType.Frozen;
            if (data.burn == 1)
                ActiveOptionType |= E_ActiveOptionType.Burn;
            if (data.slow == 1)
                ActiveOptionType |= E_ActiveOptionType.Slow;

            PVPRate = data.pvp_rate;
            CoolDownTime = data.cooldown_time;
            SkillScope = data.skill_scope;
            SkillScopePer = data.skill_scope_per;
            NeedMP = data.need_mp;
            NeedMPPer = data.need_mp_per;
            NeedMPDec = data.need_mp_dec;

            // The order binds upgrade slots 1 to 3 to scope, MP and attack; ActiveSkillInfoData
            // reads these same types.
            _addUpgradeNameID(SkillUpgradeType.SCOPE_LEVEL, data.upgrade1_desc_id);
            _addUpgradeNameID(SkillUpgradeType.MP_LEVEL, data.upgrade2_desc_id);
            _addUpgradeNameID(SkillUpgradeType.SKILL_ATK_LEVEL, data.upgrade3_desc_id);
        }
        #endregion

        #region 프로퍼티
        /// <summary>
        /// 다른 액티브 스킬에 영향을 미치는 버프 액티브 스킬 여부
        /// </summary>
        public bool IsBuffActive { get { return Duration > 0; } }
        #endregion
    }
}//end of namespace Script.Data.Skill

/*
 * Turns stage buff flags into item-style options. Each of Buff1, Buff2 and Buff3 adds an attack,
 * defence or HP percent option, with the value read from QUEST_START_BUFF_EFFECT and multiplied by
 * 10.
 */
using Script.Data.Enum;

namespace Script.Data.Item
{
    public class MissionBuffData : TotalItemOptionData
    {
        #region 멤버변수(데이터)

        private E_StageBuffType buffType;

        #endregion 멤버변수(데이터)

        #region 생성자
        public MissionBuffData(E_StageBuffType type)
            : base()
        {
            this.buffType = type;

            // 공격력 증가
            if ((buffType & E_StageBuffType.Buff1) != 0)
            {
                _addOption(ItemOptionType.ATK_PER, BasisType.QUEST_START_BUFF_EFFECT.GetInt(1) * 10);
            }

            // 방어력 증가
            if ((buffType & E_StageBuffType.Buff2) != 0)
            {
				_addOption(ItemOptionType.DEF_PER, BasisType.QUEST_START_BUFF_EFFECT.GetInt(2) * 10);
            }

            // 체력 증가
            if ((buffType & E_StageBuffType.Buff3) != 0)
            {
				_addOption(ItemOptionType.HP_PER, BasisType.QUEST_START_BUFF_EFFECT.GetInt(3) * 10);
            }
        }
        #endregion 생성자

        #region 기능함수(Method)
        #endregion 멤버함수
    }
}

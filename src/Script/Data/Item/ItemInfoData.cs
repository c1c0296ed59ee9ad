/*
 * Holds the combat numbers of an item or buff: an attack range, defence, and the options kept by
 * the TotalItemOptionData base. Instances come from a character item, from a SkillOption, or as
 * the sum of two instances through the + operator. NewInstance gives an empty starting point for
 * adding items together.
 */
namespace Script.Data.Item
{
    public class ItemInfoData : TotalItemOptionData
    {
        #region 멤버변수(데이터)
        public readonly int AttackMin;  // 최소 공격력
        public readonly int AttackMax;  // 최대 공격력
        public readonly int Defence;    // 방어력
        #endregion 멤버변수(데이터)

        #region 생성자
        /// <summary>
        /// 기본 생성자
        /// </summary>
        private ItemInfoData()
        {
        }

        /// <summary>
        /// 아이템 생성자
        /// </summary>
        /// <param name="data">봉인하지 않은 캐릭터 아이템</param>
        public ItemInfoData(DCharItemBase data)
        {
            // A sealed item adds nothing, so all stats and options stay at zero.
            if (data.IsSeal) return;

            // 일반 아이템은 updown_seed, arrange_seed 에따라 유동적 수치를 보일수 있으니 무시한다
            if (data.mItem.item_type.IsSoulType)
            {
                // Only soul-type items take base values. Weapons and necklaces set the attack
                // range from base_value1 and base_value2, and other soul types set defence from
                // base_value1.
                if (data.mItem.item_type.IsWeapon || data.mItem.item_type == Enum.ItemType.NECKLACE)
                {
                    AttackMin = data.base_value1;
                    AttackMax = data.base_value2;
                }
                else Defence = data.base_value1;
            }
            // Non-soul items still contribute their three options, each added with its value
            // truncated to int.
            _addOption(data.option_index1, (int)data.value1);
            _addOption(data.option_index2, (int)data.value2);
            _addOption(data.option_index3, (int)data.value3);
        }

        /// <summary>
        /// When isBuffOption is true, the option is recorded under its buff variant instead of the
        /// plain type.
        /// </summary>
        public ItemInfoData(SkillOption data, bool isBuffOption)
        {
            Script.Data.Enum.ItemOptionType buffOptionType = data.OptionType;
            if (isBuffOption)
            {
                buffOptionType = buffOptionType.ToBuffOption;
            }
            _addOption(buffOptionType, data.Value);
        }

        /// <summary>
        /// 아이템옵션 두개를 합치는 생성자
        /// </summary>
        /// <param name="data1">옵션1</param>
        /// <param name="data2">옵션2</param>
        ItemInfoData(ItemInfoData data1, ItemInfoData data2)
            :base(data1,data2)
        {
            // 공격력 최대최소치
            AttackMin = data1.AttackMin + data2.AttackMin;
            // Attack ranges add bound by bound: 10–20 plus 5–7 gives 15–27.
            AttackMax = data1.AttackMax + data2.AttackMax;

            // 방어력
            Defence = data1.Defence + data2.Defence;
        }
        #endregion 생성자

        #region staticMethod
        /// <summary>
        /// Returns an instance with zero stats, used as the starting value when summing.
        /// </summary>
        public static ItemInfoData NewInstance()
        {
            return new ItemInfoData();
        }
        #endregion staticMethod

        #region 연산자 오버로딩
        /// <summary>
        /// Goes through the combining constructor, so totals build up as total = total + item.
        /// </summary>
        public static ItemInfoData operator +(ItemInfoData data1, ItemInfoData data2){
            return new ItemInfoData(data1, data2);
        }
        #endregion 연산자 오버로딩
        #region 기능함수(Method)
        #endregion 기능함수
    }
}

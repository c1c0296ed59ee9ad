/*
 * A consumable item that reads its heal amount from value1_min, its heal percentage from
 * value1_max and its cool time from value2_min.
 */
namespace Script.Data.Item
{
    public class UsableItem : Item
    {
        #region 생성자
        public UsableItem(DNData.DNItemData data)
            : base(data)
        {
            // 회복, 회복 Per, 쿨타임
            Heal = data.value1_min;
            // value1_max is stored as a float.
            HealPer = data.value1_max;
            CoolTime = data.value2_min;
        }
        #endregion 생성자

        #region 프로퍼티
        public int Heal { get; set; }
        public float HealPer { get; set; }
        public int CoolTime { get; set; }
        #endregion 프로퍼티
    }
}

/*
 * Holds one achievement definition as read-only fields. It is built from a table row in
 * AchievementDataHelper or copied from another AchievementData. The byte codes in the row become
 * enums, and the event flag becomes a bool. The name and description are stored as text ids and
 * turned into language text only when the properties are read.
 */
using Assets.src.datas;
using Script.Data.DNData;
using Script.Data.Enum;

namespace Script.Data.Achieve
{
    public class AchievementData
    {
        /// <summary>
        /// Key that matches the primary key of the row it was built from.
        /// </summary>
        public readonly int achieve_id;
        // 도전 과제의 이름 TXT ID
        private readonly int name_id;
        // 도전 과제의 설명 TXT ID
        private readonly int contents_id;
        // 도전 과제의 그룹 ID
        public readonly int group_id;
        public readonly int group_seq;
        public readonly E_AchievementCategory achieve_category;
        public readonly E_AchievementType achieve_type;
        public readonly int achieve_comp1;
        public readonly int achieve_comp2;
        public readonly E_GiftType gift_type;
        public readonly int gift;
        public readonly byte gift_option;
        public readonly int item_count;
        public readonly bool eventCheck; //0이면 이벤트에서 안보여 줌

        public AchievementData(AchievementDataHelper data)
        {
            achieve_id = data.achieve_id;
            name_id = data.name_id;
            contents_id = data.contents_id;
            
            group_id = data.group_id;
            group_seq = data.group_seq;
            
            // 타입 변환 해서 넣기
            achieve_category = Constants.ToEnum<E_AchievementCategory>(data.achieve_category);
            // Constants.ToEnum turns the stored byte codes into the category, type and gift enums.
            achieve_type = Constants.ToEnum<E_AchievementType>(data.achieve_type);

            achieve_comp1 = data.achieve_comp1;
            achieve_comp2 = data.achieve_comp2;

            //타입 변환 해서 넣기
            gift_type = Constants.ToEnum<E_GiftType>(data.gift_type);

            gift = data.gift;
            gift_option = data.gift_option;
            item_count = data.item_count;
            // Only a stored value of exactly 1 enables event display. Any other value, 0 or not,
            // gives false.
            eventCheck = (data.event_check == 1);
        }

        /// <summary>
        /// Field-by-field copy. The enums and the bool are already converted, so no parsing happens
        /// again.
        /// </summary>
        public AchievementData(AchievementData data)
        {
            achieve_id = data.achieve_id;
            name_id = data.name_id;
            contents_id = data.contents_id;

            group_id = data.group_id;
            group_seq = data.group_seq;

            achieve_category = data.achieve_category;
            achieve_type = data.achieve_type;

            achieve_comp1 = data.achieve_comp1;
            achieve_comp2 = data.achieve_comp2;

            gift_type = data.gift_type;

            gift = data.gift;
            gift_option = data.gift_option;
            item_count = data.item_count;
            eventCheck = data.eventCheck;
        }

        /// <summary>
        /// Looked up through LanguageUtil on each access, so the result follows the current
        /// language.
        /// </summary>
        public string Name { get { return LanguageUtil.ToLanguageText(name_id); } }
        public string Contents { get { return LanguageUtil.ToLanguageText(contents_id); } }
    }
}

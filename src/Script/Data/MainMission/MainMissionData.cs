/*
 * Converts a raw main mission row into a read-only form. The mission type becomes an enum and each
 * of the four reward slots becomes a DGiftObject. Name and description ids stay private and are
 * resolved to text only when read.
 */
using UnityEngine;
using Script.Data.Enum;
using Script.Data.DNData;

namespace Script.Data.MainMission
{
    public class MainMissionData
    {
        #region 멤버변수(데이터)
        public readonly int main_mission_id;
        /// <summary>
        /// These ids are reached only through Name and Description, which look up text on each
        /// access, so the text follows a language change.
        /// </summary>
        private int name_id;
        private int description_id;
        public readonly int seq;
        public readonly E_MainMissionType main_mission_type;
        public readonly int main_mission_comp;
        public readonly DGiftObject giftObject1;
        public readonly DGiftObject giftObject2;
        public readonly DGiftObject giftObject3;
        public readonly DGiftObject giftObject4;
        #endregion 멤버변수(데이터)

        #region 생성자
        /// <summary>
        /// Each gift slot passes false as the first DGiftObject argument, followed by that slot's
        /// type, value, option and count.
        /// </summary>
        public MainMissionData(MainMissionDataHelper data)
        {
            main_mission_id = data.main_mission_id;
			name_id = data.name_id;
			description_id = data.description_id ;
			seq = data.seq;
			main_mission_type = Constants.ToEnum<E_MainMissionType>(data.main_mission_type);
			main_mission_comp = data.main_mission_comp;
			giftObject1 = new DGiftObject(false, data.gift_type1, data.gift1, data.gift_option1, data.item_count1);
			giftObject2 = new DGiftObject(false, data.gift_type2, data.gift2, data.gift_option2, data.item_count2);
			giftObject3 = new DGiftObject(false, data.gift_type3, data.gift3, data.gift_option3, data.item_count3);
			giftObject4 = new DGiftObject(false, data.gift_type4, data.gift4, data.gift_option4, data.item_count4);
        }
        #endregion 생성자

        #region 프로퍼티
        public string Name
        {
            get
            {
                return this.name_id.ToLanguageText();
            }
        }

        public string Description
        {
            get
            {
                return description_id.ToLanguageText();
            }
        }
        #endregion 프로퍼티

        #region 기능함수(Method)
        #endregion 기능함수
    }
}

/*
 * Wraps one shop table row as read-only fields and derives display and tracking data from it. When
 * the gift is an item, the Item definition is fetched lazily from ItemDataManager and drives
 * grade, job, gender and icon lookups. Paid entries, those with a non-zero usd, can take their
 * name, description, icons and dia amount from first-purchase reward data instead of the row's own
 * values. SendPurchaseTracking reports a purchase to the ad-tracking managers.
 */
using UnityEngine;
using Script.GameSystem.Job;
using Script.Data.Enum;
using Script.Data.Manager;

namespace Script.Data.Item
{
    public class ShopItem
    {
        #region 멤버변수(데이터)
        public readonly int shop_index;
        public readonly short shop_num;
        public readonly short shop_tab;
        public readonly short shop_order;
        public readonly string icon;
        public readonly int name_id;
        public readonly int description_id;
        public readonly int shop_tab_name_id;
        public readonly E_GiftType gift_type;
        public readonly int gift;
        /// <summary>
        /// Kept private; callers reach these values through Size and GiftObject.
        /// </summary>
        readonly byte gift_option;
        readonly short item_count;
        public readonly int bonus_item_id;
        public readonly E_CoinType cost_type;
        public readonly int cost;
        public readonly int dc_cost;
        public readonly int division_dia;
        public readonly short division_days;
        public readonly float usd;
        public readonly string dia_shop_code;
        public readonly string adbrix_first_time_param;
        public readonly string adbrix_activities_param;
        public readonly string hot_icon;
        public readonly string event_icon;
        public readonly bool active;

        /// <summary>
        /// Lazily loaded cache for mItem.
        /// </summary>
        Item item;
        #endregion 멤버변수(데이터)

        #region 생성자
        public ShopItem(Data.DNData.DNItemShopData data)
        {
            shop_index = data.shop_index;
            shop_num = data.shop_num;
            shop_tab = data.shop_tab;
            shop_order = data.shop_order;
            icon = data.icon;
            name_id = data.name_id;
            description_id = data.description_id;
            shop_tab_name_id = data.shop_tab_name_id;
            gift_type = Constants.ToEnum<E_GiftType>(data.gift_type);
            gift = data.gift;
            gift_option = data.gift_option;
            item_count = data.item_count;
            bonus_item_id = data.bonus_item_id;
            cost_type = Constants.ToEnum<E_CoinType>(data.cost_type);
            cost = data.cost;
            dc_cost = data.dc_cost;
            division_dia = data.division_dia;
            division_days = data.division_days;
            usd = data.usd;
            dia_shop_code = data.dia_shop_code;
            adbrix_first_time_param = data.adbrix_first_time_param;
            adbrix_activities_param = data.adbrix_activities_param;
            hot_icon = data.hot_icon;
            event_icon = data.event_icon;
            // Active only when the raw value is exactly 1.
            active = (data.active == 1);
        }
        #endregion 생성자

        #region 프로퍼티
        public Item mItem
        {
            get
            {
                // Gifts that are not items never trigger an item lookup.
                if (gift_type != E_GiftType.ITEM)
                {
                    return null;
                }

                // If the manager is missing or GetItem returns null, the cache stays null and the
                // lookup is tried again on the next access.
                if (item == null)
                {
                    item = (NonCreateSingleton<ItemDataManager>.Instance != null ? 
                            NonCreateSingleton<ItemDataManager>.Instance.GetItem(gift) : null);
                }
                return item;
            }
        }
        
        public int Size
        {
            get
            {
                // A non-item gift stores its amount in gift; an item stores it in item_count. An
                // item with gift 1001 and item_count 3 gives 3, and a currency gift of 500 gives
                // 500.
                return gift_type != E_GiftType.ITEM ? gift : item_count;
            }
        }

        public Enum.ItemType item_type
        {
            // Every item-derived property falls back when there is no item: null type, default
            // job, grade -1 and gender 0.
            get { return mItem != null ? mItem.item_type : null; }
        }

        public E_ItemJob item_job
        {
            get { return mItem != null ? mItem.item_job : default(E_ItemJob); }
        }

        public E_ItemGrade item_grade
        {
            get { return mItem != null ? mItem.item_grade : (E_ItemGrade)(-1); }
        }

        public byte item_gender
        {
            get { return mItem != null ? mItem.item_gender : (byte)0; }
        }

        public DGiftObject GiftObject
        {
            // Builds a new DGiftObject on each access.
            get { return new DGiftObject(false, (byte)gift_type, gift, gift_option, item_count); }
        }

        /// <summary>
        /// 아이템 이름
        /// </summary>
        public string Name
        {
            get
            {
                // First-purchase reward data, when there is any, replaces the row's name text.
                Script.Data.DiaShopFirstReward.DiaShopFirstRewardData data = getFirstData();
                return (data != null) ? data.name_id.ToLanguageText() : this.name_id.ToLanguageText();
            }
        }

        /// <summary>
        /// 간단 설명
        /// </summary>
        public string Description
        {
            get
            {
                Script.Data.DiaShopFirstReward.DiaShopFirstRewardData data = getFirstData();
                return (data != null) ? data.description_id.ToLanguageText() : description_id.ToLanguageText();
            }
        }

        public string NameWithColor
        {
            get
            {
                // Wraps the name in the grade colour code; "[-]" closes the NGUI colour tag.
                return Enum.ItemGradeUtil.GetColorToString(item_grade) + this.Name + "[-]";
            }
        }

        public string IconGradeName
        {
            get
            {
                return Enum.ItemGradeUtil.GetSpriteGrade(item_grade);
            }
        }

        public string IconGradeTextName
        {
            get
            {
                return Enum.ItemGradeUtil.GetSpriteGradeText(item_grade);
            }
        }

        public string EquipJobName
        {
            get
            {
                // Returns an empty string when there is no item type.
                return (item_type != null) ? item_type.Value.ToText() : string.Empty;
            }
        }

        /// <summary>
        /// 퀘스트 획득시 그래이드에 따른 이름색깔
        /// </summary>
        public Color GradeColor
        {
            get
            {
                return Enum.ItemGradeUtil.GetColor(this.item_grade);
            }
        }
        #endregion 프로퍼티

        #region 기능함수(Method)
        public string GetIconPath(BaseJob.E_Gender gender)
        {
            string path_field = string.Empty;
            // Only C_ARMOR and C_HELMET icons depend on gender; any gender other than Man uses the
            // "Female_" prefix.
            if (item_type == Enum.ItemType.C_ARMOR || item_type == Enum.ItemType.C_HELMET)
            {
                path_field = gender == BaseJob.E_Gender.Man ? "Male_" : "Female_";
            }

            // Beauty items take their icons from the ItemIcon folder and everything else from
            // ShopItemIcon. A non-beauty C_HELMET for a non-Man with icon "h1" resolves to
            // "Public/Texture/ShopItemIcon/Female_h1".
            return (item_type != null && item_type.IsBeauty) ? "Public/Texture/ItemIcon/" + path_field + icon : "Public/Texture/ShopItemIcon/" + path_field + icon;
        }

        public string GetHotIconPath()
        {
            Script.Data.DiaShopFirstReward.DiaShopFirstRewardData data = getFirstData();
            string path = (data != null) ? data.hot_icon : hot_icon;
            // An empty or missing icon name returns null instead of a bare folder path.
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            return "Public/Texture/ShopItemIcon/" + path;
        }

        public string GetEventIconPath()
        {
            Script.Data.DiaShopFirstReward.DiaShopFirstRewardData data = getFirstData();
            string path = (data != null) ? data.event_icon : event_icon;
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            return "Public/Texture/ShopItemIcon/" + path;
        }

        public int GetDia()
        {
            Script.Data.DiaShopFirstReward.DiaShopFirstRewardData data = getFirstData();
            // The dia amount is the first-purchase reward's dia when present, otherwise gift.
            return (data != null) ? data.dia : gift;
        }


        /// <summary>
        /// Sends the first-time event when its parameter is set. The activity parameter is sent as
        /// a buy for paid entries (non-zero usd) and as retention for free ones. AppsFlyer receives
        /// a purchase only when usd is non-zero.
        /// </summary>
        public void SendPurchaseTracking()
        {
            if (!string.IsNullOrEmpty(adbrix_first_time_param))
            {
                NonCreateSingleton<ADBrixManager>.Instance.firstTimeExperience(adbrix_first_time_param);
            }

            if (!string.IsNullOrEmpty(adbrix_activities_param))
            {
                if (0 != usd)
                {
                    NonCreateSingleton<ADBrixManager>.Instance.buy(adbrix_activities_param);
                }
                else
                {
                    NonCreateSingleton<ADBrixManager>.Instance.retention(adbrix_activities_param);
                }
            }

            if (0 != usd)
            {
                NonCreateSingleton<AppsFlyerManager>.Instance.purchase(usd.ToString());
            }
        }

        #endregion 기능함수
        
        # region 신규상품 우선 구매 보상 데이터 체크
        /// <summary>
        /// Only paid entries can have first-purchase data. Free entries, or a missing
        /// ItemDataManager, return null, so every caller falls back to the row's own values.
        /// </summary>
        private Script.Data.DiaShopFirstReward.DiaShopFirstRewardData getFirstData()
        {
            if (0 == usd)
            {
                return null;
            }

            if (NonCreateSingleton<Script.Data.Manager.ItemDataManager>.Instance == null)
            {
                return null;
            }

            return NonCreateSingleton<Script.Data.Manager.ItemDataManager>.Instance.GetDiaShopFirstRewardData(this);
        }
        #endregion
    }
}

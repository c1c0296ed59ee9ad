/*
 * One reward cell, showing the day number, the reward icon, a VIP badge and a collected check.
 * Item rewards use UIItem's item-code overload with count and option. Every other gift type is
 * wrapped in a DGiftObject first.
 */
using UnityEngine;
using Script.Data.DNData;
using Script.UI.Common;
using Script.Data.Manager;
using Script.Data.Item;

namespace Script.UI.LoginEvent
{
    public class LoginRewardItem : FindComponent
    {
        public UIItem item;
        public GameObject goCheck;
        public UISprite iconVIP;
        public UILabel labelDay;
        public void SetData(LoginBonusData data, bool get)
        {
            labelDay.text = data.day.ToString();
            if (data.GetGiftType == Data.Enum.E_GiftType.ITEM)
            {
                item.SetData(data.gift,
                    (int)data.item_count,
                    (byte)data.gift_option,
                    false);
            }
            else
            {
                item.SetData(new DGiftObject(false, data.gift_type, 
                    data.gift, (byte)data.gift_option, data.item_count));
            }
            // The sprite name is "VIP" followed by the grade, for example "VIP3". The badge is
            // hidden at grade 0 or below.
            UICustomUtils.SetSprite(iconVIP, "VIP" + data.vip_grade);
            CustomUtils.SetActive(goCheck, get);
            CustomUtils.SetActive(iconVIP.gameObject, data.vip_grade > 0);
        }
        /// <summary>
        /// Looks up only iconVIP, from the child named VIP. The other fields keep whatever
        /// references they already have.
        /// </summary>
        public override void Find()
        {
            iconVIP = transform.Find("VIP").GetComponent<UISprite>();
        }
        
    }
}

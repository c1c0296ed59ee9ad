/*
 * Shows the gift rewards for a given VIP level in a fixed set of item slots. Find collects the
 * slots from direct children, and UpdateVIPLevel preloads item data for item-type gifts, then
 * fills the slots in order.
 */
using System.Collections.Generic;
using Script.Data.DNData;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.VIP.Sub
{
    public class VIPRewardInfo : BaseLocalizeLabel
    {
        [SerializeField]
        private UILabel labelViPReward;
        [SerializeField]
        private List<UIItem> uiItemList = new List<UIItem>();

        protected override void onLocalize() { }

        public void UpdateVIPLevel(int vipLevel)
        {
            // Returns without touching the slots when either manager or the level's grade data is
            // missing.
            if (VIPManager.Instance == null)
                return;

            if (VIPDataManager.Instance == null)
                return;

            var vipGradeData = VIPDataManager.Instance.GetVIPGradeData(vipLevel);
            if (vipGradeData == null)
                return;

            this.labelViPReward.text = string.Format("VIP{0} " + LocalUtil.ToText(E_LocalizeKey.A615), vipLevel);
            var vipRewardData = VIPDataManager.Instance.GetVIPRewardData(vipLevel);
            // Missing reward data counts as zero gifts, so every slot is cleared with null.
            int giftCount = vipRewardData != null ? vipRewardData.GiftList.Count : 0;

            // Only ITEM gifts are collected for preloading, yet every gift, of any type, is placed
            // in a slot below.
            List<int> tidList = new List<int>();
            for (int i = 0; i < giftCount; ++i)
            {
                if (Constants.ToEnum<E_GiftType>(vipRewardData.GiftList[i].gift_type) != E_GiftType.ITEM)
                    continue;

                tidList.Add(vipRewardData.GiftList[i].gift);
            }

            ItemDataManager.Instance.ReadItemList(tidList);
            // Slot i shows gift i; slots past the gift count get null, and gifts past the slot
            // count are not shown.
            for (int i = 0; i < this.uiItemList.Count; ++i)
            {
                uiItemList[i].SetData(i >= giftCount ? null : vipRewardData.GiftList[i]);
            }
        }

        public override void Find()
        {
            FindComponentUtil.FindField<UILabel>(this);
            FindComponentUtil.FindField<UIButtonHelper>(this);

            // Slots follow the order of direct child transforms; children without a UIItem are
            // skipped.
            this.uiItemList.Clear();
            foreach (var t in this.transform)
            {
                var temp = ((Transform)t).GetComponent<UIItem>();
                if (temp == null)
                    continue;
                temp.Find();

                this.uiItemList.Add(temp);
            }
        }
    }
}

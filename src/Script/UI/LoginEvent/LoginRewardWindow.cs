/*
 * A popup for the current login day's reward. It shows the item's name for item rewards, a
 * description with the day number, and the reward cell already checked. Both close buttons only
 * hide this popup and differ only in the sound they play.
 */
using UnityEngine;
using Script.UI.Base;
using Script.UI.Common;
using Script.Data.DNData;
using Script.Data.Manager;
using Script.Data.Enum;

namespace Script.UI.LoginEvent
{
    public class LoginRewardWindow : WindowObject
    {
        LoginRewardItem reward;
        UIButtonHelper  btnClose;
        UIButtonHelper  btnClose2;
        UILabel         labelDescription;
        UILabel         labelItemName;
        UISprite        itemBackgorund;

        public LoginRewardWindow()
        {
        }

        protected override void init()
        {
            reward = GetUIContainer.Get<LoginRewardItem>("Reward");

            btnClose = GetUIContainer.Get<UIButtonHelper>("BtnClose");
            btnClose2 = GetUIContainer.Get<UIButtonHelper>("BtnClose2");
            labelItemName = GetUIContainer.Get<UILabel>("LabelItemName");
            labelDescription = GetUIContainer.Get<UILabel>("LabelDescription");
            itemBackgorund = GetUIContainer.Get<UISprite>("IconGrade");

            EventDelegate.Add(btnClose.onClick, () =>
            {
                ShowWindow(false);
                SoundManager.Instance.PlayEffect(Data.Enum.E_SoundPath.BtnSelect01);
            });

            EventDelegate.Add(btnClose2.onClick, () =>
            {
                ShowWindow(false);
                SoundManager.Instance.PlayEffect(Data.Enum.E_SoundPath.BtnBack01);
            });
        }

        protected override void destroy()
        {
        }

        /// <summary>
        /// A null reward returns before anything is shown. If an item code has no item data, the
        /// error is logged and the popup still opens, with the name label left as it was.
        /// </summary>
        public void ShowWindow(LoginBonusData dailyReward)
        {
            if (dailyReward == null)
            {
                return;
            }
            else if (dailyReward.GetGiftType == E_GiftType.ITEM)
            {
                // Looks the item up by code; LoginEventUIManager passes these codes to
                // ReadItemList before this popup is shown.
                Script.Data.Item.Item item = ItemDataManager.Instance.GetItem(dailyReward.gift);
                if (item == null)
                {
                    Constants.LogError("find not item, ItemCode : ", dailyReward.gift);
                }
                else
                {
                    labelItemName.text = item.Name;
                }
            }
            else
            {
                // Non-item rewards clear the name so no earlier text remains.
                labelItemName.text = string.Empty;
            }

            labelDescription.text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A581, dailyReward.day);
            // Passes true, so the check mark is always shown in this popup.
            reward.SetData(dailyReward, true);
            ShowWindow(true);
        }

        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
            // Only btnClose has its text localized here.
            btnClose.ButtonText = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A96);
        }
    }
}

/*
 * Shows a count picker popup used to sell part of a stack or to move it into or out of storage.
 * ShowWindow stores the item and mode, and showing resets the maximum to the stack size and the
 * count to 1, then picks the sell or storage panel. Holding plus or minus runs the
 * IncreaseItemCount coroutine, which steps the count and speeds up through decreaseWaitTime;
 * release stops both. OK sends either a sell or a storage move with the chosen count.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using Script.UI.Common;
using Script.UI.Base;
using Script.GameSystem.Manager;
using Script.Data.Enum;

namespace Script.UI.Inventory
{
    public class ItemCountSellWindow : WindowObject
    {
        private UIButton btnClose;
        private UIButtonHelper btnCancel;
        private UIButtonHelper btnOK;
        private GameObject goMinus;
        private GameObject goPlus;
        private UILabel labelDescription;
        private UILabel labelCount;
        private UILabel labelHave;
        private UILabel labelSell;
        private UILabel labelPriceNum;
        private UILabel labelHaveNum;
        private UILabel labelSellNum;
        private UIItem uiItem;
        private UILabel labelStorageItemName;
        private UILabel labelStorageUsableLevel;
        private UILabel labelStorageDescription;
        private Transform tf_CountInfo;
        private GameObject goSellInfo;
        private GameObject goStorageInfo;

        /// <summary>
        /// Offset for the count block in sell mode; in storage mode it sits at the origin.
        /// </summary>
        private readonly Vector3 POS_SELL = new Vector3(0, 57, 0);

        private short maxCount;
        /// <summary>
        /// Write-only: the have label changes only when the value actually differs.
        /// </summary>
        private short mMaxCount
        {
            set
            {
                if (maxCount == value)
                    return;
                maxCount = value;
                labelHaveNum.text = maxCount.ToString();
            }
        }

        private short count;
        /// <summary>
        /// The setter skips equal values, so labels and the OK state change only on a real change.
        /// OK stays disabled while the price is zero, except in storage mode.
        /// </summary>
        private short mCount
        {
            get { return count; }
            set
            {
                if (count == value)
                    return;

                count = value;

                // The shared builder is cleared and reused, giving text such as "3 / 10".
                sb.Length = 0;
                sb.Append(count).Append(" / ").Append(maxCount);
                labelCount.text = sb.ToString();
                labelSellNum.text = count.ToString();
                // With a sell price of 150 and a count of 3, the price shown is 450.
                int price = sellGold * count;
                labelPriceNum.text = price.ToString();
                btnOK.isEnabled = isStorage || price > 0;
            }
        }

        private string itemName
        {
            get { return itemInfo != null ? itemInfo.mItem.Name : string.Empty; }
        }

        private short usableLevel
        {
            get { return itemInfo != null ? itemInfo.mItem.level : (short)0; }
        }

        private string description
        {
            get { return itemInfo != null ? itemInfo.mItem.Description : string.Empty; }
        }

        private int sellGold
        {
            get { return itemInfo != null ? itemInfo.SellGold : 0; }
        }

        private short itemSize
        {
            // With no item the size falls back to 1, so the maximum never drops to zero.
            get { return itemInfo != null ? itemInfo.size : (short)1; }
        }

        private System.Text.StringBuilder sb = new StringBuilder();
        private DCharItem itemInfo;
        private float waitTime;
        private bool isStorage;

        protected override void init()
        {
            btnClose = GetUIContainer.Get<UIButton>("btnClose");
            btnCancel = GetUIContainer.Get<UIButtonHelper>("btnCancel");
            btnOK = GetUIContainer.Get<UIButtonHelper>("btnOK");
            goMinus = GetUIContainer.Get<Transform>("goMinus").gameObject;
            goPlus = GetUIContainer.Get<Transform>("goPlus").gameObject;
            labelDescription = GetUIContainer.Get<UILabel>("labelDescription");
            labelCount = GetUIContainer.Get<UILabel>("labelCount");
            labelHave = GetUIContainer.Get<UILabel>("labelHave");
            labelSell = GetUIContainer.Get<UILabel>("labelSell");
            labelPriceNum = GetUIContainer.Get<UILabel>("labelPriceNum");
            labelHaveNum = GetUIContainer.Get<UILabel>("labelHaveNum");
            labelSellNum = GetUIContainer.Get<UILabel>("labelSellNum");

            uiItem = GetUIContainer.Get<UIItem>("uiItem");
            labelStorageItemName = GetUIContainer.Get<UILabel>("labelStorageItemName");
            labelStorageUsableLevel = GetUIContainer.Get<UILabel>("labelStorageUsableLevel");
            labelStorageDescription = GetUIContainer.Get<UILabel>("labelStorageDescription");
            tf_CountInfo = GetUIContainer.Get<Transform>("tf_CountInfo");
            goSellInfo = GetUIContainer.Get<Transform>("tf_SellInfo").gameObject;
            goStorageInfo = GetUIContainer.Get<Transform>("tf_StorageInfo").gameObject;

            EventDelegate.Add(btnClose.onClick, onClickedBtnClose);
            EventDelegate.Add(btnCancel.onClick, onClickedBtnCancel);
            EventDelegate.Add(btnOK.onClick, onClickedBtnOK);
            UIEventListener.Get(goMinus).onPress += onPressedBtn;
            UIEventListener.Get(goPlus).onPress += onPressedBtn;
        }

        protected override void destroy() { }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                // The maximum is set before the count so the "1 / max" text is built with the new
                // maximum.
                mMaxCount = itemSize;
                mCount = 1;

                CustomUtils.SetActive(goStorageInfo, isStorage);
                CustomUtils.SetActive(goSellInfo, !isStorage);
                tf_CountInfo.localPosition = !isStorage ? POS_SELL : Vector3.zero;

                if (isStorage)
                {
                    uiItem.SetData(itemInfo);
                    labelStorageItemName.text = itemName;
                    labelStorageUsableLevel.text = "LV" + usableLevel;
                    labelStorageDescription.text = description;
                }
                else
                {
                    labelDescription.text = string.Format(LocalUtil.ToText(E_LocalizeKey.A193), itemName);
                }

                updateBtnOK();
                SoundManager.Instance.PlayEffect(E_SoundPath.PopUpOpen01);
            }
            else
            {
                itemInfo = null;
                // count is reset through the field, skipping the setter, so the next show's mCount
                // = 1 always counts as a change and refreshes the labels and the OK state.
                count = 0;
            }
        }

        protected override void onLocalize()
        {
            btnCancel.LocalKey = E_LocalizeKey.A95;
            UICustomUtils.SetText(labelHave, E_LocalizeKey.A194);
            UICustomUtils.SetText(labelSell, E_LocalizeKey.A179);
            updateBtnOK();
        }

        private void onClickedBtnClose()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
            ShowWindow(false);
        }

        private void onClickedBtnCancel()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            ShowWindow(false);
        }

        private void onClickedBtnOK()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            
            if (NonCreateSingleton<InventoryManager>.Instance == null)
                return;
            if (isStorage)
            {
                // A storage move closes the window only when SendItemMove returns false.
                if (!NonCreateSingleton<InventoryManager>.Instance.SendItemMove(itemInfo, true, count))
                    ShowWindow(false);
            }
            else
            {
                // The sell request does not close the window here.
                NonCreateSingleton<InventoryManager>.Instance.SendItemSell(itemInfo, count);
            }
        }

        private void onPressedBtn(GameObject go, bool isPressed)
        {
            if (isPressed)
            {
                SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
                // Started by name so StopCoroutine can stop it by the same name on release; the
                // flag is true for the plus button.
                StartCoroutine("IncreaseItemCount", go == goPlus);
            }
            else
            {
                StopCoroutine("IncreaseItemCount");
                // The accelerator is stopped too, so the next press starts at the slow rate again.
                StopCoroutine("decreaseWaitTime");
            }
        }

        public void ShowWindow(DCharItem itemInfo, bool isStorage = false)
        {
            if (itemInfo == null)
                return;
            this.itemInfo = itemInfo;
            this.isStorage = isStorage;

            ShowWindow(true);
        }

        private void updateBtnOK()
        {
            if (isStorage)
            {
                // Storage mode needs the item to pick the OK label, A527 for an item already in
                // storage and A526 otherwise.
                if (itemInfo == null)
                    Constants.LogError("아이템 정보가 없습니다");
                else if (itemInfo.item_pos.IsStorageGroup)
                    btnOK.LocalKey = E_LocalizeKey.A527;
                else
                    btnOK.LocalKey = E_LocalizeKey.A526;
            }
            else
                btnOK.LocalKey = E_LocalizeKey.A94;
        }

        /// <summary>
        /// A press that starts at the limit wraps instead of stepping: plus at max jumps to 1 and
        /// minus at 1 jumps to max, but only when max is above 1. Otherwise it steps once at once,
        /// then repeats while held.
        /// </summary>
        private IEnumerator IncreaseItemCount(bool isIncrease)
        {
            if (isIncrease)
            {
                if (mCount == maxCount)
                {
                    if (maxCount > 1)
                    {
                        mCount = 1;
                        yield break;
                    }
                }
            }
            else
            {
                if (mCount == 1)
                {
                    if (maxCount > 1)
                    {
                        mCount = maxCount;
                        yield break;
                    }
                }
            }

            int index = 0;
            waitTime = 0.25f;

            while (true)
            {
                if (isIncrease)
                {
                    // The stop checks read the field directly, so stepping ends exactly at max or
                    // at 1.
                    if (count == maxCount)
                        break;
                    mCount += 1;
                }
                else
                {
                    if (count == 1)
                        break;
                    mCount -= 1;
                }

                // Acceleration starts after the fourth step, so the first four steps come 0.25 s
                // apart.
                if(index == 3)
                    StartCoroutine("decreaseWaitTime");

                ++index;
                // waitTime is read anew on each loop, so cuts made by decreaseWaitTime take effect
                // on the next step.
                yield return new WaitForSeconds(waitTime);
            }
        }

        /// <summary>
        /// Every 0.3 s the delay drops by 0.05, from 0.25 to 0.20, 0.15, 0.10, 0.05, then lands at
        /// or near zero and is clamped to 0.02, where it stays.
        /// </summary>
        private IEnumerator decreaseWaitTime()
        {
            while (true)
            {
                waitTime -= 0.05f;
                if (waitTime <= 0.02f)
                {
                    waitTime = 0.02f;
                    break;
                }
                yield return new WaitForSeconds(0.3f);
            }
        }
    }
}

/*
 * Popup in which the player picks how many of one material item to use, from 0 up to the lesser of
 * the held count and an allowed maximum. SetData stores the item and limit and shows the window.
 * updateWindow fills the labels and resets the count, and hiding sets the count to -1. Holding
 * plus or minus runs a coroutine that steps the count repeatedly and speeds up the longer the
 * button is held. OK passes the list type, item and count to onFinishedSelect, and every button
 * closes the window.
 */
using UnityEngine;
using Script.UI.Base;
using System;
using Script.Data.Enum;
using Script.UI.Common;
using System.Collections;
using System.Text;
using Script.UI.Tutorial;

namespace Script.UI.GoldShop
{
    public class ItemCountWindow : WindowObject
    {
        // ----- 아이템 개수 선택 창 -----
        private UIButton btnClose = null; // 닫기 버튼
        private UIButtonHelper btnCancel = null; // 취소하기 버튼
        private UIButtonHelper btnOK = null; // 선택하기 버튼
        private GameObject goMinus = null;
        private GameObject goPlus = null;
        private UILabel labelDescription = null;
        private UILabel labelDescriptionSub = null;
        private UILabel labelHave = null;
        private UILabel labelCount = null;

        /// <summary>
        /// Invoked only by OK with the stored list type, item and current count; Close and Cancel
        /// just hide the window.
        /// </summary>
        public Action<E_MaterialListType, DCharItem, int> onFinishedSelect { get; set; }

        /// <summary>
        /// The label is rewritten only when the value actually changes, in the form "count /
        /// maxCount".
        /// </summary>
        private int mCount
        {
            get { return this.count; }
            set
            {
                if (this.count == value) return;

                this.count = value;

                this.sb.Length = 0;
                this.sb.Append(this.count).Append(" / ").Append(this.maxCount);
                this.labelCount.text = sb.ToString();
            }
        }
        private DCharItem itemInfo = null;
        private int maxItemSize = 0;
        private int maxCount = 0;
        private int count = 0;
        /// <summary>
        /// Delay in seconds between repeated steps while a button is held; IncreaseItemCount sets
        /// it and decreaseWaitTime lowers it.
        /// </summary>
        private float waitTime = 0;

        private E_MaterialListType listType;

        private StringBuilder sb = new StringBuilder();

        protected override void init()
        {
            this.btnClose = this.GetUIContainer.Get<UIButton>("btnClose");
            this.btnCancel = this.GetUIContainer.Get<UIButtonHelper>("btnCancel");
            this.btnOK = this.GetUIContainer.Get<UIButtonHelper>("btnOK");
            this.goMinus = this.GetUIContainer.Get<Transform>("btnMinus").gameObject;
            this.goPlus = this.GetUIContainer.Get<Transform>("btnPlus").gameObject;
            this.labelDescription = this.GetUIContainer.Get<UILabel>("labelDescription");
            this.labelDescriptionSub = this.GetUIContainer.Get<UILabel>("labelDescriptionSub");
            this.labelHave = this.GetUIContainer.Get<UILabel>("labelHave");
            this.labelCount = this.GetUIContainer.Get<UILabel>("labelCount");

            EventDelegate.Add(this.btnClose.onClick, onClickedBtnClose);
            EventDelegate.Add(this.btnCancel.onClick, onClickedBtnCancel);
            EventDelegate.Add(this.btnOK.onClick, onClickedBtnOK);
            UIEventListener.Get(this.goMinus).onPress = onPressedBtn;
            UIEventListener.Get(this.goPlus).onPress = onPressedBtn;
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                this.updateWindow();
            }
            else
            {
                this.reset();
            }
        }

        protected override void onLocalize()
        {
            this.btnCancel.LocalKey = E_LocalizeKey.A95;
            this.btnOK.LocalKey = E_LocalizeKey.A94;
        }

        private void onClickedBtnClose()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01, 0f);

            this.ShowWindow(false);
        }

        private void onClickedBtnCancel()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01, 0f);

            this.ShowWindow(false);
        }

        private void onClickedBtnOK()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01, 0f);

            if (this.onFinishedSelect != null)
            {
                this.onFinishedSelect(listType, this.itemInfo, this.mCount);
            }

            this.ShowWindow(false);
        }

        private void onPressedBtn(GameObject go, bool isPressed)
        {
            if (isPressed)
            {
                // Started by name so the release branch can stop it by the same name; the bool
                // argument chooses direction, with true for plus.
                this.StartCoroutine("IncreaseItemCount", go == this.goPlus);
            }
            else
            {
                // Both coroutines must stop on release, or the speed-up would keep lowering
                // waitTime for the next press.
                this.StopCoroutine("IncreaseItemCount");
                this.StopCoroutine("decreaseWaitTime");
            }
        }

        /// <summary>
        /// A null item is ignored and the window stays as it was. The fields are set before showing
        /// because updateWindow reads itemInfo and maxItemSize.
        /// </summary>
        public void SetData(E_MaterialListType listType, DCharItem itemInfo, int maxItemSize)
        {
            if (itemInfo == null) return;

            this.listType = listType;

            this.itemInfo = itemInfo;
            this.maxItemSize = maxItemSize;

            this.ShowWindow(true);
        }

        private void reset()
        {
            // Setting -1 means the mCount = 0 in updateWindow differs from the stored value, so
            // the count label is always rewritten on the next show.
            this.count = -1;
        }

        private void updateWindow()
        {
            if (this.itemInfo == null) return;

            string itemName = this.itemInfo.mItem.Name;
            int haveCount = this.itemInfo.size;

            this.labelDescription.text = LocalUtil.ToText(E_LocalizeKey.A477, itemName);
            this.labelDescriptionSub.text = LocalUtil.ToText(E_LocalizeKey.A478, this.maxItemSize);
            this.labelHave.text = LocalUtil.ToText(E_LocalizeKey.A479, itemName, haveCount);

            // The count limit is the smaller of the allowed size and the held size; for example,
            // allowed 10 and held 3 gives 3.
            this.maxCount = this.maxItemSize >= haveCount ? haveCount : this.maxItemSize;
            this.mCount = 0;
        }

        /// <summary>
        /// Both wrap-around jumps happen only on the first press step and end the coroutine, so
        /// holding does not keep cycling. For example, with maxCount 5, plus at 5 gives 1 and minus
        /// at 1 gives 5. Otherwise it loops one step per waitTime until reaching maxCount going up
        /// or 0 going down.
        /// </summary>
        private IEnumerator IncreaseItemCount(bool isIncrease)
        {
            if (isIncrease == true)
            {
                if (this.mCount == this.maxCount && this.maxCount > 1)
                {
                    this.mCount = 1;
                    yield break;
                }
            }
            else
            {
                if (this.mCount == 1 && this.maxCount > 1)
                {
                    this.mCount = this.maxCount;
                    yield break;
                }
            }

            int index = 0;
            this.waitTime = 0.25f;

            while (true)
            {
                if (isIncrease == true)
                {
                    if (this.count == this.maxCount)
                    {
                        break;
                    }
                    else
                    {
                        // Each step goes through mCount so the label updates. The tutorial
                        // advances only when the count passes through exactly 5 while going up.
                        ++this.mCount;

                        // Tutorial - 재료 선택
                        if (mCount == 5) this.nextTutorial();
                    }
                }
                else
                {
                    if (this.count == 0)
                    {
                        break;
                    }
                    else
                    {
                        --this.mCount;
                    }
                }

                // After the fourth step the speed-up coroutine starts, so a short press steps at a
                // steady 0.25 s.
                if (index == 3)
                {
                    this.StartCoroutine("decreaseWaitTime");
                }

                ++index;

                yield return new WaitForSeconds(this.waitTime);
            }
        }

        /// <summary>
        /// Cuts the delay by 0.05 s every 0.3 s, with a floor of 0.02 s. Starting from 0.25 it goes
        /// 0.20, 0.15, 0.10, 0.05, then about 0, which is clamped to 0.02 and ends the loop.
        /// </summary>
        private IEnumerator decreaseWaitTime()
        {
            while (true)
            {
                this.waitTime -= 0.05f;
                if (this.waitTime <= 0.02f)
                {
                    this.waitTime = 0.02f;
                    break;
                }

                yield return new WaitForSeconds(0.3f);
            }
        }

        private void nextTutorial()
        {
            // Does nothing when no tutorial UI manager exists.
            if (UIManagerSingleton<TutorialUIManager>.Instance == null) return;

            UIManagerSingleton<TutorialUIManager>.Instance.NextStepByButton();
        }
    }
}

/*
 * Shows the season set section for a costume item. It covers the season time left, how many
 * costumes of the current season the FriendData has equipped against the count the set needs, and
 * the set's option text. SetItem decides visibility and whether the item's season is current, and
 * showSeasonItemSetEffect fills the set labels. For the local player, the checkTime coroutine
 * refreshes the time left each second until it runs out, then shows the expired state. showExpired
 * is the shared fallback that clears both set labels.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.GameSystem.Manager;


namespace Script.UI.Common
{
	public class UISeasonSetItemOption : BaseLocalizeLabel
    {
        /// <summary>
        /// Cached in Awake, and SetItem relies on it being set.
        /// </summary>
        private GameObject                      myGameObject;
        [SerializeField] private UILabel        labelSeasonPeriod;
        [SerializeField] private UILabel        labelSetItem;
        [SerializeField] private UILabel        labelSeasonSetOption;

        /// <summary>
        /// Set option label colors: the first while the required item count is not met, the second
        /// once it is.
        /// </summary>
        private readonly Color                  COLOR_NORMAL = new Color32(153, 153, 153, 255);
        private readonly Color                  COLOR_SET_EFFECT = new Color32(36, 253, 20, 255);

        protected override void Awake()
        {
            base.Awake();
            myGameObject = gameObject;
        }

        protected override void onLocalize()
        {            
        }


        public void SetItem(DCharItem itemInfo, FriendData fd)
        {
            // Stopping first keeps at most one countdown running, even when the new item returns
            // early below.
            StopCoroutine("checkTime");

            if (itemInfo == null)
                return;
            
            if (fd == null)
                return;

            // Only costume group items carry a season number, read from base_value1; 0 hides the
            // section.
            short seasonNo = itemInfo.item_pos.IsCostumeGroup ? itemInfo.base_value1 : (short)0;
            if (seasonNo == 0)
            {
                CustomUtils.SetActive(myGameObject, false);
                CustomUtils.SetActive(labelSeasonPeriod.gameObject, false);
            }
            else
            {
                CustomUtils.SetActive(myGameObject, true);
                CustomUtils.SetActive(labelSeasonPeriod.gameObject, true);

                // An item from a season other than the owner's current one is shown as expired,
                // with no countdown.
                if (seasonNo != fd.SeasonNo)
                {
                    showExpired();
                    return;
                }

                showSeasonItemSetEffect(fd);

                // Only the local player's view gets a live countdown; otherwise the period label
                // is not updated here.
                if(fd.mPlayerType == PlayerType.Player)
                {
                    StartCoroutine("checkTime", fd);
                }
            }
        }

        

        /// <summary>
        /// Each second, shows whole days when more than a day is left, whole hours when more than
        /// an hour is left, and otherwise minutes and seconds. Day and hour texts are rewritten
        /// only when the whole number changes, so 2.6 days shows 2 until it drops below 2. The
        /// network delay is read once at the start. When TimeStampLeftUtc returns false the loop
        /// ends and the expired text is shown.
        /// </summary>
        IEnumerator checkTime(FriendData fd)
        {
            if (fd == null)
                yield break;

            long expiredDT = fd.SeasonExpireDT;

            long delayTime = NetworkManager.Instance == null ? 0L : NetworkManager.Instance.DelayTime;
            WaitForSeconds ws = new WaitForSeconds(1f);

            int showDay = 0, showHour = 0;
            TimeSpan sp;

            while (Constants.TimeStampLeftUtc(expiredDT, delayTime, out sp) == true)
            {
                if (sp.TotalDays > 1f)
                {
                    int tempDay = (int)sp.TotalDays;
                    if (showDay != tempDay)
                    {
                        showDay = tempDay;
                        labelSeasonPeriod.text = LocalUtil.ToText(E_LocalizeKey.A701, showDay);
                    }
                }
                else if (sp.TotalHours > 1f)
                {
                    int tempHour = (int)sp.TotalHours;
                    if (showHour != tempHour)
                    {
                        showHour = tempHour;
                        labelSeasonPeriod.text = LocalUtil.ToText(E_LocalizeKey.A702, showHour);
                    }
                }
                else
                {
                    labelSeasonPeriod.text = LocalUtil.ToText(E_LocalizeKey.A703, sp.Minutes, sp.Seconds);
                }
                yield return ws;
            }
            showExpired();
        }

        /// <summary>
        /// Uses only the first dictionary entry, whose key is the required item count and whose
        /// value is the option. It counts equipped costume group items whose base_value1 matches
        /// the owner's season. With 2 equipped against a key of 3, the set text gets 2 and 3 and
        /// the normal color; 3 or more uses the effect color. Missing data or an empty dictionary
        /// shows the expired state instead.
        /// </summary>
        private void showSeasonItemSetEffect(FriendData fd)
        {
            ItemSetOptionData itemSetOptionData = (ItemDataManager.Instance == null) ? null : ItemDataManager.Instance.GetSeasonItemSetOptionDic(fd.SeasonSetID);
            int count = (itemSetOptionData == null) ? 0 : itemSetOptionData.ItemSetSkillOptionDic.Count;
            if (count == 0)
            {
                showExpired();
                return;
            }
            else if (count > 1)
            {
                Constants.LogError("시즌제 효과가 1개 이상입니다");
            }

            int equipSetSeasonItemCount = 0;
            foreach (var pair in fd.EquipItemDic)
            {
                if (pair.Key.IsCostumeGroup == false)
                    continue;

                if (fd.SeasonNo != pair.Value.base_value1)
                    continue;

                equipSetSeasonItemCount++;
            }

            int itemSetCount = 0;
            SkillOption skillOption = null;
            foreach (var pair in itemSetOptionData.ItemSetSkillOptionDic)
            {
                itemSetCount = pair.Key;
                skillOption = pair.Value;
                break;
            }

            labelSeasonSetOption.text = (skillOption != null) ? skillOption.GetTextOption(false) : string.Empty;
            labelSeasonSetOption.color = (itemSetCount <= equipSetSeasonItemCount) ? COLOR_SET_EFFECT : COLOR_NORMAL;
            labelSetItem.text = LocalUtil.ToText(E_LocalizeKey.A700, equipSetSeasonItemCount, itemSetCount);
        }

        /// <summary>
        /// Used both for a season that is over or does not match and for missing set data.
        /// </summary>
        private void showExpired()
        {
            labelSeasonPeriod.text = LocalUtil.ToText(E_LocalizeKey.A704);
            labelSetItem.text = string.Empty;
            labelSeasonSetOption.text = string.Empty;
        }

        public override void Find()
        {
            base.Find();
            FindComponentUtil.FindField<UILabel>(this);
        }
    }
}

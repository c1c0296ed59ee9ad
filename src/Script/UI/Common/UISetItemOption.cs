/*
 * SetItem hides the panel when the item has no set data; otherwise it fills one part label per
 * position in SET_PARTS and counts how many of those positions in the equipment dictionary hold an
 * item matching the set's grade group and level. That count then colours the bonus labels, each
 * showing the piece count it needs and its option text. The set name label is filled only on
 * localization.
 */
using System.Collections.Generic;
using Script.Data.Item;
using UnityEngine;
using Enum = Script.Data.Enum;

namespace Script.UI.Common
{
    /// <summary>
    /// The set part of an item's detail panel: the set's pieces and its bonuses, with the pieces the
    /// given equipment already meets and the bonuses they reach coloured. Items without a set hide
    /// the panel.
    /// </summary>
    public class UISetItemOption : BaseLocalizeLabel
    {
        [SerializeField]
        private UILabel labelSetName;
        [SerializeField]
        private List<UILabel> setPartList = new List<UILabel>();
        [SerializeField]
        private List<UILabel> setOptionList = new List<UILabel>();

        /// <summary>
        /// Grey marks pieces and bonuses not reached, yellow those met.
        /// </summary>
        private readonly Color COLOR_NORMAL = new Color32(153, 153, 153, 255);
        private readonly Color COLOR_SET_EFFECT = new Color32(254, 225, 32, 255);

        /// <summary>
        /// Part label i shows SET_PARTS[i], so the first seven labels follow this order.
        /// </summary>
        private static readonly Enum.ItemPos[] SET_PARTS =
        {
            Enum.ItemPos.WEAPON, Enum.ItemPos.SHIELD, Enum.ItemPos.ARMOR, Enum.ItemPos.EARRINGS,
            Enum.ItemPos.RING, Enum.ItemPos.BRACELET, Enum.ItemPos.NECKLACE,
        };

        public void SetItem(DCharItem itemInfo, Dictionary<Enum.ItemPos, DCharItem> equipItemDic)
        {
            ItemSetOptionData setData = itemInfo == null ? null : itemInfo.mItemSetOptionData;
            gameObject.SetActive(setData != null);
            if (setData == null)
                return;

            int partCount = 0;
            for (int i = 0; i < setPartList.Count; i++)
            {
                // Labels past the seven positions get null and are blanked.
                Enum.ItemPos itemPos = i < SET_PARTS.Length ? SET_PARTS[i] : null;
                if (itemPos == null)
                {
                    setPartList[i].text = string.Empty;
                    continue;
                }

                // A piece counts on grade group and level alone, not on a particular item.
                bool isEquipped = isSetPart(equipItemDic, itemPos, setData.item_grade_group, setData.item_level);
                if (isEquipped)
                    ++partCount;

                setPartList[i].color = isEquipped ? COLOR_SET_EFFECT : COLOR_NORMAL;
                setPartList[i].text = LocalUtil.ToText(Enum.E_LocalizeKey.A651, Enum.ItemGradeUtil.GeInitialText(setData.item_grade_group), setData.item_level, itemPos.TextValue);
            }

            // Each bonus is keyed by the number of pieces it needs.
            var options = setData.ItemSetSkillOptionDic.GetEnumerator();
            // Bonuses fill labels in the order the enumerator yields them; spare labels are
            // blanked and bonuses beyond the labels go unshown. With three pieces met, a bonus
            // keyed 2 is yellow and one keyed 4 grey.
            for (int i = 0; i < setOptionList.Count; i++)
            {
                if (options.MoveNext())
                {
                    int needCount = options.Current.Key;
                    setOptionList[i].color = partCount >= needCount ? COLOR_SET_EFFECT : COLOR_NORMAL;
                    setOptionList[i].text = LocalUtil.ToText(Enum.E_LocalizeKey.A650, needCount) + " : " + options.Current.Value.GetTextOption(false);
                }
                else
                {
                    setOptionList[i].text = string.Empty;
                }
            }
        }

        private static bool isSetPart(Dictionary<Enum.ItemPos, DCharItem> equipItemDic, Enum.ItemPos itemPos, Enum.E_ItemGradeGroup gradeGroup, short level)
        {
            DCharItem equip;
            // A missing dictionary, a missing position or a null entry all count as not met.
            if (equipItemDic == null || equipItemDic.TryGetValue(itemPos, out equip) == false || equip == null)
                return false;

            // Grades are compared by group, so any grade within the set's group matches.
            return Enum.ItemGradeUtil.GetGradeGroup(equip.mItem.item_grade) == gradeGroup && equip.mItem.level == level;
        }

        protected override void onLocalize()
        {
            if (labelSetName != null)
                labelSetName.text = LocalUtil.ToText(Enum.E_LocalizeKey.A197);
        }
    }
}

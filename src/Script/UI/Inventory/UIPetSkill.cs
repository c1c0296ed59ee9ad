/*
 * Shows up to three pet skill option texts on labels gathered from this object's children.
 * SetPetSkill hides the object for a null pet. It fills each of the first three labels with the
 * matching option's text, or blanks the label when that option does not exist. Find rebuilds the
 * label list from every direct child and adds a label where one is missing.
 */
using System.Collections.Generic;
using UnityEngine;
using Script.Data.DNData;
using Script.Data.Enum;

namespace Script.UI.Inventory
{
    public class UIPetSkill : FindComponent
    {
        [SerializeField]
        List<UILabel> petSkillList = new List<UILabel>();

        public void SetPetSkill(DCharItem petItemInfo)
        {
            gameObject.SetActive(petItemInfo != null);

            int optionCount = petItemInfo != null ? petItemInfo.SkillOptionList.Count : 0;
            // Needs at least three labels in petSkillList, and options past the third are not
            // shown; with two options, the third label is cleared.
            petSkillList[0].text = (0 < optionCount) ? petItemInfo.SkillOptionList[0].GetTextOption(false) : string.Empty;
            petSkillList[1].text = (1 < optionCount) ? petItemInfo.SkillOptionList[1].GetTextOption(false) : string.Empty;
            petSkillList[2].text = (2 < optionCount) ? petItemInfo.SkillOptionList[2].GetTextOption(false) : string.Empty;
        }

        /// <summary>
        /// Falls back to pet skill icon 1, formatted as PetSkill_001, when the grant data or its
        /// option type is missing.
        /// </summary>
        private string getPath(DNItemOptionGrantData grantData)
        {
            if (grantData == null)
                return string.Format("Public/Texture/PetSkillIcon/PetSkill_{0:000}", 1);

            ItemOptionType itemOptionType = grantData.GetItemOptionType;
            if (itemOptionType == null)
                return string.Format("Public/Texture/PetSkillIcon/PetSkill_{0:000}", 1);

            return itemOptionType.IconPath;
        }

        /// <summary>
        /// Returns null, not an empty string, when no option type can be resolved.
        /// </summary>
        private string getText(DNItemOptionGrantData grantData, int value)
        {
            if (grantData == null)
                return null;

            ItemOptionType itemOptionType = grantData.GetItemOptionType;
            if (itemOptionType == null)
                return null;

            return itemOptionType.GetItemOptionTypeText(value);
        }

        public override void Find()
        {
            petSkillList.Clear();
            foreach (Transform child in transform)
            {
                UILabel component = child.GetComponent<UILabel>();
                if (component == null)
                    component = child.gameObject.AddComponent<UILabel>();
                petSkillList.Add(component);
            }
        }
    }
}

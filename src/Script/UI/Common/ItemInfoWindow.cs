/*
 * Fills an item detail popup from one DCharItem and an optional FriendData. SetItem is the entry
 * point. It stores the item and writes the name, grade sprites and sell price. It then compares
 * the main option with the item equipped in the same slot and splits the skill options into fixed
 * and random lists. Last, it passes the item on to the set, season-set, equipment and pet
 * sub-panels. ItemInfoWindow_Equip shows itself only for non-pet items and ItemInfoWindow_Pet only
 * for pets, so exactly one of them is visible after a non-null SetItem. Find fills the serialized
 * references by field type and child path.
 */
using UnityEngine;
using System.Collections.Generic;
using Script.Data.Enum;
using Script.Data.Item;
using Script.GameSystem.Manager;
using Script.Data.Manager;

namespace Script.UI.Common
{
	public class ItemInfoWindow : FindComponent
	{ 
		[SerializeField] private UIItem				uiItem;
		[SerializeField] private UISprite			iconGrade;
		[SerializeField] private UISprite			iconGrade2;
		[SerializeField] private UILabel			itemName;
        [SerializeField] private UILabel            itemType;
		[SerializeField] private UIIconLabel		price;
        [SerializeField] private UIIconLabel        labelUnsealInfo;
        [SerializeField] private UIFixedOptionList  fixedOption;
        [SerializeField] private UIIconLabelList    randomOption;
        [SerializeField] private UISetItemOption    setItemOption;
        [SerializeField] private UISeasonSetItemOption seasonSetItemOption;
        [SerializeField] private ItemInfoWindow_Equip   equipWindow;
        [SerializeField] private ItemInfoWindow_Pet     petWindow;
        [SerializeField] private UILabel                mainOptionVariation;
        /// <summary>
        /// Item last passed to SetItem. Init clears it, and SubMessage and compareWithEquipItem
        /// dereference it, so they need SetItem to have run first.
        /// </summary>
        private DCharItem ItemInfo;

        /// <summary>
        /// Color tags put in front of the difference text: the first for a positive gap, the second
        /// for a negative one.
        /// </summary>
        private const string EFFECT_COLOR = "[24FE14]";
        private const string UNEFFECT_COLOR = "[d82121]";
        /// <summary>
        /// Main option value of the shown item minus that of the item equipped in the same slot. It
        /// is minus 0 when nothing is equipped or there is no InventoryManager. Recomputed on every
        /// SetItem that gets a non-null item.
        /// </summary>
        private int gapOfBaseValue = 0;

        /// <summary>
        /// Empty when the gap is 0. Otherwise one of two localized format strings is chosen by sign
        /// and filled with the slot's main option name and the absolute gap, so a gap of -12 uses
        /// the second key with 12.
        /// </summary>
        public string SubMessage
        {
	        get
	        {
                if (gapOfBaseValue == 0)
                    return string.Empty;

		return string.Format (gapOfBaseValue > 0 ? LocalUtil.ToText (E_LocalizeKey.A227) : LocalUtil.ToText (E_LocalizeKey.A229), ItemInfo.mItem.item_type.mItemPos.MainOptionTypeText, Mathf.Abs(gapOfBaseValue));
	        }
        }

		public void Init ()
		{	
			ItemInfo = null;
		}

        /// <summary>
        /// A null itemInfo returns before anything changes, so the previous item stays on screen.
        /// When fd is null, the set panel gets a null equip dictionary and the season panel returns
        /// early.
        /// </summary>
        public void SetItem(DCharItem itemInfo, FriendData fd)
        {
            if (itemInfo == null)
                return;

			ItemInfo = itemInfo;
            // The unseal hint is set only for sealed items; passing null clears it for the rest.
            labelUnsealInfo.LabelText = itemInfo.IsSeal ? LocalUtil.ToText(E_LocalizeKey.A1086) : null;
            
			// Sealed items hide their real name, type and both grade icons behind one fixed
			// localized name.
			if (itemInfo.IsSeal)
			{	
				itemName.text = LocalUtil.ToText (E_LocalizeKey.A1090);
				itemType.text = string.Empty;
				iconGrade.spriteName = string.Empty;
                iconGrade2.spriteName = string.Empty;
			}
			else
			{
				itemName.text	= ItemInfo.mItem.NameWithColor;
				itemType.text	= ItemInfo.mItem.item_type.ItemTypeText;
				iconGrade.spriteName = ItemInfo.mItem.IconGradeTextName;
                iconGrade2.spriteName = ItemGradeUtil.GetGrade2SpriteName(itemInfo.mItem.item_grade);

                UICustomUtils.MakePixelPerfect(iconGrade, true);
                UICustomUtils.MakePixelPerfect(iconGrade2, true);
			}

			int sellGold = itemInfo.SellGold;

			// A sell price of 0 shows a color-tagged localized message in place of the number and
			// hides the gold icon.
			if (itemInfo.SellGold == 0)
			{
				price.LabelText = "[df634b]" + LocalUtil.ToText (E_LocalizeKey.A684);
                price.IconSetActive(false);
			}
			else
			{
				price.LabelText = sellGold.ToString();
                price.IconSetActive(true);
			}

            // Must run after ItemInfo is assigned, since it reads it; it also refreshes the gap
            // that SubMessage formats.
            compareWithEquipItem();

            // True only for pets, and set before SetData is called.
            uiItem.UnUsedOptionValue = itemInfo.mItem.item_type.IsPet;
            uiItem.SetData(itemInfo);

            // Option text is formatted with the seal-type flag of the item template, not with
            // IsSeal of this instance.
            bool isSealBackgroundActive = itemInfo.mItem.IsSealType;
            // The first startIndex options go to the fixed list and the rest to the random list:
            // none for normal items, one for costumes and two for pets. For example, a pet with
            // five options puts options 0 and 1 in the fixed list and 2 to 4 in the random list.
            int startIndex = 0;
            if (itemInfo.mItem.item_type.IsCostume)
                startIndex = 1;
            else if (itemInfo.mItem.item_type.IsPet)
                startIndex = 2;

            List<string> optionList = new List<string>();
            List<string> fixedOptionList = new List<string>();
            for (int i = 0; i < itemInfo.SkillOptionList.Count; ++i)
            {
                if (i < startIndex)
                    fixedOptionList.Add(itemInfo.SkillOptionList[i].GetTextOption(isSealBackgroundActive));
                else
                    optionList.Add(itemInfo.SkillOptionList[i].GetTextOption(isSealBackgroundActive));
            }

            fixedOption.SetTextList(fixedOptionList);
            // Random option labels left without text are scaled to this vector instead of the
            // list's zero default.
            randomOption.SetTextList(optionList, new Vector3(1f, -0.33f, 1f));
            setItemOption.SetItem(itemInfo, (fd == null) ? null : fd.EquipItemDic);
            seasonSetItemOption.SetItem(itemInfo, fd);
            equipWindow.SetItem(itemInfo);
            petWindow.SetItem(itemInfo);
        }

        /// <summary>
        /// Stores the gap even when the label is missing or the item is sealed, so SubMessage still
        /// has it. The label is empty for a sealed item or a zero gap. Otherwise it gets a color
        /// tag, a plus sign for positive values and the number. For example, 30 against an equipped
        /// 25 gives the first tag and +5, and 20 against 25 gives the second tag and -5.
        /// </summary>
        private void compareWithEquipItem()
        {
            int equipItemBaseValue = getEquipItemBaseValue(ItemInfo.mItem.item_type.mItemPos);
            gapOfBaseValue = ItemInfo.GetMainOptionValue() - equipItemBaseValue;            

            if (mainOptionVariation == null)
                return;
            if (ItemInfo.IsSeal)
            {
                mainOptionVariation.text = string.Empty;
                return;
            }
            if (gapOfBaseValue == 0)
            {
                mainOptionVariation.text = string.Empty;
                return;
            }

            gapOfBaseValue = ItemInfo.GetMainOptionValue() - equipItemBaseValue;
            string color = gapOfBaseValue > 0 ? EFFECT_COLOR : UNEFFECT_COLOR;
            this.mainOptionVariation.text = color + ((gapOfBaseValue > 0) ? "+" : string.Empty) + gapOfBaseValue.ToString();
        }

        /// <summary>
        /// Returns 0 when there is no InventoryManager or nothing is equipped at itemPos, so the
        /// gap is then the item's full main option value.
        /// </summary>
        private int getEquipItemBaseValue(ItemPos itemPos)
        {
            if (InventoryManager.Instance == null)
                return 0;

            DCharItem equipItem = InventoryManager.Instance.GetEquipItem(itemPos);
            if (equipItem == null)
                return 0;

            return equipItem.GetMainOptionValue();
        }

        /// <summary>
        /// Sprite, label and icon-label fields are filled through FindComponentUtil by type; the
        /// sub-panels are found by child path under this object.
        /// </summary>
        public override void Find ()
		{
            FindComponentUtil.FindField<UISprite>(this);
            FindComponentUtil.FindField<UILabel>(this);
			FindComponentUtil.FindField<UIIconLabel>(this);
            uiItem = FindByName<UIItem>("Item");
            fixedOption = FindByName<UIFixedOptionList>("DetailInfoPanel/FixedOption");
            randomOption = FindByName<UIIconLabelList>("DetailInfoPanel/RandomOption");
            setItemOption = FindByName<UISetItemOption>("DetailInfoPanel/SetItemOption");
            seasonSetItemOption = FindByName<UISeasonSetItemOption>("DetailInfoPanel/SeasonSetItemOption");
            equipWindow = FindByName<ItemInfoWindow_Equip>("EquipData");
            petWindow = FindByName<ItemInfoWindow_Pet>("PetData");
		}
	}


    /// <summary>
    /// Equipment detail block showing the main option range, the option type, and the job and level
    /// requirement; it hides itself for pet items.
    /// </summary>
    public class ItemInfoWindow_Equip : FindComponent
    {
        [SerializeField]
        private GameObject myGameObject;
        [SerializeField] 
        private UILabel mainOption, mainOptionType, equipInfo;
        
        public void SetItem (DCharItem itemInfo)
        {
            if (itemInfo == null)
                return;

            bool isActive = itemInfo.mItem.item_type != ItemType.PET;

            setActive(isActive);

            if (isActive == false)
                return;
            // Sealed items show a localized placeholder instead of the value range, but the option
            // type label below is still filled.
            if (itemInfo.IsSeal)
            {
                mainOption.text = LocalUtil.ToText(E_LocalizeKey.A1085);
            }
            else
            {
                mainOption.text = itemInfo.GetMainOptionValueRange();
            }

            mainOptionType.text = itemInfo.GetTextMainOptionType();

            // Sealed items get no requirement text, and costume group items show only the job with
            // no level.
            if (itemInfo.IsSeal)
            {
                equipInfo.text = string.Empty;
            }
            else if (itemInfo.item_pos.IsCostumeGroup)
            {
                equipInfo.text = itemInfo.mItem.EquipJobName;
            }
            else
            {
                System.Text.StringBuilder content = new System.Text.StringBuilder();
                // The required level is the template level lowered by the value of the first
                // EQUIP_LEVEL_DEC option, if there is one. With template level 50, a reduction of
                // 5 and player level 40, the requirement is 45, so the text gets the color tag and
                // no outline. At player level 45 or more it is plain with the Outline8 effect.
                int level = SaveDataManager.Instance.m_PlayerLevel;
                SkillOption decEquipLv = itemInfo.SkillOptionList.Find((SkillOption a) => a.OptionType == ItemOptionType.EQUIP_LEVEL_DEC);
                int requitLv = itemInfo.mItem.level - (decEquipLv != null ? decEquipLv.Value : 0);

                content.Append(level < requitLv ? "[ff2424]" : string.Empty);
                content.Append(LocalUtil.ToText(E_LocalizeKey.A596, itemInfo.mItem.EquipJobName, requitLv));
                equipInfo.text = content.ToString();
                equipInfo.effectStyle = level < requitLv ? UILabel.Effect.None : UILabel.Effect.Outline8;
            }
        }

        private void setActive(bool isEnable)
        {
            CustomUtils.SetActive(myGameObject, isEnable);
        }

        public override void Find()
        {
            myGameObject = gameObject;
            FindComponentUtil.FindField<UILabel>(this);
        }
    }

    /// <summary>
    /// Pet detail block, the counterpart of ItemInfoWindow_Equip: shown only for pet items, with
    /// the level taken from base_value1 and the slider showing experience against the amount needed
    /// for that level.
    /// </summary>
    public class ItemInfoWindow_Pet : BaseLocalizeLabel
    {
        [SerializeField]
        private GameObject myGameObject;
        [SerializeField]
        private UILabel petType;
        [SerializeField]
        private UILabel petLevel;
        [SerializeField]
        private UISliderHelper sliderHelper;

        public void SetItem (DCharItem itemInfo)
        {
            if (itemInfo == null)
                return;

            bool isActive = itemInfo.mItem.item_type == ItemType.PET;

            setActive(isActive);

            if (isActive == false)
                return;
            
            int level = itemInfo.base_value1;
            int exp = itemInfo.item_exppoint;
            // needExp is -1 when StatusDataManager has no instance, and the slider helper receives
            // that value unchanged.
            int needExp = (StatusDataManager.Instance == null) ? -1 : StatusDataManager.Instance.GetPetNeedExp(level);

            sliderHelper.SetData (exp, needExp);
            petType.text = itemInfo.mItem.item_type.mItemPos.MainOptionTypeText;
            // The type text is filled, but its label is then hidden.
            petType.gameObject.SetActive(false);

			petLevel.text   = "LV " + level;
        }

        private void setActive(bool isEnable)
        {
            CustomUtils.SetActive(myGameObject, isEnable);
        }

        protected override void onLocalize()
        {
        }

        public override void Find()
        {
            myGameObject = gameObject;
            FindComponentUtil.FindField<UILabel>(this);

            Transform tf = transform;

            // Only searched when the field is not already assigned. It takes the UISliderHelper on
            // the ExpSlider child, adding one if absent, and lets it find its own parts. With no
            // child of that name the field stays null.
            if (sliderHelper == null)
            {
                Transform child = tf.FindChild("ExpSlider");
                if (child)
                {
                    sliderHelper = child.GetComponent<UISliderHelper>();
                    if (sliderHelper == null)
                        sliderHelper = child.gameObject.AddComponent<UISliderHelper>();
                    sliderHelper.Find();
                }
            }
        }
    }
}

/*
 * Fills the set-item tooltip panel from an owned item or a reward entry. Each public SetData
 * writes the main-option and equip-type labels, then lists the seven set parts and the set
 * bonuses, then writes the header, and finally passes the object to UIItem. A part is highlighted
 * when the item equipped in that slot, read from InventoryManager, has the set's grade group and
 * level. A bonus is highlighted once the number of such parts reaches its key. Each label's
 * original colour is cached the first time it is needed, so a highlight can be undone on a later
 * call.
 */
using System.Collections.Generic;
using Script.GameSystem.Manager;
using Script.Data.Item;
using Script.Data.Manager;
using Script.UI.Common;
using UnityEngine;
using Enum = Script.Data.Enum;

namespace Script.UI.ToolTip 
{
    public class SimpleSetItemInfo : BaseLocalizeLabel 
	{
		[SerializeField]
		private UILabel LabelJob;
		[SerializeField]
		private UILabel LabelLevel;
		[SerializeField]
		private UILabel LabelItemName;
		[SerializeField]
		private UILabel LabelMainOptionValue;
		[SerializeField]
		private UILabel LabelMainOptionType;
		[SerializeField]
		private UILabel LabelEquipType;
		[SerializeField]
		private UILabel LabelSetName;
		[SerializeField]
		private UISprite spGrade1;
		[SerializeField]
		private UISprite spGrade2;
		[SerializeField]
		private UIItem UIItem;
		[SerializeField]
		private List<UILabel> SetPartList = new List<UILabel>();
		[SerializeField]
		private List<UILabel> SetOptionList = new List<UILabel>();
		private readonly Color COLOR_SET_EFFECT = new Color32(254, 225, 32, 255);
		/// <summary>
		/// Colour cache filled lazily by getDefaultColor. Each label is read here before this class
		/// first recolours it, so the cached value is the colour the label had before any
		/// highlight.
		/// </summary>
		private readonly Dictionary<UILabel, Color> defaultColors = new Dictionary<UILabel, Color>();

		#region ▶ BaseMethod ◀
		public void SetActive(bool active) 
		{
			this.gameObject.SetActive(active);
		}
		#endregion

		#region ▶ CustomMethod ◀
		public void SetData(DCharItemBase charItem)
		{
			if(charItem == null)
			{
				Constants.LogWarning("charItem is null");
				return;
			}

			var item = charItem.mItem;
			var upgradeValue = ItemDataManager.Instance.GetUpgradeValue(charItem, charItem.upgrade);
			
			LabelMainOptionValue.text 	= charItem.GetMainOptionValueRange();
			LabelMainOptionType.text	= item.item_type.mItemPos.MainOptionTypeText;
			LabelEquipType.text 		= item.GradeColorText + item.item_type.ItemTypeText;

			SetData(charItem.mItemSetOptionData);
			SetData(item);

			UIItem.SetData(charItem);
		}

		public void SetData(DGiftObject giftObject)
		{
			if(giftObject == null)
			{
				Constants.LogWarning("giftObject is null");
				return;
			}

			var item = ItemDataManager.Instance.GetItem(giftObject.gift);

			// Weapons and necklaces show a min~max range such as "10~15"; other items show only
			// the minimum.
			LabelMainOptionValue.text 	= 
				(item.item_type.IsWeapon || item.item_type == Enum.ItemType.NECKLACE) 
				? item.minValue + "~" + item.maxValue 
				: item.minValue.ToString();
			LabelMainOptionType.text	= item.item_type.mItemPos.MainOptionTypeText;
			LabelEquipType.text 		= item.GradeColorText + item.item_type.ItemTypeText;

			// A reward's set data comes from ItemDataManager, while an owned item carries its own
			// set data.
			SetData(ItemDataManager.Instance.GetItemSetOptionData(giftObject));
			SetData(item);

			UIItem.SetData(giftObject);
		}

		private void SetData(ItemSetOptionData itemSetOptionData)
		{
			// A null set logs an error and leaves the part and bonus rows as they were; the caller
			// still writes the header and the icon afterwards.
			if(itemSetOptionData == null)
			{
				Constants.LogError("세트옵션이 존재하지 않는 아이템");
				return;
			}

			var applySetPartCount	= 0;
			var grade 				= itemSetOptionData.item_grade_group;
			var level 				= itemSetOptionData.item_level;
			
			// 해당 세트의 아이템번호
			for(var i = 0; i < SetPartList.Count; ++i)
			{
				// Rows map to slots by index, 0 being weapon and 6 necklace; any extra row gets
				// null text and is skipped.
				var itemPos = getItemPos(i);

				if(itemPos == null)
				{
					SetPartList[i].text = null;
					continue;
				}

				// A part counts only when the equipped item in that slot matches both the grade
				// group and the level; a non-matching part goes back to the label's original colour.
				SetPartList[i].color = getDefaultColor(SetPartList[i]);
				if(isSetEffect(itemPos, grade, level))
				{
					++applySetPartCount;
					SetPartList[i].color = COLOR_SET_EFFECT;
				}

				// A651 is formatted with the grade group's initial, the set level and the slot's
				// text.
				SetPartList[i].text = LocalUtil.ToText(Enum.E_LocalizeKey.A651, Enum.ItemGradeUtil.GeInitialText(grade), level, itemPos.TextValue);
			}
			
			// 해당 세트의 스킬
			var itemSetSkillEnumerator = itemSetOptionData.ItemSetSkillOptionDic.GetEnumerator();

			for(var i = 0; i < SetOptionList.Count; ++i)
			{
				if(itemSetSkillEnumerator.MoveNext())
				{
					var key = itemSetSkillEnumerator.Current.Key;

					// As with the parts, an unmet bonus goes back to the label's original colour.
					var defaultColor = getDefaultColor(SetOptionList[i]);
					SetOptionList[i].color = (applySetPartCount >= key) ? COLOR_SET_EFFECT : defaultColor;

					SetOptionList[i].text = 
						LocalUtil.ToText(Enum.E_LocalizeKey.A650, key) + " : " + 
						itemSetSkillEnumerator.Current.Value.GetTextOption(false);
				}
				else
				{
					SetOptionList[i].text = string.Empty;
				}
			}
		}

		private void SetData(Script.Data.Item.Item item)
		{
			LabelJob.text 			= item.EquipJobName;
			LabelLevel.text 		= "/ " + "Lv" + item.level;
			LabelItemName.text 		= item.NameWithColor;
			spGrade1.spriteName 	= item.IconGradeTextName;
			spGrade2.spriteName 	= Enum.ItemGradeUtil.GetGrade2SpriteName(item.item_grade);
			UICustomUtils.MakePixelPerfect(spGrade2, true);
		}

		/// <summary>
		/// Fixed mapping from row index to equipment slot for the seven set parts; any other index
		/// returns null.
		/// </summary>
		private Enum.ItemPos getItemPos(int index)
		{
			switch(index)
			{
				case 0: return Enum.ItemPos.WEAPON;
				case 1: return Enum.ItemPos.SHIELD;
				case 2: return Enum.ItemPos.ARMOR;
				case 3: return Enum.ItemPos.EARRINGS;
				case 4: return Enum.ItemPos.RING;
				case 5: return Enum.ItemPos.BRACELET;
				case 6: return Enum.ItemPos.NECKLACE;
				default: return null;
			}
		}

		/// <summary>
		/// Returns the cached colour, storing the label's current colour the first time that label
		/// is requested.
		/// </summary>
		private Color getDefaultColor(UILabel label)
		{
			Color color;
			if(!defaultColors.TryGetValue(label, out color))
			{
				color = label.color;
				defaultColors[label] = color;
			}
			return color;
		}

		/// <summary>
		/// True only when an item is equipped in that slot and its grade group and level both equal
		/// the set's; a null dictionary or an empty slot counts as no match.
		/// </summary>
		private bool isSetEffect(Enum.ItemPos itemPos, Enum.E_ItemGradeGroup item_grade_group, short item_level)
		{
			var equipItemDic = InventoryManager.Instance.EquipItemDic;

			if(equipItemDic == null)
				return false;

			if(equipItemDic.ContainsKey(itemPos) == false)
				return false;

			if(Enum.ItemGradeUtil.GetGradeGroup(equipItemDic[itemPos].mItem.item_grade) != item_grade_group)
				return false;

			if(equipItemDic[itemPos].mItem.level != item_level)
				return false;
			
			return true;
		}

		/// <summary>
		/// Sets the set title label from the A197 localized text.
		/// </summary>
		protected override void onLocalize()
		{
			LabelSetName.text = LocalUtil.ToText(Enum.E_LocalizeKey.A197);
		}
		#endregion
	}
}

/*
 * Fills a compact equipment or pet tooltip panel from an owned item (DCharItemBase) or a reward
 * entry (DGiftObject). Both public SetData overloads first call the private SetData(item, isPet),
 * which writes the shared header labels and grade sprites. They then write the main-option value
 * and the option rows, and finally hand the source object to UIItem for the icon. Pets blank the
 * job, level and equip-type labels and show a level instead of a stat range. For reward entries
 * the option rows are placeholders, and their number depends on the item's grade group.
 */
using System.Collections.Generic;
using Script.Data.Manager;
using Script.UI.Common;
using UnityEngine;
using Enum = Script.Data.Enum;

namespace Script.UI.ToolTip 
{
	public class SimpleEquipItemInfo : MonoBehaviour 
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
		private UISprite spGrade1;
		[SerializeField]
		private UISprite spGrade2;
		[SerializeField]
		private UIItem UIItem;
		/// <summary>
		/// Option rows: each call that gets past its checks writes every row, either with text or
		/// string.Empty, so no row keeps text from an earlier item.
		/// </summary>
		[SerializeField]
		private List<UILabel> RandomOptionList = new List<UILabel>();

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
			// A pet takes the header path that blanks the job, level and equip-type labels.
			SetData(item, item.item_type.IsPet);

			if(item.item_type.IsPet == false)
			{
				LabelMainOptionValue.text = charItem.GetMainOptionValueRange();

				if(LabelMainOptionType != null)
					LabelMainOptionType.text = charItem.GetTextMainOptionType();
			}
			else
			{
				// A pet's level comes from base_value1, e.g. a value of 7 shows "Lv 7".
				LabelMainOptionValue.text = "Lv " + charItem.base_value1;

				if(LabelMainOptionType != null)
					LabelMainOptionType.text = string.Empty;
			}

			// Rows beyond the item's skill options are cleared; e.g. with three rows and two
			// options, rows 0 and 1 get option text and row 2 is blanked.
			for(var i = 0; i < RandomOptionList.Count; ++i)
			{
				if(i < charItem.SkillOptionList.Count)
					RandomOptionList[i].text = charItem.SkillOptionList[i].GetTextOption(true);
				else
					RandomOptionList[i].text = string.Empty;
			}

			UIItem.SetData(charItem);
		}

		public void SetData(DGiftObject giftObject)
		{
			if(giftObject == null)
			{
				Constants.LogWarning("giftObject is null");
				return;
			}

			// Only gift_type 1 is handled; any other type logs a warning and leaves the panel as
			// it was.
			if(giftObject.gift_type != 1)
			{
				Constants.LogWarning("Not Item");
				return;
			}

			var item = ItemDataManager.Instance.GetItem(giftObject.gift);

			// Items that are neither equipment nor pets stop here, before any label is touched.
			if(false == item.item_type.IsEquip && false == item.item_type.IsPet)
			{
				Constants.LogWarning("Not EquipItem");
				return;
			}

			SetData(item, item.item_type.IsPet);

			if(item.item_type.IsPet)
			{
				LabelMainOptionValue.text = "LV 1";
			}
			else if(item.item_type.IsWeapon || item.item_type == Enum.ItemType.NECKLACE)
			{
				LabelMainOptionValue.text = item.minValue + "~" + item.maxValue;
			}
			else
			{
				LabelMainOptionValue.text = item.minValue.ToString();
			}

			if(item.item_type.IsPet)
			{
				// A pet lists its fixed option types, and rows beyond that list get the A1095 text
				// instead of being blanked.
				var idList = ItemDataManager.Instance.GetFixedOptionType(item.item_id);

				for(var i = 0; i < RandomOptionList.Count; ++i)
				{
					if(i < idList.Count)
						RandomOptionList[i].text = idList[i].GetSimpleDescription();
					else
						RandomOptionList[i].text = LocalUtil.ToText(Enum.E_LocalizeKey.A1095);
				}

				if(LabelMainOptionType != null)
					LabelMainOptionType.text = string.Empty;
			}
			else
			{
				// The grade group sets how many rows get the A1095 text: none for NONE through C,
				// one for B, two for A, and three for S and H. A group not listed keeps the count
				// at 0. For example, an A-group item with five rows fills rows 0 and 1 and blanks
				// rows 2 to 4.
				var itemGrade = Enum.ItemGradeUtil.GetGradeGroup(item.item_grade);
				var RandCount = 0;

				switch(itemGrade)
				{
					case Enum.E_ItemGradeGroup.NONE:
					case Enum.E_ItemGradeGroup.N_GROUP:
					case Enum.E_ItemGradeGroup.D_GROUP:
					case Enum.E_ItemGradeGroup.C_GROUP: RandCount = 0; break;
					case Enum.E_ItemGradeGroup.B_GROUP: RandCount = 1; break;
					case Enum.E_ItemGradeGroup.A_GROUP: RandCount = 2; break;
					case Enum.E_ItemGradeGroup.S_GROUP:
					case Enum.E_ItemGradeGroup.H_GROUP: RandCount = 3; break;
				}

				for(var i = 0; i < RandomOptionList.Count; ++i)
				{
					if(i < RandCount)
						RandomOptionList[i].text = LocalUtil.ToText(Enum.E_LocalizeKey.A1095);
					else
						RandomOptionList[i].text = string.Empty;
				}
			}

			UIItem.SetData(giftObject);

			if(item.item_type.IsPet)
			{
				LabelMainOptionType.text = string.Empty;
			}
			else if(giftObject.isSeal || item.item_type == null || item.item_type.IsSoulType == false || item.item_type.mItemPos == null)
			{
				LabelJob.text = string.Empty;
				LabelLevel.text = string.Empty;
				LabelItemName.text = LocalUtil.ToText(Enum.E_LocalizeKey.A1085);
				spGrade1.spriteName = string.Empty;
				spGrade2.spriteName = string.Empty;
				LabelMainOptionType.text = string.Empty;
			}
			else
			{
				LabelMainOptionType.text = item.item_type.mItemPos.MainOptionTypeText;
			}

			// Every reward entry that reaches here has its second grade sprite hidden; the
			// owned-item overload leaves that sprite's active state alone.
			spGrade2.gameObject.SetActive(false);
		}

		/// <summary>
		/// Shared header: equipment gets its job name and a "/ Lv" level, pets get blanks. Name,
		/// grade text sprite and second grade sprite are set either way, and the second sprite is
		/// then resized to pixel size.
		/// </summary>
		private void SetData(Script.Data.Item.Item item, bool isPet)
		{
			if(isPet == false)
			{
				LabelJob.text = item.EquipJobName;
				LabelLevel.text = "/ " + "Lv" + item.level;

				if(LabelEquipType != null)
					LabelEquipType.text = item.GradeColorText + item.item_type.ItemTypeText;
			}
			else
			{
				LabelJob.text = string.Empty;
				LabelLevel.text = string.Empty;
				
				if(LabelEquipType != null)
					LabelEquipType.text = string.Empty;
			}

			LabelItemName.text 	= item.NameWithColor;
			spGrade1.spriteName = item.IconGradeTextName;
			spGrade2.spriteName = Enum.ItemGradeUtil.GetGrade2SpriteName(item.item_grade);
			UICustomUtils.MakePixelPerfect(spGrade2, true);
		}
		#endregion
	}
}

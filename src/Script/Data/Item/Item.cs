/*
 * Turns an item data row into an item with fixed fields. Type, job and grade become typed values.
 * Its properties get names from language ids and colours, sprites and icon paths from the grade
 * and type.
 */
using UnityEngine;

using static Constants;
using static Constants.Resource;
using static Constants.StatusEnum;

using Script.Data;
using Script.Data.DNData;
using Script.Data.Manager;
using Script.Data.Enum;
using Script.GameSystem.Job;

namespace Script.Data.Item
{
	public class Item
	{
		public readonly int item_id;
		public readonly int group_id;
		public readonly string icon;
		public readonly ItemType item_type;
		public readonly E_ItemJob item_job;
		public readonly E_ItemGrade item_grade;
		public readonly byte item_gender;
		public readonly short level;
		public readonly int name_id;
		public readonly int description_id;
		public readonly int sell_gold;
		public readonly byte box_type;
		public readonly byte need_inven_count;
		public readonly int minValue;
		public readonly int maxValue;

		/// <summary>
		/// Lets subclasses skip reading a data row; the fields then keep their default values.
		/// </summary>
		protected Item() { }

		public Item(DNItemData data)
		{
			item_id = data.item_id;
			group_id = data.group_id;
			icon = data.icon;
			item_type = ItemType.GetByKey(data.item_type);
			item_job = data.item_job.ToEnum<E_ItemJob>();
			item_grade = data.item_grade.ToEnum<E_ItemGrade>();
			item_gender = data.item_gender;
			level = data.level;
			name_id = data.name_id;
			description_id = data.description_id;
			sell_gold = data.sell_gold;
			box_type = data.box_type;
			need_inven_count = data.need_inven_count;

			// minValue and maxValue come from different columns: value1_min and value2_max.
			minValue = data.value1_min;
			maxValue = data.value2_max;
		}

		public string Name
		{
			get { return LanguageUtil.ToLanguageText(name_id); }
		}

		public string Description
		{
			get { return LanguageUtil.ToLanguageText(description_id); }
		}

        public string NameWithColor
        {
            // "[-]" closes the grade colour prefix, so only the name takes the grade colour.
            get { return item_grade.GetColorToString(false) + Name + "[-]"; }
        }

		public string IconGradeName
		{
			get { return item_grade.GetSpriteGrade(); }
		}

		public string IconGradeTextName
		{
			get { return item_grade.GetSpriteGradeText(); }
		}

		public string EquipJobName
		{
			get { return item_job.GetItemJobName(); }
		}

		public string ItemTypeName
		{
			get { return item_type.Value.ToText(); }
		}

		public Color GradeColor
		{
			get { return item_grade.GetColor(); }
		}

		public string GradeColorText
		{
			get { return item_grade.GetColorToString(false); }
		}

		public E_ItemOptionPos ItemOptionPos
		{
			// Depends on item_type not being null; an unknown type key would fail here.
			get { return item_type.mItemPos.ItemOptionPos; }
		}

		public string GetIconPath(BaseJob.E_Gender gender)
		{
			// Armour and helmet icons depend on gender; for example, a male character and icon "X"
			// give "Public/Texture/ItemIcon/Male_X".
			if (item_type != null && (item_type == ItemType.C_ARMOR || item_type == ItemType.C_HELMET))
				return "Public/Texture/ItemIcon/" + ((gender == BaseJob.E_Gender.Man) ? "Male_" : "Female_") + icon;
			return "Public/Texture/ItemIcon/" + icon;
		}
        /// <summary>
        /// True only for soul-type items whose grade is in group B, A or S.
        /// </summary>
        public bool IsSealType
        {
            get
            {
                if (!item_type.IsSoulType)
                    return false;
                switch (item_grade.GetGradeGroup())
                {
                    case E_ItemGradeGroup.B_GROUP:
                    case E_ItemGradeGroup.A_GROUP:
                    case E_ItemGradeGroup.S_GROUP:
                        return true;
                    default:
                        return false;
                }
            }
        }
        private static char[] separator = new char[] { ',' };
    }
}

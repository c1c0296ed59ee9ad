/*
 * An item option with a value and an optional maximum. It can describe itself as text, or become
 * an ItemInfoData whose flag is false.
 */
using System;

using UnityEngine;

using Script.Data;
using Script.Data.Manager;
using Script.Data.Item;
using Script.Data.DNData;
using Script.Data.Enum;

using static Constants;
using static Constants.Resource;
using static Constants.StatusEnum;

namespace Script.Data.Item
{
	public class SkillOption
	{
		public readonly ItemOptionType OptionType;
		public readonly int Value;
		public readonly int MaxValue;

		public SkillOption(ItemOptionType optionType, int value, int maxValue = 0)
		{
			OptionType = optionType;
			Value = value;
			MaxValue = maxValue;
		}

		/// <summary>
		/// Returns null for NONE. With isShowMax it adds MaxValue scaled by the type's percentage
		/// and rounded to 2 places; for example, 150 with a percentage of 0.01 gives " (Max 1.5)".
		/// </summary>
		public string GetTextOption(bool isShowMax)
		{
			if (OptionType == ItemOptionType.NONE)
				return null;

			string output = OptionType.GetItemOptionTypeText(Value);

			if (isShowMax)
				output += " (Max " + Math.Round((MaxValue * OptionType.getPercentage()), 2) + ")";

			return output;
		}

		/// <summary>
		/// Subclasses can override this; InProgressSkillOption returns null once its duration has
		/// run out.
		/// </summary>
		public virtual ItemInfoData ToItemInfoData()
		{
			return new ItemInfoData(this, false);
		}
	}
}

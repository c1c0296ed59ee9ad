/*
 * Extension helpers that collapse an item grade into its grade group, then derive the group's
 * colour, a bracketed hex colour tag and sprite names. Minus, plain and plus grades of a letter
 * share one group; NONE maps to N_GROUP, and unlisted values map to the NONE group, which gets
 * white. Sprite names come from the group's numeric value, except for the int GetSpriteGradeText
 * overload and the suffix chosen in GetGrade2SpriteName.
 */
using static Constants;
using Debug = UnityEngine.Debug;
using UnityEngine;

namespace Script.Data.Enum
{
	internal static class ItemGradeUtil
	{
		/// <summary>
		/// White returns the fixed lowercase "[ffffff]" unless the flag is set; otherwise each
		/// channel is scaled back by 255, truncated and printed as two uppercase hex digits, so
		/// white with the flag gives "[FFFFFF]".
		/// </summary>
		public static string GetColorToString(this E_ItemGrade itemGrade, bool isDefualtColorWhite = false)
		{
			var color = GetColor(itemGrade);
			if (color == Color.white && !isDefualtColorWhite)
				return "[ffffff]"; 
            else
            {

                return string.Format("[{0:X2}{1:X2}{2:X2}]"
                , (int)(color.r * 0xff), (int)(color.g * 0xff), (int)(color.b * 0xff));
            }
		}

		public static Color GetColor(this E_ItemGrade itemGrade)
		{
			return GetColor(GetGradeGroup(itemGrade));
		}

		/// <summary>
		/// N_GROUP, NONE and any other unlisted group fall through to white.
		/// </summary>
		public static Color GetColor(this E_ItemGradeGroup itemGrade)
		{
			switch (itemGrade)
			{
				case E_ItemGradeGroup.D_GROUP: // D
					return intToColor(0xC3C3C3);
				case E_ItemGradeGroup.C_GROUP: // C
					return intToColor(0x24FE14);
				case E_ItemGradeGroup.B_GROUP: // B
					return intToColor(0x00C5FE);
				case E_ItemGradeGroup.A_GROUP: // A
					return intToColor(0xFE5F20);
				case E_ItemGradeGroup.S_GROUP: // S
					return intToColor(0xE754F6);
				case E_ItemGradeGroup.H_GROUP: // H
					return intToColor(0xFEE120);
			}
			return Color.white;
		}

        /// <summary>
        /// Splits a 0xRRGGBB integer into channels from 0 to 1, with alpha left at 1. For 0xFE5F20,
        /// red is 0xFE0000 integer-divided by 0xFF00, which gives 254; green is 0x5F00
        /// integer-divided by 255, which gives 95; blue is 32. Each is then divided by 255.
        /// </summary>
        public static UnityEngine.Color intToColor(int color)
        {
            return new UnityEngine.Color((color & 0xff0000) / 0x00ff00 / 255.0f, (color & 0x00ff00) / 255 / 255.0f, (color & 0x0000ff) / 255.0f);
        }

        /// <summary>
        /// Only NONE maps to N_GROUP; a value outside the listed grades returns the NONE group.
        /// </summary>
        public static E_ItemGradeGroup GetGradeGroup(this E_ItemGrade itemGrade)
		{
			switch (itemGrade)
			{
				case E_ItemGrade.D_MINUS:
				case E_ItemGrade.D_GRADE:
				case E_ItemGrade.D_PLUS:
					return E_ItemGradeGroup.D_GROUP;

				case E_ItemGrade.C_MINUS:
				case E_ItemGrade.C_GRADE:
				case E_ItemGrade.C_PLUS:
					return E_ItemGradeGroup.C_GROUP;

				case E_ItemGrade.B_MINUS:
				case E_ItemGrade.B_GRADE:
				case E_ItemGrade.B_PLUS:
					return E_ItemGradeGroup.B_GROUP;

				case E_ItemGrade.A_MINUS:
				case E_ItemGrade.A_GRADE:
				case E_ItemGrade.A_PLUS:
					return E_ItemGradeGroup.A_GROUP;

				case E_ItemGrade.S_MINUS:
				case E_ItemGrade.S_GRADE:
				case E_ItemGrade.S_PLUS:
					return E_ItemGradeGroup.S_GROUP;

				case E_ItemGrade.H_MINUS:
				case E_ItemGrade.H_GRADE:
				case E_ItemGrade.H_PLUS:
					return E_ItemGradeGroup.H_GROUP;

                case E_ItemGrade.NONE:
                    return E_ItemGradeGroup.N_GROUP;
            }
            return E_ItemGradeGroup.NONE;
		}

		public static string GetSpriteGrade(this E_ItemGrade itemGrade)
		{
			return string.Format("ItemGrade{0:D2}", (int)GetGradeGroup(itemGrade));
		}

		/// <summary>
		/// Converts the number to E_ItemGrade first, so a grade value is turned into its group
		/// before the name is built.
		/// </summary>
		public static string GetSpriteGrade(int itemGrade)
		{
			return string.Format("ItemGrade{0:D2}", (int)GetGradeGroup(itemGrade.ToEnum<E_ItemGrade>()));
		}

		public static string GetSpriteGrade(this E_ItemGradeGroup itemGradeGroup)
		{
			return string.Format("ItemGrade{0:D2}", (int)itemGradeGroup);
		}

		public static string GetSpriteGradeText(this E_ItemGrade itemGrade)
		{
			return string.Format("ItemGradeIcon{0:D2}", (int)GetGradeGroup(itemGrade));
		}

		/// <summary>
		/// Unlike the int GetSpriteGrade, this uses the number as given, with no grade-to-group
		/// conversion.
		/// </summary>
		public static string GetSpriteGradeText(int itemGrade)
		{
			return string.Format("ItemGradeIcon{0:D2}", (int)itemGrade);
		}

		/// <summary>
		/// The last decimal digit of the grade's value picks the suffix: 9 gives _Low, 0 gives
		/// _Medium and 1 gives _High, so a value ending in 1 gives "ItemGradeIconNN_High". Any
		/// other digit returns string.Empty, and so does a negative value, because C# remainder
		/// keeps the sign.
		/// </summary>
		public static string GetGrade2SpriteName(this E_ItemGrade itemGrade)
		{
			int gradePow = (int)itemGrade % 10;
			switch (gradePow)
			{
				case 9: //-
					return GetSpriteGradeText(itemGrade) + "_Low";
				case 0:
					return GetSpriteGradeText(itemGrade) + "_Medium";
				case 1: //+
					return GetSpriteGradeText(itemGrade) + "_High";
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns the first character of the enum member name, so D_GROUP gives "D"; the NONE
		/// group gives null instead.
		/// </summary>
		public static string GeInitialText(this E_ItemGradeGroup itemGradeGroup)
		{
			if (itemGradeGroup == E_ItemGradeGroup.NONE)
				return null;

			string returnValue = itemGradeGroup.ToString();
			if( returnValue == null || returnValue.Length ==0 )
				return returnValue;

			return returnValue[0].ToString();
		}
	}
}

/*
 * Extension methods that turn a league grade into its localized name, its small and big icon
 * sprite names, and a top and bottom gradient colour. Each switches over the same six grades.
 * None, and any value outside them, falls back to the None result: the A531 text, an empty sprite
 * name or white.
 */
using static Constants;
using UnityEngine;

namespace Script.Data.Enum
{
	public static class LeagueGradeUtil
	{
		/// <summary>
		/// An unknown grade returns the same A531 text as None, so the two cannot be told apart
		/// from the result.
		/// </summary>
		public static string LeageGradeName(this E_LeagueGradeType grade)
		{
			switch (grade)
			{
				case E_LeagueGradeType.None:
					return LocalUtil.ToText(E_LocalizeKey.A531); //없음
				case E_LeagueGradeType.Beginner:
					return LocalUtil.ToText(E_LocalizeKey.A532); //초급
				case E_LeagueGradeType.Bronze:
					return LocalUtil.ToText(E_LocalizeKey.A533); //철
				case E_LeagueGradeType.Silver:
					return LocalUtil.ToText(E_LocalizeKey.A534); //은
				case E_LeagueGradeType.Gold:
					return LocalUtil.ToText(E_LocalizeKey.A535); //금
				case E_LeagueGradeType.Master:
					return LocalUtil.ToText(E_LocalizeKey.A536); //현자
			}
			return LocalUtil.ToText(E_LocalizeKey.A531); //없음
		}

		/// <summary>
		/// The sprite name is built from the enum member name, so Gold gives "League Icon Gold";
		/// renaming a member changes the sprite that is looked up.
		/// </summary>
		public static string LeagueGradeIconToString(this E_LeagueGradeType grade)
		{
			switch (grade)
			{
				case E_LeagueGradeType.None:
					return string.Empty;
				case E_LeagueGradeType.Beginner:
					return "League Icon " + grade.ToString();
				case E_LeagueGradeType.Bronze:
					return "League Icon " + grade.ToString();
				case E_LeagueGradeType.Silver:
					return "League Icon " + grade.ToString();
				case E_LeagueGradeType.Gold:
					return "League Icon " + grade.ToString();
				case E_LeagueGradeType.Master:
					return "League Icon " + grade.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Same naming rule as the small icon, using the "League Big Icon " prefix.
		/// </summary>
		public static string LeagueGradeBigIconToString(this E_LeagueGradeType grade)
		{
			switch (grade)
			{
				case E_LeagueGradeType.None:
					return string.Empty;
				case E_LeagueGradeType.Beginner:
					return "League Big Icon " + grade.ToString();
				case E_LeagueGradeType.Bronze:
					return "League Big Icon " + grade.ToString();
				case E_LeagueGradeType.Silver:
					return "League Big Icon " + grade.ToString();
				case E_LeagueGradeType.Gold:
					return "League Big Icon " + grade.ToString();
				case E_LeagueGradeType.Master:
					return "League Big Icon " + grade.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Each Color32 converts to a Color with channels from 0 to 1, so 255 becomes 1. The value
		/// pairs with LeagueGradeGradientBottomToColor for the same grade.
		/// </summary>
		public static Color LeagueGradeGradientTopToColor(this E_LeagueGradeType grade)
		{
			switch (grade)
			{
				case E_LeagueGradeType.None:
					return Color.white;
				case E_LeagueGradeType.Beginner:
					return new Color32(149, 147, 144, 255);
				case E_LeagueGradeType.Bronze:
					return new Color32(242, 171, 141, 255);
				case E_LeagueGradeType.Silver:
					return new Color32(206, 203, 198, 255);
				case E_LeagueGradeType.Gold:
					return new Color32(254, 253, 106, 255);
				case E_LeagueGradeType.Master:
					return new Color32(238, 138, 144, 255);
			}
			return Color.white;
		}

		/// <summary>
		/// None and unknown grades are white both here and at the top, which makes their gradient a
		/// single flat colour.
		/// </summary>
		public static Color LeagueGradeGradientBottomToColor(this E_LeagueGradeType grade)
		{
			switch (grade)
			{
				case E_LeagueGradeType.None:
					return Color.white;
				case E_LeagueGradeType.Beginner:
					return new Color32(113, 94, 83, 255);
				case E_LeagueGradeType.Bronze:
					return new Color32(179, 74, 42, 255);
				case E_LeagueGradeType.Silver:
					return new Color32(117, 117, 117, 255);
				case E_LeagueGradeType.Gold:
					return new Color32(156, 111, 6, 255);
				case E_LeagueGradeType.Master:
					return new Color32(143, 22, 155, 255);
			}
			return Color.white;
		}
	}
}

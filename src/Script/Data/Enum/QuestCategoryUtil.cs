/*
 * Extension methods that sort quest completion categories into groups by switch fall-through, each
 * returning true only for the categories it lists and false for every other value. The groups
 * overlap: every category in IsOverValueFail is also in IsPassOrFail, and NPC, Level and Inven are
 * in both IsPassOrFail and IsUpdateImmediately.
 */
namespace Script.Data.Enum
{
	internal static class QuestCategoryUtil
	{
		public static bool IsOverValueFail(this E_QuestCompCategory category)
		{
			switch(category)
			{
			case E_QuestCompCategory.TimeAttack:
			case E_QuestCompCategory.Percent:
			case E_QuestCompCategory.HitCount:
			case E_QuestCompCategory.NoSkill:
			case E_QuestCompCategory.NoObstacle:

			case E_QuestCompCategory.NoPartnerDie:
			case E_QuestCompCategory.NoDash:
			case E_QuestCompCategory.NoItem:
			case E_QuestCompCategory.NoAuto:
				return true;
			}
			return false;
		}

		/// <summary>
		/// Covers all nine IsOverValueFail categories plus NPC, Level, Inven and Solo.
		/// </summary>
		public static bool IsPassOrFail(this E_QuestCompCategory category)
		{
			switch(category)
			{
			case E_QuestCompCategory.NPC:
			case E_QuestCompCategory.Level:
			case E_QuestCompCategory.Inven:

			case E_QuestCompCategory.TimeAttack:
			case E_QuestCompCategory.Percent:
			case E_QuestCompCategory.HitCount:
			case E_QuestCompCategory.NoSkill:
			case E_QuestCompCategory.NoObstacle:
			case E_QuestCompCategory.NoItem:

			case E_QuestCompCategory.NoPartnerDie:
			case E_QuestCompCategory.NoDash:
			case E_QuestCompCategory.Solo:
			case E_QuestCompCategory.NoAuto:
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shares no category with IsOverValueFail, so TimeAttack, for example, gives true there
		/// and false here.
		/// </summary>
		public static bool IsUpdateImmediately(this E_QuestCompCategory category)
		{
			switch(category)
			{
			case E_QuestCompCategory.NPC:
			case E_QuestCompCategory.Level:
			case E_QuestCompCategory.Inven:
			case E_QuestCompCategory.Item:
			case E_QuestCompCategory.Friend:
			case E_QuestCompCategory.PvE:
			case E_QuestCompCategory.MailSend:
			case E_QuestCompCategory.Sell:
			case E_QuestCompCategory.Enchant:
			case E_QuestCompCategory.SceneEnter:
			case E_QuestCompCategory.Partner:
			case E_QuestCompCategory.PartnerHelp:
			case E_QuestCompCategory.NoPartner:
			case E_QuestCompCategory.PartnerEnter:
			case E_QuestCompCategory.Making:
			case E_QuestCompCategory.Disassemble:
			case E_QuestCompCategory.Pet:
			case E_QuestCompCategory.PetUpgrade:
			case E_QuestCompCategory.PetChange:
			case E_QuestCompCategory.DownAtk:
			case E_QuestCompCategory.SkillKill:
				return true;
			}
			return false;
		}
	}
}

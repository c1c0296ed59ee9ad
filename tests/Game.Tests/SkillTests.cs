using GameServer;
using Script.UI.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The skill screen from the town: learn, upgrade, equip, buy points, reset, combos.</summary>
	public class SkillTests : GameTest
	{
		const string Skill = "UI Root/Skill UI";
		const string Learn = Skill + "/SkillLearnWindow";
		const string LearnButton = Skill + "/SkillInfoWindow/BtnLearn";
		const string Points = Skill + "/SkillPointWindow/LabelSkillPoint";

		/// <summary>The knight's first active skill in the skill table (needs level 1).</summary>
		const int Slash = 10601;

		ServerCharacter toSkills(int skillPoint, int dia = 0)
		{
			ServerCharacter aldo = toTown("aldo", "Aldo", setup: c => { c.SkillPoint = skillPoint; account("aldo").Dia = dia; });
			click("UI Root/Town UI/TownWindow/Quick/btnSkill");
			Assert.True(waitUntil(() => active(Skill + "/SkillWindow")));
			return aldo;
		}

		void confirm()
		{
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnYes")));
			click(MessageBoxPath + "/BtnYes");
		}

		bool enabled(string path)
		{
			return GameObject.Find(path).GetComponent<UIButtonHelper>().isEnabled;
		}

		[Fact]
		public void LearningASkillAndEquippingIt()
		{
			ServerCharacter aldo = toSkills(3);

			// The active tab opens on the first skill and its mana path (one point).
			click(Skill + "/SkillWindow/ToggleActive");
			Assert.True(waitUntil(() => active(Learn + "/ActiveSkillInfo")));
			Assert.Equal("1", label(Learn + "/ActiveSkillInfo/Upgrade1/LabelNeedSkillPoint"));
			click(LearnButton);
			confirm();
			Assert.True(waitUntil(() => label(Points) == "2"));
			Assert.Equal(new byte[] { 0, 1, 0 }, aldo.SkillLevels[Slash]);
			Assert.True(active(Learn + "/ActiveSkillInfo/Upgrade1/Level1"));

			// Upgrading the range path costs two more.
			click(Learn + "/ActiveSkillInfo/Upgrade2");
			click(LearnButton);
			confirm();
			Assert.True(waitUntil(() => label(Points) == "0"));
			Assert.Equal(new byte[] { 1, 1, 0 }, aldo.SkillLevels[Slash]);

			// On the equip tab the skill is dragged into the first slot and saved.
			click(Skill + "/SkillWindow/ToggleEquip");
			const string Row = Skill + "/SkillEquipWindow/List/WrapContent/Cell0";
			Assert.True(waitUntil(() => active(Row)));
			Player.Program.Run("drag \"" + Row + "/Drag\" \"" + Skill + "/SkillEquipWindow/Slots/SkillSlot01\"");
			Assert.True(enabled(Skill + "/SkillEquipWindow/BtnSave"));
			click(Skill + "/SkillEquipWindow/BtnSave");
			Assert.True(waitUntil(() => aldo.SkillSlots[0] == Slash));
			Assert.True(waitUntil(() => active(Row + "/Equip")));

			// The combo tab shows the knight's combos by level.
			click(Skill + "/SkillWindow/ToggleCombo");
			Assert.True(active(Skill + "/ComboWindow/Knight"));
			Assert.Equal("6", label(Skill + "/ComboWindow/Combos/Level2"));
		}

		[Fact]
		public void BuyingAPointAndResettingTheSkills()
		{
			ServerCharacter aldo = toSkills(1, 200);
			click(Skill + "/SkillWindow/ToggleActive");
			Assert.True(waitUntil(() => active(Learn + "/ActiveSkillInfo")));
			click(LearnButton);
			confirm();
			Assert.True(waitUntil(() => label(Points) == "0"));

			// A point for the basis price (10 diamonds).
			click(Skill + "/SkillPointWindow/BtnBuy");
			confirm();
			Assert.True(waitUntil(() => label(Points) == "1"));
			Assert.Equal(190, account("aldo").Dia);

			// The reset (100 diamonds) gives back the point spent and empties the slots.
			Assert.True(enabled(Skill + "/SkillPointWindow/BtnReset"));
			click(Skill + "/SkillPointWindow/BtnReset");
			confirm();
			Assert.True(waitUntil(() => label(Points) == "2"));
			Assert.Equal(90, account("aldo").Dia);
			Assert.Empty(aldo.SkillLevels);
			Assert.False(enabled(Skill + "/SkillPointWindow/BtnReset"));
		}

		[Fact]
		public void TooFewPointsOrDiamondsAreRefused()
		{
			ServerCharacter aldo = toSkills(1, 5);
			click(Skill + "/SkillWindow/ToggleActive");
			Assert.True(waitUntil(() => active(Learn + "/ActiveSkillInfo")));

			// The range path needs two points: learning it is not offered.
			click(Learn + "/ActiveSkillInfo/Upgrade2");
			Assert.False(enabled(LearnButton));
			click(LearnButton);
			Assert.False(active(MessageBoxPath + "/BtnYes"));

			// A point costs 10 diamonds; with 5 the game says how many are missing.
			click(Skill + "/SkillPointWindow/BtnBuy");
			confirm();
			Assert.True(waitUntil(() => active("UI Root/Notice UI/Label")));
			Assert.Equal("5 more diamonds are needed.", label("UI Root/Notice UI/Label"));
			Assert.Equal(1, aldo.SkillPoint);
			Assert.Empty(aldo.SkillLevels);
		}
	}
}

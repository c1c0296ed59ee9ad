using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.common;
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.Data.Manager.Base;
using Script.Data.Skill;
using Script.GameSystem.Job;
using Script.UI.Title;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The data managers: the loading queue that fills them, and their lookups on the shipped tables.</summary>
	public class DataManagerTests : EngineTest
	{
		/// <summary>The loading queue, DataReader.Load (internal to the game's scripts); NetworkManager runs it once the tables are downloaded.</summary>
		static IEnumerator Queue(LoadingTotalProcessEvent total = null, LoadingSubProcessEvent sub = null)
		{
			Type reader = typeof(BaseDataManager<>).Assembly.GetType("Script.Data.Manager.Base.DataReader");
			return (IEnumerator)reader.GetMethod("Load").Invoke(null, new object[] { total, sub });
		}

		/// <summary>The database manager and the data managers on one object, as in the managers' scene, read through the queue.</summary>
		static void Load(params Type[] managers)
		{
			var go = new GameObject("Managers");
			go.AddComponent<SQLiteManager>();
			foreach (Type type in managers) go.AddComponent(type);
			IEnumerator run = Queue();
			while (run.MoveNext()) { }
		}

		[Fact]
		public void TheQueueRunsTheReadersByOrderNumberOneAFrame()
		{
			var go = new GameObject("Managers");
			go.AddComponent<SQLiteManager>();
			// Added against their order numbers: VIP's two readers 1, skills 0, the random table -1.
			var vip = go.AddComponent<VIPDataManager>();
			var skills = go.AddComponent<SkillDataManager>();
			var random = go.AddComponent<RandomTableDataManager>();
			// A manager that is gone takes its reader out of the queue.
			UnityEngine.Object.Destroy(new GameObject("Old").AddComponent<StoryBookDataManager>().gameObject);
			UnityEngine.StandIn.Engine.Step();

			var seen = new List<string>();
			var sub = new List<float>();
			IEnumerator run = Queue(
				(type, index, count) => seen.Add(type + " " + index + "/" + count + ": random " + random.GetRandom(0, 100000)
					+ ", skill " + (skills.GetSkill(10601) != null) + ", vip " + (vip.GetVIPBenefitsData(1) != null)),
				(type, progress) => sub.Add(progress));
			int frames = 0;
			while (run.MoveNext()) frames++;

			Assert.Equal(new[]
			{
				"LoadData 0/4: random 5305, skill False, vip False",
				"LoadData 1/4: random 2471, skill True, vip False",
				"LoadData 2/4: random 6468, skill True, vip False",
				"LoadData 3/4: random 791, skill True, vip True",
			}, seen);
			Assert.Equal(4, frames);
			// The readers' own progress, handed on from one to the next: the random table ends at 1,
			// the skill reader sets none, the grades end at 5 of 6 rows.
			Assert.Equal(new[] { 1f, 1f, 5f / 6 }, sub.Take(3));
		}

		[Fact]
		public void AReaderThatFailsStopsTheQueueAndForgetsTheDownloadedVersions()
		{
			var go = new GameObject("Managers");
			go.AddComponent<NetworkManager>();
			var sqlite = go.AddComponent<SQLiteManager>();
			go.AddComponent<SkillDataManager>();
			go.AddComponent<BasisDataManager>();
			// A downloaded settings table whose whole number is not one, with its version kept.
			string res = Path.Combine(DataFolder, "BasisDataDB");
			File.WriteAllText(res, "id\tdata_unit\tdata\n50\t1\ttwenty\n");
			Assert.True(DSDatabase.ResourceToDB("BasisData", res, sqlite.DataDBPath));
			PlayerPrefs.SetInt(Constants.Resource.GetEnumResKey(Constants.Resource.E_DataType.BasisData), 7);
			PlayerPrefs.SetInt("res_ver", 3);
			PlayerPrefs.SetString(Constants.Resource.GetEnumResHashKey(Constants.Resource.E_DataType.SkillData), "hash");

			var seen = new List<int>();
			IEnumerator run = Queue((type, index, count) => seen.Add(index), null);
			while (run.MoveNext()) { }

			// Skills (0) were read; the settings (1) failed, and their details (2) never ran.
			Assert.Equal(new[] { 0 }, seen);
			Assert.False(PlayerPrefs.HasKey("res_ver"));
			Assert.False(PlayerPrefs.HasKey(Constants.Resource.GetEnumResKey(Constants.Resource.E_DataType.BasisData)));
			Assert.False(PlayerPrefs.HasKey(Constants.Resource.GetEnumResHashKey(Constants.Resource.E_DataType.SkillData)));
			// The player is told before the app quits.
			Assert.NotNull(GameObject.Find("UI Root/MessageBox UI/BtnOK"));
		}

		[Fact]
		public void VipGradesRewardsAndBenefitsByLevel()
		{
			Load(typeof(VIPDataManager));
			var vip = VIPDataManager.Instance;

			Assert.Equal(5, vip.VIPMaxLevel);
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, vip.GetVIPGradeDataList().Select(g => g.VIPLevel));
			Assert.Equal(3000, vip.GetVIPGradeData(3).need_exp);
			// Empty reward slots are left out: level 3 gives three gifts, level 2 two.
			Assert.Equal(new[] { 4000, 280001, 900026 }, vip.GetVIPRewardData(3).GiftList.Select(g => g.gift));
			Assert.Equal(2, vip.GetVIPRewardData(2).GiftList.Count);
			Assert.Equal(10, vip.GetVIPBenefitsData(1).BenefitsDic[VIPBenefitsType.GetByKey(3)]);
			// Level 0 has a grade but no benefits; 99 has neither.
			Assert.Null(vip.GetVIPBenefitsData(0));
			Assert.Null(vip.GetVIPGradeData(99));
			Assert.Null(vip.GetVIPRewardData(99));
		}

		[Fact]
		public void QuestsByIdByStageAndTheNextStage()
		{
			Load(typeof(QuestDataManager));
			var quests = QuestDataManager.Instance;

			var first = quests.GetQuest(10101);
			Assert.Equal(1, first.chapt_no);
			Assert.Equal(10101, quests.GetQuest(1, 1, E_QuestMode.Mode1).quest_id);
			Assert.Equal(10202, quests.GetQuest(1, 2, E_QuestMode.Mode2).quest_id);
			Assert.Equal(new[] { 10101, 10102, 10103 }, quests.GetChapterQuestList(1, E_QuestMode.Mode1).Select(q => q.quest_id));

			Assert.Equal(10102, quests.GetNextQuest(first).quest_id);
			// The last stage leads to the next chapter; a hard stage leads on in the normal mode.
			Assert.Equal(20101, quests.GetNextQuest(quests.GetQuest(10103)).quest_id);
			Assert.Equal(10103, quests.GetNextQuest(quests.GetQuest(10202)).quest_id);
			Assert.Null(quests.GetNextQuest(quests.GetQuest(20103)));

			Assert.Null(quests.GetQuest(99999));
			Assert.Null(quests.GetQuest(9, 1, E_QuestMode.Mode1));
			Assert.Null(quests.GetChapterQuestList(9, E_QuestMode.Mode1));
		}

		[Fact]
		public void ItemsAreReadOnFirstAskAndBoxesListTheirDrops()
		{
			Load(typeof(BasisDataManager), typeof(ItemDataManager));
			var items = ItemDataManager.Instance;

			var potion = items.GetItem(280001);
			Assert.IsType<UsableItem>(potion);
			Assert.Same(potion, items.GetItem(280001));
			Assert.Equal(typeof(Item), items.GetItem(106001).GetType());
			Assert.Null(items.GetItem(0));
			Assert.Null(items.GetItem(5));

			// A box's drops come in their seq order.
			var drops = items.GetBoxDropDataList(900026, false);
			Assert.Equal(new[] { 1, 2, 3, 4 }, drops.Select(d => (int)d.seq));
			Assert.Equal(new[] { 280001, 1000, 240001, 106003 }, drops.Select(d => d.giftObject.gift));
			Assert.Empty(items.GetBoxDropDataList(12345, false));
		}

		[Fact]
		public void SkillsAreActiveOrPassiveByTheirType()
		{
			Load(typeof(SkillDataManager));
			var skills = SkillDataManager.Instance;

			Assert.IsType<Active>(skills.GetSkill(10601));
			Assert.IsType<Passive>(skills.GetSkill(10603));
			Assert.NotNull(skills.GetSkill<Active>(10601));
			Assert.Null(skills.GetSkill<Passive>(10601));
			Assert.Null(skills.GetSkill(99999));
			Assert.Null(skills.GetSkill<Active>(99999));
		}

		[Fact]
		public void CharacterStatsByJobAndLevel()
		{
			Load(typeof(StatusDataManager));
			var status = StatusDataManager.Instance;

			Assert.Equal(100, status.GetStatusPlayer(1, BaseJob.E_Job.Knight).Exp);
			Assert.Equal(40000, status.GetStatusPlayer(20, BaseJob.E_Job.Assassin).Exp);
			Assert.Null(status.GetStatusPlayer(21, BaseJob.E_Job.Knight));
			Assert.Null(status.GetStatusPlayer(1, BaseJob.E_Job.None));
			// From level 1 with 40 exp to level 3 with 10: 100 + 400 + 10 - 40; a missing level needs nothing.
			Assert.Equal(470, status.GetAccumulateExp(1, 40, 3, 10));
			Assert.Equal(0, status.GetNeedExp(21, BaseJob.E_Job.Knight));
		}

		[Fact]
		public void MonstersByIdAndPrefab()
		{
			Load(typeof(StageDataManager));
			var stage = StageDataManager.Instance;

			var slime = stage.GetMonsterInfoData(1001);
			Assert.Equal("Monster_Slime", slime.PrefabName);
			Assert.Equal(slime.NameID, stage.GetMonsterNameByPrefabNameID("Monster_Slime"));
			Assert.Null(stage.GetMonsterInfoData(5));
			Assert.Equal(string.Empty, stage.GetMonsterNameByID(5));
			Assert.Equal(0, stage.GetMonsterNameByPrefabNameID("NoSuchPrefab"));
		}

		[Fact]
		public void AchievementsByIdAndCategory()
		{
			Load(typeof(AchievementDataManager));
			var achievements = AchievementDataManager.Instance;

			Assert.Equal(1, achievements.GetAchievement(1).achieve_id);
			Assert.Null(achievements.GetAchievement(99));
			Assert.Equal(new[] { 4, 5, 6 }, achievements.GetAchievementDataList(achievements.GetAchievement(4).achieve_category).Select(a => a.achieve_id));
		}

		[Fact]
		public void RouletteSlotsAndTheirItems()
		{
			Load(typeof(BasisDataManager), typeof(ItemDataManager), typeof(RouletteDataManager));
			var roulette = RouletteDataManager.Instance;

			Assert.Equal(280001, roulette.GetRouletteData(2).gift);
			Assert.Null(roulette.GetRouletteData(99));
			// The list reads the items that the slots give.
			Assert.Equal(8, roulette.GetRouletteDataList().Count);
			Assert.IsType<UsableItem>(ItemDataManager.Instance.GetItem(280001));
		}

		[Fact]
		public void StoryBookPagesByChapter()
		{
			Load(typeof(StoryBookDataManager));
			var books = StoryBookDataManager.Instance;

			Assert.Equal(3, books.GetStoryCount());
			Assert.Equal(new[] { 1, 2, 3 }, books.GetStoryBookList(1).Select(p => (int)p.Page));
			// The list is a copy.
			books.GetStoryBookList(1).Clear();
			Assert.Equal(3, books.GetStoryBookList(1).Count);
			Assert.Empty(books.GetStoryBookList(9));
		}

		[Fact]
		public void AnUnknownTextIdShowsAsAnError()
		{
			Load(typeof(LanguageDataManager));
			var language = LanguageDataManager.Instance;

			Assert.Equal("ERROR: 123456", language.GetLanguageText(123456));
			language.Debug = true;
			Assert.Equal("T: ERROR: 123456", language.GetLanguageText(123456));
		}

		[Fact]
		public void SettingsAndTheirDetailRows()
		{
			Load(typeof(BasisDataManager));
			var basis = BasisDataManager.Instance;

			Assert.Equal(20, basis.GetInt(BasisType.CHAR_MAX_LEVEL));
			Assert.Equal(900001, basis.GetInt(BasisType.BASIS_ITEM_ID, 1));
			Assert.Equal(900001, BasisType.GetItemID((E_BasisItem)1));
			// Missing rows read as 0 or empty.
			Assert.Equal(0, basis.GetInt(BasisType.BASIS_ITEM_ID, 999));
			Assert.Equal(0, basis.GetInt(BasisType.BASIS_ITEM_ID));
			Assert.Equal(string.Empty, basis.GetString(BasisType.LINE_FRIEND_INVITE_REWARD, 999));
		}

		[Fact]
		public void AttackInfoByIdAndLevel()
		{
			Load(typeof(CharAttackInfoDataManager));
			var attacks = CharAttackInfoDataManager.Instance;

			var info = attacks.GetCharAttackInfoData(601, 2);
			Assert.Equal(3.0f, info.maxDistance);
			// Each call gives its own copy.
			info.maxDistance = 99f;
			Assert.Equal(3.0f, attacks.GetCharAttackInfoData(601, 2).maxDistance);
			Assert.Null(attacks.GetCharAttackInfoData(601, 9));
			Assert.Null(attacks.GetCharAttackInfoData(9999, 1));
		}

		[Fact]
		public void RandomNumbersComeFromTheTableInTurn()
		{
			Load(typeof(RandomTableDataManager));
			var random = RandomTableDataManager.Instance;

			Assert.Equal(5305, random.GetRandomData(0));
			Assert.Equal(-1, random.GetRandomData(200));
			// min plus the table's number modulo the span: 10 + 5305 % 5, then the next number.
			Assert.Equal(10, random.GetRandom(10, 15));
			Assert.Equal(10 + 2471 % 5, random.GetRandom(10, 15));
			random.SetIndex(200);
			Assert.Equal(5305, random.GetRandom(0, 100000));
		}

		[Fact]
		public void AiDataByCode()
		{
			Load(typeof(AIDataManager));
			var ai = AIDataManager.Instance;

			Assert.Equal(12, ai.GetAIPlayerData(12).Code);
			Assert.NotNull(ai.GetAIAttackTypeData(1));
			Assert.Null(ai.GetAIPlayerData(99));
			Assert.Null(ai.GetAIAttackTypeData(99));
			Assert.Null(ai.GetAIActionData(99, 99));
		}

		[Fact]
		public void DialogLinesBySceneMissionAndArea()
		{
			Load(typeof(ScenarioDataManager));
			var dialogs = ScenarioDataManager.Instance.GetDialogData("Ch01_S00", "Mission1", "Start");

			Assert.Equal(new[] { 3, 2, 1 }, dialogs.Select(d => d.CharacterTag));
			Assert.Equal("Then I will drive them out.", dialogs[2].DialogText);
			Assert.Single(ScenarioDataManager.Instance.GetDialogData("Ch01_S00", "Mission1", "Boss"));
			Assert.Null(ScenarioDataManager.Instance.GetDialogData("Ch01_S00", "Mission9", "Start"));
		}

		[Fact]
		public void CrossFadesByClassAndAnimation()
		{
			new GameObject("Managers").AddComponent<CrossFadeDataManager>();
			var fades = CrossFadeDataManager.Instance;

			var combo = fades.GetCrossFadeData("OHS_Combo01_A", CrossFadeTestManager.CharacterMode.Fighter);
			Assert.True(combo.IsCrossFade);
			Assert.Equal(0.3f, combo.FadeLength);
			// A name the class's list lacks plays without a fade.
			var plain = fades.GetCrossFadeData("OHS_Combo01_A", CrossFadeTestManager.CharacterMode.Thief);
			Assert.Equal("OHS_Combo01_A", plain.AnimationName);
			Assert.False(plain.IsCrossFade);
			Assert.Equal(0f, plain.FadeLength);
		}

		[Fact]
		public void LoginBonusPeriodOfADay()
		{
			Load(typeof(LoginBonusDataManager));
			var bonus = LoginBonusDataManager.Instance;

			Assert.Equal(28, bonus.GetEventPeriodDataList(1).Count);
			Assert.Null(bonus.GetLoginBonusData(253));
			Assert.Empty(bonus.GetEventPeriodDataList(253));
		}
	}
}

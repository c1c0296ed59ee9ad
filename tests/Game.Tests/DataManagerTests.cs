using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.common;
using Script.Data.Manager;
using Script.Data.Manager.Base;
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
		public void TheNextStageOfAStage()
		{
			Load(typeof(QuestDataManager));
			var quests = QuestDataManager.Instance;

			Assert.Equal(10102, quests.GetNextQuest(quests.GetQuest(10101)).quest_id);
			// The last stage leads to the next chapter; a hard stage leads on in the normal mode.
			Assert.Equal(20101, quests.GetNextQuest(quests.GetQuest(10103)).quest_id);
			Assert.Equal(10103, quests.GetNextQuest(quests.GetQuest(10202)).quest_id);
			Assert.Null(quests.GetNextQuest(quests.GetQuest(20103)));
		}

		[Fact]
		public void TheExperienceBetweenTwoLevels()
		{
			Load(typeof(StatusDataManager));
			var status = StatusDataManager.Instance;

			// From level 1 with 40 exp to level 3 with 10: 100 + 400 + 10 - 40; a missing level needs nothing.
			Assert.Equal(470, status.GetAccumulateExp(1, 40, 3, 10));
			Assert.Equal(0, status.GetNeedExp(21, BaseJob.E_Job.Knight));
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
		public void DecimalsReadTheSameWhereACommaIsTheDecimalSeparator()
		{
			var culture = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				Load(typeof(AIDataManager), typeof(StageDataManager));
				// The tables write 6.0, 3.0 and 0.5,0.5, which this culture had read as 60, 30 and 5.
				Assert.Equal(6f, AIDataManager.Instance.GetAIPlayerData(13).AttackDistance);
				Assert.Equal(3f, AIDataManager.Instance.GetAIActionData(2, 0).A101.Duration);
				Assert.Equal(new[] { 0.5f, 0.5f }, StageDataManager.Instance.GetManageSkillData(2).Power);
			}
			finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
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
	}
}

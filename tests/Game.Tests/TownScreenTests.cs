using GameServer;
using Script.UI.Base;
using Script.UI.WorldMap;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>The town screen's buttons: world map, main mission, story book, achievements.</summary>
	public class TownScreenTests : GameTest
	{
		const string TownWindowPath = "UI Root/Town UI/TownWindow";
		const string MapPath = "UI Root/WorldMap UI";
		const string StagesPath = MapPath + "/ChapterInfoWindow/StageList/WrapContent";

		[Fact]
		public void TheWorldMapShowsTheStagesOfTheQuestTable()
		{
			toTown("mapper", "Mara");
			click(TownWindowPath + "/BtnWorldMap");
			Assert.True(waitUntil(() => UIManagerSingleton<WorldMapUIManager>.IsCreated));
			Engine.Step(5);
			Assert.False(active(MapPath + "/ChapterInfoWindow"));
			Assert.False(active(MapPath + "/WorldMapWindow/Chapters/Chapter02"));
			Assert.True(active(MapPath + "/WorldMapWindow/Chapters/Chapter01"));

			click(MapPath + "/WorldMapWindow/Chapters/Chapter01");
			Assert.True(active(MapPath + "/ChapterInfoWindow"));
			Assert.Equal("01. Stage 1-1", label(StagesPath + "/Stage1/StageName"));
			Assert.True(enabled(StagesPath + "/Stage1/BtnReady"));

			// Back closes the chapter, then the map, and the town screen is there again.
			click(MapPath + "/WorldMapTitleWindow/BtnBack");
			Assert.False(active(MapPath + "/ChapterInfoWindow"));
			click(MapPath + "/WorldMapTitleWindow/BtnBack");
			Assert.False(UIManagerSingleton<WorldMapUIManager>.IsCreated);
			Assert.True(active(TownWindowPath + "/BtnWorldMap"));
		}

		[Fact]
		public void TheMapOpensTheStageAfterTheFurthestClearedAndShowsItsStars()
		{
			ServerCharacter character = toTown("mapper", "Mara");
			lock (server.State.Sync)
			{
				character.ClearQuest(10101, 2);
			}
			openChapter1();

			Assert.True(active(StagesPath + "/Stage1/Star/Star2"));
			Assert.False(active(StagesPath + "/Stage1/Star/Star3"));
			Assert.True(enabled(StagesPath + "/Stage2/BtnReady"));
			Assert.True(active(StagesPath + "/Stage2/LabelOpen"));
			Assert.False(enabled(StagesPath + "/Stage3/BtnReady"));
		}

		private void openChapter1()
		{
			click(TownWindowPath + "/BtnWorldMap");
			Assert.True(waitUntil(() => UIManagerSingleton<WorldMapUIManager>.IsCreated));
			Engine.Step(5);
			click(MapPath + "/WorldMapWindow/Chapters/Chapter01");
		}

		private static bool enabled(string path)
		{
			return GameObject.Find(path).GetComponent<UIButton>().isEnabled;
		}
	}
}

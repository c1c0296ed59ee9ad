using System;
using System.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using GameServer;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.LevelUp;
using Script.UI.MissionAssist;
using Script.UI.StageResult;
using Script.UI.Town;
using Script.UI.WorldMap;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>The stages and the fight through the game's code, from the program's start.</summary>
	public class BattleTests : GameTest
	{
		const string Controls = "UI Root/Control UI/ControlWindow/Widget";
		const string BtnAttack = Controls + "/BtnBattle/BtnA";
		const string BattleUI = "UI Root/Battle UI";
		const string ResultUI = "UI Root/StageResult UI";
		const string Cards = ResultUI + "/StageRewardWindow/Widget/Cards";
		const string ClearWindow = ResultUI + "/StageClearWindow/Widget";
		const string WorldMap = "UI Root/WorldMap UI";

		[Fact]
		public void TheFirstStoryStageIsFoughtToItsRewardsAndBackToTheTownWhereTheHiddenDungeonOpens()
		{
			ServerCharacter character = toStage("stager", "Sten", c =>
			{
				c.Exp = 60;
				c.TimeCircleCount[0] = 3;
			});

			// The player's attacks take the monsters down; the boss's bar shows its name; the boss
			// last ends the stage.
			fightUntil(() => EnemyManager.Instance.EnableEnemyList.Exists(e => e.m_EnemyHealth.IsBoss && e.m_EnemyHealth.CurrentHP < e.m_EnemyHealth.MaxHP));
			Assert.Equal("Goblin Chief", label(BattleUI + "/BattleBossWindow/Widget/HP/LabelBossName"));
			fightUntil(() => touchable(Cards + "/Card0/Back"));
			Assert.False(active(ResultUI + "/StageClearWindow"));
			click(Cards + "/Card0/Back");
			Assert.True(waitUntil(() => active(ResultUI + "/StageRewardWindow/Widget/BtnViewResult")));
			click(ResultUI + "/StageRewardWindow/Widget/BtnViewResult");
			Assert.True(waitUntil(() => active(ClearWindow + "/StageClear")));

			// The clear pays the quest's experience: 60 + 120 of 100 is a level up, shown once the
			// experience bar has filled.
			Assert.True(waitUntil(() => UIManagerSingleton<LevelUpUIManager>.IsCreated));
			click("UI Root/LevelUp UI/LevelUpWindow/Widget/Buttons/BtnClose");
			lock (server.State.Sync)
			{
				Assert.Equal(2, character.Level);
				Assert.Equal(80, character.Exp);
				Assert.Equal(30 - 5, character.ActionPoint);
				Assert.True(character.Gold >= 100);
				Assert.Null(character.Stage);
				// The stage's three monsters count for "Defeat 30 monsters today".
				Assert.Equal(3, character.MonsterKills);
				// Its chapter's time circle keys stop at the three it needs.
				Assert.Equal(3, character.TimeCircleCount[0]);
			}

			click(ClearWindow + "/Buttons/Town/BtnGoTown");
			Assert.True(waitUntil(() => LoadingManager.LevelIsTown && !LoadingManager.IsVisible));
			Assert.False(UIManagerSingleton<StageResultUIManager>.IsCreated);

			// The stage was cleared with three stars: in the town the hidden dungeon appears; entering
			// it starts its stage.
			string appearance = "UI Root/HiddenDungeon UI/AppearanceWindow/Widget";
			Assert.True(waitUntil(() => active(appearance + "/EnterButton")));
			click(appearance + "/EnterButton");
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Ch40_S01" && !LoadingManager.IsVisible));
			lock (server.State.Sync)
			{
				Assert.Equal(0, character.HiddenDungeonKey);
			}
		}

		[Fact]
		public void TheStagesCardsBoughtOpenForDiamondsBringATreasureBoxThatAKeyOpens()
		{
			ServerCharacter character = toStage("boxer", "Bea", c =>
			{
				c.Level = 10;
				server.State.GetAccount("boxer").Dia = 70;
				c.Items.Add(server.State.NewItem(900024));
			});
			fightUntil(() => touchable(Cards + "/Card0/Back"));
			click(Cards + "/Card0/Back");

			// Each more card costs twice the last (10, 20, 40 diamonds): all four are turned.
			string more = ResultUI + "/StageRewardWindow/Widget/BtnMoreOpen";
			for (int pick = 1; pick < 4; pick++)
			{
				Assert.True(waitUntil(() => touchable(more) && GameObject.Find(more).GetComponent<UIButton>().isEnabled));
				click(more);
				string card = null;
				Assert.True(waitUntil(() => (card = Enumerable.Range(0, 4).Select(i => Cards + "/Card" + i + "/Back").FirstOrDefault(touchable)) != null));
				click(card);
			}
			Assert.True(waitUntil(() => touchable(ResultUI + "/StageRewardWindow/Widget/BtnViewResult") && !GameObject.Find(more).GetComponent<UIButton>().isEnabled));
			click(ResultUI + "/StageRewardWindow/Widget/BtnViewResult");
			click(ClearWindow + "/Buttons/Town/BtnGoTown");
			Assert.True(waitUntil(() => LoadingManager.LevelIsTown && !LoadingManager.IsVisible && TownUIManager.IsCreated));
			// The three stars found the hidden dungeon: its window closes first.
			Assert.True(waitUntil(() => active("UI Root/HiddenDungeon UI/AppearanceWindow/Widget/CloseButton")));
			click("UI Root/HiddenDungeon UI/AppearanceWindow/Widget/CloseButton");

			// The card's treasure box opens with the bronze key (the picker's first) into the key's drop.
			click("UI Root/Town UI/TownWindow/Quick/btnInventory");
			Assert.True(waitUntil(() => InventoryManager.Instance.GetItem(ItemPos.INVEN, 900028) != null));
			const string Slots = "UI Root/Inventory UI/ItemSlotWindow/Scroll/Wrap";
			long boxNo = InventoryManager.Instance.GetItem(ItemPos.INVEN, 900028).item_no;
			Transform cell = GameObject.Find(Slots).transform.Cast<Transform>().First(t => t.GetComponent<Script.UI.Common.UIItemSlot>().ItemInfo?.item_no == boxNo);
			click(Slots + "/" + cell.name);
			click("UI Root/Inventory UI/ConsumableItemSellWindow/Buttons/BtnEquip");
			click("UI Root/SelectKey UI/SelectKeyWindow/Grid/Key1");
			Assert.True(waitUntil(() => active("UI Root/UnSealProduction UI/UnSealProductionWindow")));
			lock (server.State.Sync)
			{
				Assert.Null(character.Stack(900028, 0));
				Assert.Null(character.Stack(900024, 0));
				Assert.NotNull(character.Stack(240001, 0));
			}
		}

		[Fact]
		public void AMagiciansBallHitsTheMonstersBeforeIt()
		{
			// The staff's combo throws its ball a moment after the press; the ball hurts what it reaches.
			toStage("magician", "Mae", job: 3);
			fightUntil(() => EnemyManager.Instance.EnableEnemyList.Exists(e => e.m_EnemyHealth.CurrentHP < e.m_EnemyHealth.MaxHP));
			Assert.Contains(Engine.AllObjects(), g => g.name == "EF_ST_Combo01_Ball(Clone)");
		}

		[Fact]
		public void TheClearWindowGoesOnToTheNextStageAndBackToTheWorldMap()
		{
			toStage("nexter", "Nex", c => c.Level = 10);
			fightUntil(() => touchable(Cards + "/Card0/Back"));
			click(Cards + "/Card0/Back");
			Assert.True(waitUntil(() => active(ResultUI + "/StageRewardWindow/Widget/BtnViewResult")));
			click(ResultUI + "/StageRewardWindow/Widget/BtnViewResult");
			Assert.True(waitUntil(() => active(ClearWindow + "/StageClear")));

			// The next stage's briefing opens on the world map; it starts as the first did.
			click(ClearWindow + "/Buttons/Next/BtnNextStage");
			Assert.True(waitUntil(() => active(WorldMap + "/QuickButtonWindow/BtnStart")));
			Assert.Equal(10102, UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<StageInfoWindow>().QuestData.quest_id);
			startStage();
			Assert.Equal("Ch01_S02", LoadingManager.loadedLevelName);

			// Given up there, the result leads back to the world map.
			click(BattleUI + "/BattleSettingWindow/Widget/BtnSetting");
			click(BattleUI + "/BattlePauseWindow/Widget/BtnQuit");
			click(MessageBoxPath + "/BtnYes");
			click(ClearWindow + "/Buttons/WorldMap/BtnGoWorldMap");
			Assert.True(waitUntil(() => UIManagerSingleton<WorldMapUIManager>.IsCreated && !UIManagerSingleton<StageResultUIManager>.IsCreated));
		}

		[Fact]
		public void TheTimeCircleOpensWithItsKeysAndTheDayDungeonWithTheDay()
		{
			ServerCharacter character = toTown("circler", "Cir", setup: c =>
			{
				c.BattlePoint = 5;
				c.Level = 3;
				c.TimeCircleCount[0] = 3;
			});
			server.State.Clock = () => new DateTime(2026, 1, 5, 12, 0, 0);

			// Chapter 1's keys are all there: its time circle starts from the world map.
			openWorldMap();
			click(WorldMap + "/WorldMapWindow/Contents/TimeCircle");
			click(WorldMap + "/ChapterInfoWindow/StageList/WrapContent/Stage1/BtnReady");
			Assert.True(active(WorldMap + "/TimeCircleWindow"));
			startStage();
			Assert.Equal("Ch50_S01", LoadingManager.loadedLevelName);

			// Given up, the way back leads to the world map's day dungeon: Monday's stage.
			click(BattleUI + "/BattleSettingWindow/Widget/BtnSetting");
			click(BattleUI + "/BattlePauseWindow/Widget/BtnQuit");
			click(MessageBoxPath + "/BtnYes");
			click(ClearWindow + "/Buttons/WorldMap/BtnGoWorldMap");
			Assert.True(waitUntil(() => UIManagerSingleton<WorldMapUIManager>.IsCreated && active(WorldMap + "/WorldMapWindow/Contents/DailyDungeon")));
			click(WorldMap + "/WorldMapWindow/Contents/DailyDungeon");
			Assert.Equal("Monday Dungeon", label(WorldMap + "/ChapterInfoWindow/StageList/WrapContent/Stage1/StageName"));
			click(WorldMap + "/ChapterInfoWindow/StageList/WrapContent/Stage1/BtnReady");
			startStage();
			Assert.Equal("Ch30_S01", LoadingManager.loadedLevelName);
		}

		[Fact]
		public void PausingOffersTheBattleOptionsAndGivingUpLeadsToAdviceInTheTown()
		{
			toStage("pauser", "Pia");

			click(BattleUI + "/BattleSettingWindow/Widget/BtnSetting");
			Assert.True(active(BattleUI + "/BattlePauseWindow"));
			Assert.True(StageManager.Instance.TimePause);
			click(BattleUI + "/BattlePauseWindow/Widget/BtnContinue");
			Assert.False(active(BattleUI + "/BattlePauseWindow"));
			Assert.False(StageManager.Instance.TimePause);

			// The camera toggle sets the quarter view the other way round.
			bool quarterView = OptionManager.Instance.IsQuarterView;
			click(BattleUI + "/BattleSettingWindow/Widget/Container/ToggleCamera");
			Assert.Equal(!quarterView, OptionManager.Instance.IsQuarterView);

			click(BattleUI + "/BattleSettingWindow/Widget/BtnSetting");
			click(BattleUI + "/BattlePauseWindow/Widget/BtnQuit");
			click(MessageBoxPath + "/BtnYes");
			Assert.True(active(ClearWindow + "/StageFailed"));
			click(ClearWindow + "/Buttons/Town/BtnGoTown");

			// Back in the town the advice after giving up shows.
			Assert.True(waitUntil(() => LoadingManager.LevelIsTown && UIManagerSingleton<MissionAssistUIManager>.IsCreated));
			click("UI Root/MissionAssist UI/Widget/BtnClose");
			Assert.False(UIManagerSingleton<MissionAssistUIManager>.IsCreated);
		}

		[Fact]
		public void ADeadPlayerRevivesForDiamondsWithAFullFeverGauge()
		{
			// Left standing, a new character is taken down by the hard first stage's monsters.
			toStage("reviver", "Rex", c => account("reviver").Dia = 25, hard: true);
			Assert.True(Engine.StepUntil(() => active(ResultUI + "/StageFailedWindow"), 10000));
			Assert.True(CharacterManager.Instance.m_PlayerHealth.IsDie);

			click(ResultUI + "/StageFailedWindow/Widget/BtnRevival");
			Assert.True(waitUntil(() => !UIManagerSingleton<StageResultUIManager>.IsCreated));
			Assert.False(CharacterManager.Instance.m_PlayerHealth.IsDie);
			lock (server.State.Sync)
			{
				Assert.Equal(5, account("reviver").Dia);
			}

			// The hero's return fills the fever gauge; its button starts the fever.
			string fever = BattleUI + "/BattlePotionWindow/Widget/Potion/Fever";
			Assert.True(waitUntil(() => active(fever + "/Border/IconFever")));
			click(fever);
			Assert.True(waitUntil(() => active(fever) && !GameObject.Find(fever).GetComponent<UIButton>().isEnabled));
		}

		[Fact]
		public void AChainOfHitsOnAHardBossFillsTheFeverGaugeWhoseButtonStartsTheFever()
		{
			// Each hit adds the combo's count to the gauge, full at 1000: a knight of the hard stage's
			// level chains enough hits before its boss, a hard boss, falls.
			toStage("feverer", "Fev", c => c.Level = 3, hard: true);
			string fever = BattleUI + "/BattlePotionWindow/Widget/Potion/Fever";
			fightUntil(() => active(fever + "/Border/IconFever"));
			Assert.True(EnemyManager.Instance.IsRemainBoss());

			// The fever starts: the hard stage's mission to use it once is done.
			click(fever);
			Assert.True(StageManager.Instance.IsClearMissionFever);
		}

		[Fact]
		public void ARevivalWithoutDiamondsIsRefusedAndOffersTheShop()
		{
			toStage("poorhero", "Pim", hard: true);
			Assert.True(Engine.StepUntil(() => active(ResultUI + "/StageFailedWindow"), 10000));

			click(ResultUI + "/StageFailedWindow/Widget/BtnRevival");
			Assert.True(active(MessageBoxPath));
			Assert.True(CharacterManager.Instance.m_PlayerHealth.IsDie);
			Assert.True(active(ResultUI + "/StageFailedWindow"));
		}

		[Fact]
		public void TheFightHitsTheMonstersAndThePlayerDrinksAPotion()
		{
			ServerCharacter character = toStage("fighter", "Fay", c =>
			{
				c.Items.Add(new ServerItem { ItemNo = server.State.NextItemNo(), ItemId = 280001, Size = 3, Pos = 11 });
				c.SkillSlots[0] = 10601;
				c.SkillLevels[10601] = new byte[] { 1, 1, 1 };
			});
			PlayerHealth health = CharacterManager.Instance.m_PlayerHealth;

			// The monsters come and hit; a potion heals and is used up.
			Assert.True(waitUntil(() => health.CurHealth < health.MaxHealth));
			int hp = health.CurHealth;
			click(BattleUI + "/BattlePotionWindow/Widget/Potion/HP");
			Assert.True(health.CurHealth > hp);
			Assert.True(waitUntil(() => InventoryManager.Instance.GetEquipItem(ItemPos.HP).size == 2));
			lock (server.State.Sync)
			{
				Assert.Equal(2, character.Items.Find(i => i.Pos == 11).Size);
			}

			// Attacks take monster health down; the skill strikes and cools down; the magic key and
			// the dash go on with the combo.
			fightUntil(() => EnemyManager.Instance.EnableEnemyList.Exists(e => e.m_EnemyHealth.CurrentHP < e.m_EnemyHealth.MaxHP));
			click(BattleUI + "/BattleSkillWindow/Widget/Skill/Skill01");
			Assert.True(waitUntil(() => GameObject.Find(BattleUI + "/BattleSkillWindow/Widget/Skill/Skill01/CoolTime").GetComponent<UISprite>().fillAmount > 0));
			click(Controls + "/BtnBattle/BtnM");
			click(Controls + "/BtnBattle/BtnD");
		}

		[Fact]
		public void AFriendTakenIntoTheStageFightsBesideThePlayerAndIsRevivedForGold()
		{
			ServerCharacter friend = seedCharacter("buddy", "Bud", 3, 1);
			ServerCharacter character = toTown("leader", "Lea", setup: c =>
			{
				c.ActionPoint = 30;
				c.BattlePoint = 5;
				c.Friends.Add(friend);
				c.Gold = 1500;
			});

			// The briefing's companion button lists the friends; one is picked and comes along.
			openStage(1);
			click(WorldMap + "/StageAssistWindow/BtnFriend");
			string friendBar = WorldMap + "/AccompanyWindow/MyFriends/WrapContent/Friend0";
			Assert.True(waitUntil(() => active(friendBar)));
			Assert.Equal("Bud", label(friendBar + "/LabelCharName"));
			click(friendBar);
			click(WorldMap + "/AccompanyWindow/BtnOK");
			Assert.True(active(WorldMap + "/StageAssistWindow/Friend/FriendInfo"));
			startStage();

			GameObject ai = GameObject.FindWithTag("AIPlayer");
			Assert.Equal("Bud", ai.GetComponent<FriendData>().CharacterName);
			string info = BattleUI + "/BattleAccompanyWindow/Widget/Grid/AccompanyFriend";
			Assert.True(active(info + "/Info"));
			Assert.True(waitUntil(() => EnemyManager.Instance.EnableEnemyList.Exists(e => e.m_EnemyHealth.CurrentHP < e.m_EnemyHealth.MaxHP)));

			// The monsters it strikes turn on it and strike it too.
			PlayerHealth friendHealth = ai.GetComponent<PlayerHealth>();
			Assert.True(waitUntil(() => friendHealth.CurHealth < friendHealth.MaxHealth));

			// Blows take the friend down; the revive button shows in place of its health.
			friendHealth.AdjustCurrentHealth(-friendHealth.CurHealth, null);
			Assert.True(waitUntil(() => active(info + "/BtnRevive")));
			click(info + "/BtnRevive");
			Assert.True(waitUntil(() => !ai.GetComponent<PlayerHealth>().IsDie));
			Assert.False(active(info + "/BtnRevive"));
			lock (server.State.Sync)
			{
				Assert.Equal(500, character.Gold);
			}
		}

		[Fact]
		public void TheAttackBuffIsFreeOnceADayAndTheExperienceBuffCostsDiamonds()
		{
			ServerCharacter character = toTown("buffer", "Buf", setup: c =>
			{
				c.ActionPoint = 30;
				c.BattlePoint = 5;
				account("buffer").Dia = 2500;
			});
			openStage(1);
			click(WorldMap + "/StageAssistWindow/Buff1");
			click(WorldMap + "/StageAssistWindow/Buff4");
			startStage();
			Assert.True(active(BattleUI + "/BattleBuffWindow/Widget/MisstionBuff01"));
			Assert.True(active(BattleUI + "/BattleBuffWindow/Widget/MisstionBuff04"));
			Assert.False(active(BattleUI + "/BattleBuffWindow/Widget/MisstionBuff02"));
			lock (server.State.Sync)
			{
				Assert.Equal(500, account("buffer").Dia);
				Assert.True(character.DailyBuffAttackUsed);
			}
		}

		[Fact]
		public void WithoutBattlePointsTheStageOffersARechargeForDiamonds()
		{
			ServerCharacter character = toTown("charger", "Cha", setup: c =>
			{
				c.ActionPoint = 30;
				account("charger").Dia = 25;
			});
			openStage(1);
			Assert.False(active(WorldMap + "/QuickButtonWindow"));
			click(MessageBoxPath + "/BtnYes");
			Assert.True(waitUntil(() => ActionPointManager.Instance.CurrentBP == 10));
			lock (server.State.Sync)
			{
				Assert.Equal(5, account("charger").Dia);
				Assert.Null(character.Stage);
			}

			click(WorldMap + "/ChapterInfoWindow/StageList/WrapContent/Stage1/BtnReady");
			startStage();
			Assert.Equal("Ch01_S01", LoadingManager.loadedLevelName);
		}

		[Fact]
		public void WithoutActionPointsNoStageStarts()
		{
			ServerCharacter character = toTown("tired", "Tia", setup: c => c.BattlePoint = 5);
			openStage(1);
			Assert.True(active(MessageBoxPath + "/BtnYes"));
			Assert.False(active(WorldMap + "/QuickButtonWindow"));
			lock (server.State.Sync)
			{
				Assert.Null(character.Stage);
			}
		}

		[Fact]
		public void SpentPointsAreFullAgainOnceTheServersWaitHasPassed()
		{
			server.State.PointRefillSeconds = 2;
			ServerCharacter character = toStage("waiter", "Wai", c => c.BattlePoint = 1);
			Assert.Equal(0, ActionPointManager.Instance.CurrentBP);

			// Given up and back on the world map, the stage offers a recharge, turned down.
			click(BattleUI + "/BattleSettingWindow/Widget/BtnSetting");
			click(BattleUI + "/BattlePauseWindow/Widget/BtnQuit");
			click(MessageBoxPath + "/BtnYes");
			click(ClearWindow + "/Buttons/WorldMap/BtnGoWorldMap");
			Assert.True(waitUntil(() => UIManagerSingleton<WorldMapUIManager>.IsCreated && !UIManagerSingleton<StageResultUIManager>.IsCreated));
			click(WorldMap + "/WorldMapWindow/Chapters/Chapter01");
			click(WorldMap + "/ChapterInfoWindow/StageList/WrapContent/Stage1/BtnReady");
			click(MessageBoxPath + "/BtnNo");

			// Once the server's wait has passed the points are full again: the stage starts.
			Assert.True(waitUntil(() => ActionPointManager.Instance.CurrentBP == 10 && ActionPointManager.Instance.CurrentAP == 60));
			click(WorldMap + "/ChapterInfoWindow/StageList/WrapContent/Stage1/BtnReady");
			startStage();
			lock (server.State.Sync)
			{
				Assert.Equal(10 - 1, character.BattlePoint);
				Assert.Equal(60 - 5, character.ActionPoint);
			}
			Assert.Equal(9, ActionPointManager.Instance.CurrentBP);
		}

		[Fact]
		public void TwoFriendsFightTheRaidBossInOneRoomToItsRewards()
		{
			ServerCharacter character, bea;
			using (OtherPlayer other = toRaid(out character, out bea))
			{
				EnemyHealth boss = GameObject.Find("Ch20_S01/RaidManager/Boss_GoblinChief").GetComponent<EnemyHealth>();
				Assert.Equal(1500, (int)boss.MaxHP);

				// Rai's blows and Bea's, new characters of the raid's level, take the boss down; its
				// end reaches both, and Bea's cards are dealt as Rai's. The boss struck back at them;
				// Rai's screen showed Bea hurt.
				PlayerHealth beaHealth = GameObject.FindWithTag("MultiPlayer").GetComponent<PlayerHealth>();
				bool beaHurt = false;
				for (int i = 0; i < 100 && server.State.DungeonRooms.Values.First().BossHp > 0; i++)
				{
					click(BtnAttack);
					other.Send(Handlers.REQUEST_DUNGEONROOM_ATTACK, blow(bea.Id, 2011, 0f, 0f, 0));
					other.Receive(Handlers.REQUEST_DUNGEONROOM_ATTACK);
					beaHurt |= beaHealth.CurHealth < beaHealth.MaxHealth;
				}
				other.Receive(Handlers.RESULT_RAID_DUNGEON_END);
				SFSObject deal = SFSObject.NewInstance();
				deal.PutInt("1", 200101);
				deal.PutByte("2", 0);
				Assert.True(other.Request(Handlers.QUEST_REWARD, deal).GetSFSArray("1").Size() > 0);
				Assert.NotNull(other.Take(Handlers.RESULT_MONSTER_SENDDATA));
				Assert.True(beaHurt);

				// The raid's end leads to its reward cards.
				Assert.True(waitUntil(() => touchable(Cards + "/Card0/Back")));
				Assert.Equal(0, (int)boss.CurrentHP);
				click(Cards + "/Card0/Back");
				Assert.True(waitUntil(() => active(ResultUI + "/StageRewardWindow/Widget/BtnViewResult")));
				click(ResultUI + "/StageRewardWindow/Widget/BtnViewResult");
				Assert.True(waitUntil(() => active(ClearWindow + "/StageClear")));
				lock (server.State.Sync)
				{
					Assert.Equal(4, character.BattlePoint);
					Assert.Equal(4, bea.BattlePoint);
					Assert.Null(character.Stage);
				}

				// The raid's experience is a level up; Rai has left the room, and the town follows.
				Assert.True(waitUntil(() => UIManagerSingleton<LevelUpUIManager>.IsCreated));
				click("UI Root/LevelUp UI/LevelUpWindow/Widget/Buttons/BtnClose");
				Assert.Equal(character.Id, other.Receive(Handlers.RESULT_OUT_DUNGEON_USER).GetInt("1"));
				click(ClearWindow + "/Buttons/Town/BtnGoTown");
				Assert.True(waitUntil(() => LoadingManager.LevelIsTown && !LoadingManager.IsVisible));
				Assert.Equal(MultiDungeonManager.DungeonType.None, MultiDungeonManager.Instance.DGType);
			}
		}

		[Fact]
		public void InTheRaidRoomEachSeesTheOthersMovesBlowsAndTheBossHurt()
		{
			ServerCharacter character, bea;
			using (OtherPlayer other = toRaid(out character, out bea))
			{
				// Bea walks: her character goes there on Rai's screen.
				Transform beaOnScreen = GameObject.FindWithTag("MultiPlayer").transform;
				SFSObject move = SFSObject.NewInstance();
				move.PutInt("1", bea.Id);
				move.PutIntArray("2", new[] { 2000, 0, -1000 });
				move.PutByte("3", 1);
				other.Send(Handlers.REQUEST_DUNGEONROOM_MOVE_USER, move);
				Assert.True(waitUntil(() => Vector3.Distance(beaOnScreen.position, new Vector3(2f, beaOnScreen.position.y, -1f)) < 0.3f));

				// Rai walks with the stick: Bea is told.
				Player.Program.Run("drag \"" + Controls + "/Joystick\" 100 0 20");
				Assert.Equal(character.Id, other.Receive(Handlers.REQUEST_DUNGEONROOM_MOVE_USER).GetInt("1"));

				// Bea's blow hurts the boss on Rai's screen; Rai's blows reach Bea.
				EnemyHealth boss = GameObject.Find("Ch20_S01/RaidManager/Boss_GoblinChief").GetComponent<EnemyHealth>();
				other.Send(Handlers.REQUEST_DUNGEONROOM_ATTACK, blow(bea.Id, 2011, 2f, -1f, 0));
				Assert.True(waitUntil(() => boss.CurrentHP < boss.MaxHP));
				click(BtnAttack);
				click(Controls + "/BtnBattle/BtnD");
				Func<ISFSObject, bool> byRai = m => new ByteArray(m.GetByteArray(m.ContainsKey("1") ? "1" : "s").Bytes).ReadInt() == character.Id;
				Assert.True(waitUntil(() => other.Take(Handlers.REQUEST_DUNGEONROOM_ATTACK, byRai) != null));
			}
		}

		[Fact]
		public void ARaidInvitationIsTurnedDownThenAcceptedIntoTheLeadersParty()
		{
			ServerCharacter bea = seedCharacter("raidlead", "Bea", 2, 1);
			ServerCharacter character = toTown("invited", "Ivy", setup: c =>
			{
				c.BattlePoint = 5;
				c.Friends.Add(bea);
				bea.Friends.Add(c);
			});
			using (var other = new OtherPlayer(server, bea))
			{
				// Bea opens a raid room and invites Ivy: the town's raid button offers it, and Ivy says no.
				SFSObject create = SFSObject.NewInstance();
				create.PutInt("1", 200101);
				create.PutInt("2", 3);
				int room = other.Request(Handlers.REQUEST_CREATE_DUNGEON_DAILY, create).GetInt("1");
				SFSObject invite = SFSObject.NewInstance();
				invite.PutInt("1", character.UserId);
				invite.PutInt("2", character.Id);
				Assert.Equal(Handlers.SUCCESS, other.Request(Handlers.REQUEST_DUNGEON_DAILY_FRIEND, invite).GetByte("0"));
				string raidButton = "UI Root/Town UI/TownWindow/BtnRaidInvite";
				Assert.True(waitUntil(() => active(raidButton)));
				click(raidButton);
				click(MessageBoxPath + "/BtnNo");
				Assert.Equal(character.Id, other.Receive(Handlers.RESULT_DUNGEON_INVITE_REJECT).GetInt("1"));
				Assert.False(active(raidButton));

				// Asked again, Ivy says yes: the world map shows Bea's party with Ivy in the second place.
				Assert.Equal(Handlers.SUCCESS, other.Request(Handlers.REQUEST_DUNGEON_DAILY_FRIEND, invite).GetByte("0"));
				Assert.True(waitUntil(() => active(raidButton)));
				click(raidButton);
				click(MessageBoxPath + "/BtnYes");
				string members = WorldMap + "/PartyWindow/Members/";
				Assert.True(waitUntil(() => UIManagerSingleton<WorldMapUIManager>.IsCreated && active(WorldMap + "/PartyWindow")));
				Engine.Step(5);
				Assert.Equal("Bea", label(members + "Member0/PartyMemberData/LabelCharName"));
				Assert.Equal("Ivy", label(members + "Member1/PartyMemberData/LabelCharName"));
				Assert.True(active(WorldMap + "/PartyQuickButtonWindow/LabelWait"));
				lock (server.State.Sync)
				{
					Assert.Equal(2, server.State.DungeonRooms[room].Members.Count);
				}
			}
		}

		// ---- steps ----

		/// <summary>
		/// Rai (the screen) and Bea (a plain client), friends and online, go into the raid: Rai opens
		/// the party from the world map and invites Bea, who accepts; Rai starts and both load.
		/// </summary>
		OtherPlayer toRaid(out ServerCharacter character, out ServerCharacter bea)
		{
			ServerCharacter friend = bea = seedCharacter("raidmate", "Bea", 2, 1);
			character = toTown("raider", "Rai", setup: c =>
			{
				c.BattlePoint = 5;
				c.ClearQuest(10101, 1);
				c.Friends.Add(friend);
				friend.Friends.Add(c);
				friend.Level = 2;
				friend.BattlePoint = 5;
			});
			var other = new OtherPlayer(server, bea);

			// The raid's stage opens the party; the second place invites Bea, who is online and
			// turns it down: the place is free again. Invited again, she comes into the room: the
			// place shows her.
			openWorldMap();
			click(WorldMap + "/WorldMapWindow/Contents/Raid");
			click(WorldMap + "/ChapterInfoWindow/StageList/WrapContent/Stage1/BtnReady");
			Assert.True(active(WorldMap + "/PartyWindow"));
			string place = WorldMap + "/PartyWindow/Members/Member1";
			SFSObject answer = inviteToRaid(other);
			other.Send(Handlers.REQUEST_DUNGEON_DAILY_REJECT_INVITE, answer);
			Assert.True(waitUntil(() => label(place + "/LabelWaiting") == "Empty"));
			answer = inviteToRaid(other);
			ISFSObject joined = other.Request(Handlers.REQUEST_DUNGEON_DAILY_ACCEPT_INVITE, answer);
			Assert.Equal(Handlers.SUCCESS, joined.GetByte("0"));
			Assert.Equal(1, joined.GetInt("2"));
			Assert.True(waitUntil(() => label(place + "/PartyMemberData/LabelCharName") == "Bea" && label(place + "/LabelWaiting") == ""));

			// The leader starts: both load the raid's scene, where Bea stands beside Rai.
			click(WorldMap + "/PartyQuickButtonWindow/BtnStart");
			Assert.Equal(200101, other.Receive(Handlers.RESULT_DUNGEON_LOAD).GetInt("2"));
			other.Send(Handlers.REQUEST_DUNGEON_LOAD_COMPLETE);
			Assert.True(waitUntil(() => MultiDungeonManager.Instance.IsDungeonPlaying && LoadingManager.loadedLevelName == "Ch20_S01" && !LoadingManager.IsVisible));
			Assert.Equal("Bea", GameObject.FindWithTag("MultiPlayer").GetComponent<FriendData>().CharacterName);
			return other;
		}

		/// <summary>The party's second place invites Bea, who gets the invitation: the answer to it, as the town sends it.</summary>
		SFSObject inviteToRaid(OtherPlayer bea)
		{
			click(WorldMap + "/PartyWindow/Members/Member1/BtnInviteFriend");
			string row = WorldMap + "/PartyInviteWindow/Friends/WrapContent/Friend0";
			Assert.True(waitUntil(() => active(row) && label(row + "/LabelCharName") == "Bea"));
			Assert.Equal("Warrior", label(row + "/LabelJob"));
			// The toggle reads Invite; its Invited label shows once it is on.
			UILabel invited = GameObject.Find(row + "/ToggleInvite/LabelInvited").GetComponent<UILabel>();
			Assert.Equal(("Invite", "Invited", 0f), (label(row + "/ToggleInvite/Label"), invited.text, invited.alpha));
			click(row + "/ToggleInvite");
			Assert.Equal(1f, invited.alpha);
			ISFSObject invite = bea.Receive(Handlers.RESULT_DUNGEON_REQUEST_FRIEND);
			Assert.Equal("Rai", invite.GetUtfString("5"));
			SFSObject answer = SFSObject.NewInstance();
			answer.PutInt("1", invite.GetInt("1"));
			answer.PutInt("2", invite.GetInt("2"));
			answer.PutUtfString("3", invite.GetUtfString("3"));
			answer.PutUtfString("4", invite.GetUtfString("4"));
			return answer;
		}

		/// <summary>An attack as the dungeon sends it: the attacker, the attack (a combo's plays its motion), where it stood, and the monsters reached.</summary>
		static SFSObject blow(int cid, int attackId, float x, float z, params short[] monsters)
		{
			var data = new ByteArray();
			data.WriteInt(cid);
			data.WriteInt(attackId);
			data.WriteByte(1);
			data.WriteFloat(0f);
			data.WriteFloat(x);
			data.WriteFloat(z);
			data.WriteFloat(0f);
			foreach (short monster in monsters) data.WriteShort(monster);
			SFSObject attack = SFSObject.NewInstance();
			attack.PutByteArray("1", data);
			return attack;
		}

		/// <summary>
		/// A character (a knight unless job names another class) with points to spend enters the town
		/// and starts the first story stage from the world map (the hard one with hard); the stage is
		/// loaded and its start animation over.
		/// </summary>
		ServerCharacter toStage(string accountName, string name, Action<ServerCharacter> setUp = null, bool hard = false, byte job = 1)
		{
			ServerCharacter character = toTown(accountName, name, job, setup: c =>
			{
				c.ActionPoint = 30;
				c.BattlePoint = 5;
				// A hard stage opens once its normal one is cleared.
				if (hard) c.ClearQuest(10101, 1);
				if (setUp != null) setUp(c);
			});
			openStage(1, hard);
			startStage();
			return character;
		}

		/// <summary>The world map's first chapter (its hard stages with hard) and the briefing of a stage.</summary>
		void openStage(int stage, bool hard = false)
		{
			openWorldMap();
			click(WorldMap + "/WorldMapWindow/Chapters/Chapter01");
			if (hard) click(WorldMap + "/ChapterInfoWindow/ToggleHard");
			click(WorldMap + "/ChapterInfoWindow/StageList/WrapContent/Stage" + stage + "/BtnReady");
		}

		/// <summary>The town's world map button; the map is open.</summary>
		void openWorldMap()
		{
			click("UI Root/Town UI/TownWindow/BtnWorldMap");
			Assert.True(waitUntil(() => UIManagerSingleton<WorldMapUIManager>.IsCreated));
			Engine.Step(5);
		}

		/// <summary>The briefing's start button; the stage is loaded and its start animation over.</summary>
		void startStage()
		{
			click(WorldMap + "/QuickButtonWindow/BtnStart");
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName.StartsWith("Ch") && !LoadingManager.IsVisible && !StageManager.Instance.TimePause));
		}

		/// <summary>Presses the attack button until the condition holds (at most 100 presses).</summary>
		static void fightUntil(Func<bool> condition)
		{
			for (int i = 0; i < 100 && !condition(); i++)
			{
				if (active(BtnAttack)) Player.Program.Run("click " + BtnAttack);
				else Engine.Step(Player.Program.SettleFrames);
			}
			Assert.True(condition());
		}

		/// <summary>Active and its collider on, so a touch reaches it.</summary>
		static bool touchable(string path)
		{
			GameObject go = GameObject.Find(path);
			return go != null && go.activeInHierarchy && UICamera.IsTouchable(go);
		}
	}
}

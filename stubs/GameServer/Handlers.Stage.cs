// Plain stand-in for the game's SmartFox server: the stages' handlers. A stage costs the quest's
// action and battle points (QuestData) when it starts; a cleared stage deals the quest's reward cards
// (QuestDropCardData), of which the player picks, and pays the quest's experience and gold with the
// gold picked up; the character levels up by its job's experience table (CharStatusData). Potions,
// revivals and the battle point recharge are paid from the character's items, diamonds and gold.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Handlers
	{
		public const string BATTLE_POINT_CHARGING = "23";
		public const string ITEM_USE_GAME = "24";
		public const string ITEM_USE_FEATHERS = "25";
		public const string QUEST_START = "65";
		public const string QUEST_REWARD = "66";
		public const string QUEST_END = "67";
		public const string FRIEND_ACCOMPANY_LIST = "95";

		/// <summary>The chapters of the day dungeon, the hidden dungeon and the time circles (the client's QuestDungeonType).</summary>
		public const int DAY_DUNGEON_CHAPTER = 30, HIDDEN_CHAPTER = 40, TIME_CIRCLE_CHAPTER = 50;

		/// <summary>The basis of the start buffs' diamonds (BasisType.QUEST_START_BUFF_DIA, by the buff's number).</summary>
		public const int QUEST_START_BUFF_DIA = 21;

		private void registerStage()
		{
			Set(QUEST_START, QuestStart);
			Set(QUEST_REWARD, QuestReward);
			Set(QUEST_END, QuestEnd);
			Set(ITEM_USE_GAME, ItemUseGame);
			Set(ITEM_USE_FEATHERS, ItemUseFeathers);
			Set(BATTLE_POINT_CHARGING, BattlePointCharging);
			Set(FRIEND_ACCOMPANY_LIST, FriendAccompanyList);
		}

		/// <summary>
		/// Request "1" quest id, "2".."5" the start buffs (1 each one taken), "6"/"7" a friend's user and character id.
		/// Reply "1" the most gold the stage drops, "2" item boxes, "3" hidden stage (0), "4".."7" the
		/// action and battle points left with their refill times, "8" the friend who comes along
		/// (DCharBattleInfo), "9" the diamonds. FAIL for an unknown quest, too few points or diamonds for
		/// the buffs, a friend who is not one or a hidden dungeon without its key (which the start uses up).
		/// </summary>
		public ISFSObject QuestStart(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			Dictionary<string, string> quest = Tables.Find("QuestData", "quest_id", request.GetInt("1"));
			if (character == null || quest == null)
			{
				return Fail();
			}
			character.RefillPoints(session.Account, state.NowMillis());
			int ap = quest.Int("action_point"), bp = quest.Int("battle_point");
			bool isHidden = quest.Int("chapt_no") == HIDDEN_CHAPTER;
			if (character.ActionPoint < ap || character.BattlePoint < bp || (isHidden && character.HiddenDungeonKey != quest.Int("quest_id")))
			{
				return Fail();
			}
			ServerCharacter friend = request.GetInt("7") == 0 ? null : character.Friends.Find(f => f.Id == request.GetInt("7"));
			if (request.GetInt("7") != 0 && friend == null)
			{
				return Fail();
			}
			// The start buffs: attack, defence and health are free once a day, the rest cost their
			// diamonds (basis QUEST_START_BUFF_DIA by the buff).
			bool[] wanted = Enumerable.Range(2, 4).Select(k => request.ContainsKey(k.ToString()) && request.GetByte(k.ToString()) == 1).ToArray();
			bool[] free = { !character.DailyBuffAttackUsed, !character.DailyBuffDefenseUsed, !character.DailyBuffHealthUsed, false };
			int buffDia = Enumerable.Range(0, 4).Where(i => wanted[i] && !free[i]).Sum(i => Tables.Basis(QUEST_START_BUFF_DIA, i + 1));
			if (!session.Account.PayDia(buffDia))
			{
				return Fail();
			}
			character.DailyBuffAttackUsed |= wanted[0];
			character.DailyBuffDefenseUsed |= wanted[1];
			character.DailyBuffHealthUsed |= wanted[2];
			if (isHidden) character.HiddenDungeonKey = 0;
			character.SpendPoints(state, session.Account, ap, bp);
			character.Stage = new StagePlay { QuestId = quest.Int("quest_id"), MaxGold = quest.Int("gold") };

			SFSObject reply = Success();
			reply.PutInt("1", character.Stage.MaxGold);
			reply.PutByte("2", 1);
			reply.PutByte("3", 0);
			reply.PutInt("4", character.ActionPoint);
			reply.PutLong("5", character.ActionPointTime);
			reply.PutInt("6", character.BattlePoint);
			reply.PutLong("7", character.BattlePointTime);
			if (friend != null)
			{
				reply.PutSFSObject("8", battleInfo(friend));
			}
			reply.PutInt("9", session.Account.Dia);
			return reply;
		}

		/// <summary>
		/// Request "1" quest id, "2" the card picked (1-based; 0 to deal the cards). Dealing: reply "1"
		/// the cards (DCharQuestReward, face down) and "4" the picks. A pick: reply "2" the reward on the
		/// card, "3" the diamonds, "4" the picks left; a pick past the free ones costs the table's
		/// diamonds. FAIL when no stage of that quest was played or no pick is left.
		/// </summary>
		public ISFSObject QuestReward(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			StagePlay stage = character == null ? null : character.Stage;
			if (stage == null || stage.QuestId != request.GetInt("1"))
			{
				return Fail();
			}
			SFSObject reply = Success();
			if (request.GetByte("2") == 0)
			{
				stage.Cards.Clear();
				foreach (Dictionary<string, string> row in Tables.Where("QuestDropCardData", "quest_id", stage.QuestId))
				{
					stage.Cards.Insert(state.Random.Next(stage.Cards.Count + 1), (row, false));
				}
				stage.Picks = state.FreeRewardPicks;
				SFSArray cards = SFSArray.NewInstance();
				foreach (var card in stage.Cards)
				{
					cards.AddSFSObject(rewardObject(card.row, false));
				}
				reply.PutSFSArray("1", cards);
				reply.PutShort("4", stage.Picks);
				return reply;
			}
			int index = stage.Cards.FindIndex(c => !c.picked);
			if (index < 0)
			{
				return Fail();
			}
			if (stage.Picks <= 0)
			{
				int price = Tables.Basis(20) << -stage.Picks;
				if (!session.Account.PayDia(price))
				{
					return Result(NOT_ENOUGHT_CASH);
				}
			}
			stage.Cards[index] = (stage.Cards[index].row, true);
			stage.Picks--;
			reply.PutByte("2", (byte)stage.Cards[index].row.Int("seq"));
			reply.PutInt("3", session.Account.Dia);
			reply.PutShort("4", stage.Picks);
			return reply;
		}

		/// <summary>
		/// Request "1" quest id, "2" gold picked up, "3".."5" the missions, "6" the stars. The stage pays
		/// its experience, its gold with the gold picked up (at most the stage's) and the rewards of the
		/// cards picked; the clear, the stage's monsters (its rows of MonsterManageData) and the experience
		/// count for its progress (Progress), with the time circles and the day dungeon; a main stage cleared with three stars opens the hidden dungeon. Reply "1" the
		/// character's update (CharUpdateData, with its level, experience and points), "2" the card rewards, "5"
		/// the experience and "6" the gold gained, "19" the hidden dungeon's key (its quest, 0 for none).
		/// FAIL when no stage of that quest was played.
		/// </summary>
		public ISFSObject QuestEnd(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			StagePlay stage = character == null ? null : character.Stage;
			if (stage == null || stage.QuestId != request.GetInt("1"))
			{
				return Fail();
			}
			Dictionary<string, string> quest = Tables.Find("QuestData", "quest_id", stage.QuestId);
			character.Stage = null;

			var changes = new ItemChanges(character);
			SFSArray rewards = SFSArray.NewInstance();
			foreach (var card in stage.Cards)
			{
				if (!card.picked) continue;
				character.Give(state, session.Account, card.row.Int("gift_type"), card.row.Int("gift"), card.row.Int("item_count"), changes);
				rewards.AddSFSObject(giftObject(card.row));
			}
			int gold = quest.Int("gold") + Math.Min(Math.Max(request.GetInt("2"), 0), stage.MaxGold);
			int exp = quest.Int("exppoint");
			character.Gold += gold;
			int chapter = quest.Int("chapt_no");
			Progress(session, c =>
			{
				c.ClearQuest(stage.QuestId, request.GetByte("6"));
				c.MonsterKills += questMonsters(quest).Count();
				addExp(c, exp);
				// A main stage brings a key of its chapter's time circle, up to the keys it needs
				// (BasisData 77); a time circle played is done for the day; a day dungeon's mode counts as finished.
				if (chapter >= 1 && chapter <= 10) c.TimeCircleCount[chapter - 1] = (byte)Math.Min(c.TimeCircleCount[chapter - 1] + 1, Tables.Basis(77));
				else if (chapter == TIME_CIRCLE_CHAPTER) c.TimeCircleClear[Tables.Basis(78, stage.QuestId) - 1] = true;
				else if (chapter == DAY_DUNGEON_CHAPTER) c.DailyQuestMode = Math.Max(c.DailyQuestMode, (byte)quest.Int("quest_mode"));
			});
			// A main stage cleared with three stars opens the way to the hidden dungeon.
			Dictionary<string, string> hidden = Tables.Find("QuestData", "chapt_no", HIDDEN_CHAPTER);
			if (chapter >= 1 && chapter <= 10 && hidden != null && request.GetByte("6") == 3)
			{
				character.HiddenDungeonKey = hidden.Int("quest_id");
			}

			SFSObject update = CharUpdate(character, session.Account, changes);
			update.PutShort("4", character.Level);
			update.PutInt("5", character.Exp);
			update.PutInt("8", character.ActionPoint);
			update.PutLong("9", character.ActionPointTime);
			update.PutInt("10", character.BattlePoint);
			update.PutLong("11", character.BattlePointTime);
			SFSObject reply = Success();
			reply.PutSFSObject("1", update);
			reply.PutSFSArray("2", rewards);
			reply.PutInt("5", exp);
			reply.PutInt("6", gold);
			reply.PutInt("19", character.HiddenDungeonKey);
			return reply;
		}

		/// <summary>
		/// Request "1" the potion worn (HP or MP slot) drunk in battle; one of it is used up. Reply "1"
		/// the item change. FAIL when no such potion is worn.
		/// </summary>
		public ISFSObject ItemUseGame(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			ServerItem potion = character == null ? null : character.Items.Find(i => i.ItemId == request.GetInt("1") && (i.Pos == 11 || i.Pos == 12));
			if (potion == null)
			{
				return Fail();
			}
			var changes = new ItemChanges(character);
			character.TakeItem(potion, 1, changes);
			SFSObject reply = Success();
			reply.PutSFSArray("1", changes.ToArray());
			return reply;
		}

		/// <summary>
		/// Request "1" the use (StageFailedWindow.E_FeatherType: 1 revive, 2 give up, 3 revive a friend
		/// with gold, 4 with diamonds). A revival costs the table's diamonds (a friend's, its gold).
		/// Reply "2" the diamonds, "3" the gold. Too few: NOT_ENOUGHT_CASH or NOT_ENOUGHT_GOLD.
		/// </summary>
		public ISFSObject ItemUseFeathers(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			if (character == null)
			{
				return Fail();
			}
			byte use = request.GetByte("1");
			int dia = use == 1 ? Tables.Basis(42) : use == 4 ? Tables.Basis(64) : 0;
			int gold = use == 3 ? Tables.Basis(43) : 0;
			if (session.Account.Dia < dia)
			{
				return Result(NOT_ENOUGHT_CASH);
			}
			if (character.Gold < gold)
			{
				return Result(NOT_ENOUGHT_GOLD);
			}
			session.Account.Dia -= dia;
			character.Gold -= gold;
			SFSObject reply = Success();
			reply.PutInt("2", session.Account.Dia);
			reply.PutInt("3", character.Gold);
			return reply;
		}

		/// <summary>
		/// Fills the battle points for the table's diamonds. Reply "1" the points, "2" their refill time,
		/// "3" the diamonds. Too few diamonds: NOT_ENOUGHT_CASH.
		/// </summary>
		public ISFSObject BattlePointCharging(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			int price = Tables.Basis(40);
			if (character == null)
			{
				return Fail();
			}
			if (!session.Account.PayDia(price))
			{
				return Result(NOT_ENOUGHT_CASH);
			}
			character.BattlePoint = Math.Max(character.BattlePoint, Tables.Basis(53));
			character.BattlePointTime = 0;
			SFSObject reply = Success();
			reply.PutInt("1", character.BattlePoint);
			reply.PutLong("2", character.BattlePointTime);
			reply.PutInt("3", session.Account.Dia);
			return reply;
		}

		/// <summary>
		/// Request "1" the page of the character's friends (or "2" of the game's companions, none here).
		/// Reply "1" the friends who can come along (DFriendAccInfo), "2" when another page follows;
		/// for the companions "3" (and "4").
		/// </summary>
		public ISFSObject FriendAccompanyList(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			if (character == null)
			{
				return Fail();
			}
			SFSObject reply = Success();
			if (!request.ContainsKey("1"))
			{
				reply.PutSFSArray("3", SFSArray.NewInstance());
				return reply;
			}
			int page = Math.Max(request.GetByte("1"), (byte)1);
			SFSArray list = SFSArray.NewInstance();
			foreach (ServerCharacter friend in character.Friends.Skip((page - 1) * FRIENDS_PER_PAGE).Take(FRIENDS_PER_PAGE))
			{
				SFSObject o = SFSObject.NewInstance();
				o.PutInt("1", friend.UserId);
				o.PutInt("2", friend.Id);
				o.PutUtfString("3", friend.Name);
				o.PutByte("4", friend.Job);
				o.PutShort("5", friend.Level);
				o.PutUtfString("6", string.Empty);
				o.PutUtfString("7", string.Empty);
				o.PutLong("8", 0);
				o.PutByte("9", 0);
				list.AddSFSObject(o);
			}
			reply.PutSFSArray("1", list);
			if (character.Friends.Count > page * FRIENDS_PER_PAGE)
			{
				reply.PutByte("2", 1);
			}
			return reply;
		}

		/// <summary>The rows of MonsterManageData that place a quest's monsters: its chapter's, stage's and mode's.</summary>
		private static IEnumerable<Dictionary<string, string>> questMonsters(Dictionary<string, string> quest)
		{
			return Tables.Rows("MonsterManageData").Where(r => r.Int("chapt") == quest.Int("chapt_no") && r.Int("stage") == quest.Int("stage_no")
				&& r.Int("quest_mode") == quest.Int("quest_mode"));
		}

		/// <summary>Experience within the level; each level's need is the job's row of CharStatusData.</summary>
		private static void addExp(ServerCharacter character, int exp)
		{
			character.Exp += exp;
			while (true)
			{
				Dictionary<string, string> row = Tables.Rows("CharStatusData").Find(r => r.Int("job") == character.Job && r.Int("level") == character.Level);
				int need = row.Int("exppoint");
				if (row == null || need <= 0 || character.Exp < need) return;
				character.Exp -= need;
				character.Level++;
			}
		}

		/// <summary>A card as DCharQuestReward reads it: "1" the reward's seq, "2" the gift, "3" opened.</summary>
		private static SFSObject rewardObject(Dictionary<string, string> row, bool opened)
		{
			SFSObject o = SFSObject.NewInstance();
			o.PutByte("1", (byte)row.Int("seq"));
			o.PutSFSObject("2", giftObject(row));
			o.PutByte("3", (byte)(opened ? 1 : 0));
			return o;
		}

		/// <summary>A reward table's row as DGiftObject reads it.</summary>
		private static SFSObject giftObject(Dictionary<string, string> row)
		{
			SFSObject o = SFSObject.NewInstance();
			o.PutByte("1", (byte)row.Int("gift_type"));
			o.PutInt("2", row.Int("gift"));
			o.PutByte("3", (byte)row.Int("gift_option"));
			o.PutShort("4", (short)row.Int("item_count"));
			return o;
		}
	}
}

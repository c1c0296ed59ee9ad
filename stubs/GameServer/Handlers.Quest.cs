// Plain stand-in for the game's SmartFox server: the world map's and the main mission's handlers. The
// character's quest progress (QUEST_INFO) is computed from the quests it cleared and the game's quest
// table; the day dungeon (DAILY_QUEST_INFO) is the day of the server's clock. Its main mission is the
// first of the mission table whose reward it has not taken (MAIN_MISSION_REWARD takes it); a change of
// its progress (Progress, e.g. a stage cleared) is pushed (RESULT_MAIN_MISSION, ACHIEVE_NEW,
// RESULT_STORY_BOOK_OPEN).
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace GameServer
{
	public partial class Handlers
	{
		public const string QUEST_INFO = "64";
		public const string DAILY_QUEST_INFO = "90";
		public const string MAIN_MISSION_REWARD = "80";
		public const string RESULT_MAIN_MISSION = "81";

		/// <summary>E_CompleteType of a mission or achievement.</summary>
		public const byte PROGRESSING = 0, STAND_BY_REWARD = 1, RECEIVED_REWARD = 2;

		private void registerQuest()
		{
			Set(QUEST_INFO, QuestInfo);
			Set(DAILY_QUEST_INFO, DailyQuestInfo);
			Set(MAIN_MISSION_REWARD, MainMissionReward);
		}

		/// <summary>
		/// The playing character's progress: "1" its quest info (DCharQuestInfo: "1" furthest main
		/// quest cleared in the first mode, "2" in the second, "3" day dungeon mode finished, "4" quest
		/// played last, "5".."7" start buffs used today, "8" time circles entered today, "9" their keys),
		/// "2" per chapter and mode of the table with a clear, the stages' clears, stars and clears today
		/// (DCharQuestDetail). FAIL with no character playing.
		/// </summary>
		public ISFSObject QuestInfo(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			if (character == null)
			{
				return Fail();
			}
			List<QuestRow> quests = state.Quests();
			SFSObject info = SFSObject.NewInstance();
			info.PutInt("1", furthestCleared(character, quests, 1));
			info.PutInt("2", furthestCleared(character, quests, 2));
			info.PutByte("3", character.DailyQuestMode);
			info.PutInt("4", character.LastQuestId);
			info.PutByte("5", (byte)(character.DailyBuffAttackUsed ? 1 : 0));
			info.PutByte("6", (byte)(character.DailyBuffDefenseUsed ? 1 : 0));
			info.PutByte("7", (byte)(character.DailyBuffHealthUsed ? 1 : 0));
			info.PutByteArray("8", new ByteArray(Array.ConvertAll(character.TimeCircleClear, c => (byte)(c ? 1 : 0))));
			info.PutByteArray("9", new ByteArray((byte[])character.TimeCircleCount.Clone()));

			SFSArray details = SFSArray.NewInstance();
			var chapters = new List<(byte, byte)>();
			foreach (QuestRow quest in quests)
			{
				if (character.QuestClears.ContainsKey(quest.Id) && !chapters.Contains((quest.Chapter, quest.Mode))) chapters.Add((quest.Chapter, quest.Mode));
			}
			foreach ((byte chapter, byte mode) in chapters)
			{
				List<QuestRow> stages = quests.FindAll(q => q.Chapter == chapter && q.Mode == mode);
				int count = 0;
				foreach (QuestRow stage in stages) count = Math.Max(count, stage.Stage);
				byte[] clears = new byte[count], stars = new byte[count], daily = new byte[count];
				foreach (QuestRow stage in stages)
				{
					QuestClear clear;
					if (stage.Stage < 1 || !character.QuestClears.TryGetValue(stage.Id, out clear)) continue;
					clears[stage.Stage - 1] = clear.Count;
					stars[stage.Stage - 1] = clear.Stars;
					daily[stage.Stage - 1] = clear.DailyCount;
				}
				SFSObject detail = SFSObject.NewInstance();
				detail.PutByte("1", chapter);
				detail.PutByte("2", mode);
				detail.PutByteArray("3", new ByteArray(clears));
				detail.PutByteArray("4", new ByteArray(stars));
				detail.PutByteArray("5", new ByteArray(daily));
				details.AddSFSObject(detail);
			}
			SFSObject reply = Success();
			reply.PutSFSObject("1", info);
			reply.PutSFSArray("2", details);
			return reply;
		}

		/// <summary>"1" the day dungeon's stage today (Monday 1 .. Sunday 7), "2" when it ends (next midnight, milliseconds since 1970 UTC).</summary>
		public ISFSObject DailyQuestInfo(Session session, ISFSObject request)
		{
			DateTime now = state.Clock();
			SFSObject reply = Success();
			reply.PutByte("1", (byte)(now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)now.DayOfWeek));
			reply.PutLong("2", (long)(now.Date.AddDays(1).ToUniversalTime() - DateTime.UnixEpoch).TotalMilliseconds);
			return reply;
		}

		/// <summary>
		/// The playing character's main mission, if it is done: its gifts are given and the next
		/// mission begins. FAIL when it is not done (or none is left). Reply "1" what the character got
		/// (CharUpdateData), "2" the next mission's id, "3" its progress, "4" its E_CompleteType, "5"
		/// the gifts (DGiftObject).
		/// </summary>
		public ISFSObject MainMissionReward(Session session, ISFSObject request)
		{
			Account account = session.Account;
			ServerCharacter character = account.Playing;
			var done = character == null ? default : MainMission(character);
			if (done.state != STAND_BY_REWARD)
			{
				return Fail();
			}
			var changes = new ItemChanges(character);
			SFSArray gifts = SFSArray.NewInstance();
			foreach (int[] gift in done.mission.Gifts)
			{
				character.Give(state, account, gift[0], gift[1], gift[3], changes);
				gifts.AddSFSObject(GiftObject(gift[0], gift[1], gift[2], gift[3]));
			}
			character.MainMissionsRewarded.Add(done.mission.Id);
			var next = MainMission(character);
			SFSObject reply = Success();
			reply.PutSFSObject("1", CharUpdate(character, account, changes));
			reply.PutInt("2", next.mission == null ? 0 : next.mission.Id);
			reply.PutShort("3", next.progress);
			reply.PutByte("4", next.state);
			reply.PutSFSArray("5", gifts);
			return reply;
		}

		/// <summary>
		/// The character's main mission: the first of the table (by seq) whose reward it has not
		/// taken, with its progress and E_CompleteType (a stage mission is done once its quest is
		/// cleared); the last one, taken, with the progress it reached, when every reward is; none
		/// for an empty table.
		/// </summary>
		public (MainMissionRow mission, short progress, byte state) MainMission(ServerCharacter character)
		{
			List<MainMissionRow> missions = state.MainMissions();
			MainMissionRow mission = missions.Find(m => !character.MainMissionsRewarded.Contains(m.Id)) ?? (missions.Count == 0 ? null : missions[missions.Count - 1]);
			if (mission == null)
			{
				return (null, 0, RECEIVED_REWARD);
			}
			bool taken = character.MainMissionsRewarded.Contains(mission.Id);
			short progress = (short)(mission.IsStageClear && character.QuestClears.ContainsKey(mission.Comp) ? 1 : 0);
			int goal = mission.IsStageClear ? 1 : mission.Comp;
			return (mission, progress, taken ? RECEIVED_REWARD : progress >= goal ? STAND_BY_REWARD : PROGRESSING);
		}

		/// <summary>
		/// Runs a change of the playing character's progress (a stage cleared, a level reached, ...)
		/// and pushes what it changed: RESULT_MAIN_MISSION ("1" progress, "2" E_CompleteType) when
		/// its main mission moved, ACHIEVE_NEW when an achievement became ready to claim,
		/// RESULT_STORY_BOOK_OPEN when a story book page became its own.
		/// </summary>
		public void Progress(Session session, Action<ServerCharacter> change)
		{
			ServerCharacter character = session.Account.Playing;
			if (character == null) return;
			var mission = MainMission(character);
			List<int> ready = readyAchievements(character);
			List<int> books = ownedBooks(character);
			change(character);
			var now = MainMission(character);
			if (now.mission?.Id == mission.mission?.Id && (now.progress != mission.progress || now.state != mission.state))
			{
				SFSObject push = Success();
				push.PutShort("1", now.progress);
				push.PutByte("2", now.state);
				session.SendExtension(RESULT_MAIN_MISSION, push);
			}
			if (readyAchievements(character).Exists(id => !ready.Contains(id)))
			{
				session.SendExtension(ACHIEVE_NEW, Success());
			}
			if (ownedBooks(character).Exists(book => !books.Contains(book)))
			{
				session.SendExtension(RESULT_STORY_BOOK_OPEN, Success());
			}
		}

		/// <summary>A gift as DGiftObject reads it: "1" E_GiftType, "2" gift, "3" option, "4" count.</summary>
		public static SFSObject GiftObject(int giftType, int gift, int option, int count)
		{
			SFSObject o = SFSObject.NewInstance();
			o.PutByte("1", (byte)giftType);
			o.PutInt("2", gift);
			o.PutByte("3", (byte)option);
			o.PutShort("4", (short)count);
			return o;
		}

		/// <summary>The main quest of that mode cleared furthest on (by chapter, then stage), 0 for none.</summary>
		private static int furthestCleared(ServerCharacter character, List<QuestRow> quests, byte mode)
		{
			QuestRow furthest = null;
			foreach (QuestRow quest in quests)
			{
				if (!quest.IsMain || quest.Mode != mode || !character.QuestClears.ContainsKey(quest.Id)) continue;
				if (furthest == null || quest.Chapter > furthest.Chapter || (quest.Chapter == furthest.Chapter && quest.Stage > furthest.Stage)) furthest = quest;
			}
			return furthest == null ? 0 : furthest.Id;
		}
	}
}

// Plain stand-in for the game's SmartFox server: the world map's handlers. The character's quest
// progress (QUEST_INFO) is computed from the quests it cleared and the game's quest table; the day
// dungeon (DAILY_QUEST_INFO) is the day of the server's clock.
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

		private void registerQuest()
		{
			Set(QUEST_INFO, QuestInfo);
			Set(DAILY_QUEST_INFO, DailyQuestInfo);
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

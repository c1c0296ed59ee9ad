// Plain stand-in for the game's SmartFox server: the achievements' handlers. Each achievement's progress
// is computed from the character's state (level, quests cleared, the counts it keeps); one whose goal is
// reached waits for its reward, which ACHIEVE_REWARD puts in the gift box once.
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Handlers
	{
		public const string ACHIEVE_LIST = "75";
		public const string ACHIEVE_REWARD = "76";
		public const string ACHIEVE_NEW = "77";

		private void registerAchievement()
		{
			Set(ACHIEVE_LIST, AchieveList);
			Set(ACHIEVE_REWARD, AchieveReward);
		}

		/// <summary>"1": every achievement of the table as DUserAchieve reads it ("1" id, "2" progress, "3" E_CompleteType). FAIL with no character playing.</summary>
		public ISFSObject AchieveList(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			if (character == null)
			{
				return Fail();
			}
			SFSArray list = SFSArray.NewInstance();
			foreach (AchieveRow achieve in state.Achieves())
			{
				var now = achieveProgress(character, achieve);
				SFSObject o = SFSObject.NewInstance();
				o.PutInt("1", achieve.Id);
				o.PutShort("2", now.progress);
				o.PutByte("3", now.state);
				list.AddSFSObject(o);
			}
			SFSObject reply = Success();
			reply.PutSFSArray("1", list);
			return reply;
		}

		/// <summary>
		/// Request "1" the achievement's id: its gift goes to the account's gift box. FAIL for an
		/// achievement not done or whose reward was taken.
		/// </summary>
		public ISFSObject AchieveReward(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			AchieveRow achieve = character == null || !request.ContainsKey("1") ? null : state.Achieves().Find(a => a.Id == request.GetInt("1"));
			if (achieve == null || achieveProgress(character, achieve).state != STAND_BY_REWARD)
			{
				return Fail();
			}
			character.AchievesRewarded.Add(achieve.Id);
			SendGift(session.Account, "Achievement reward", achieve.GiftType, achieve.Gift, achieve.ItemCount);
			return Success();
		}

		/// <summary>JOIN_GAME_MAP "4": whether an achievement waits for its reward.</summary>
		private byte hasNewAchieve(ServerCharacter character)
		{
			return (byte)(readyAchievements(character).Count > 0 ? 1 : 0);
		}

		/// <summary>The achievements that wait for their reward.</summary>
		private List<int> readyAchievements(ServerCharacter character)
		{
			return state.Achieves().FindAll(a => achieveProgress(character, a).state == STAND_BY_REWARD).ConvertAll(a => a.Id);
		}

		/// <summary>
		/// An achievement's progress (up to its goal) and E_CompleteType: a level or a stage is done
		/// once reached (goal 1), a count once it reaches comp1 (stages cleared today for a daily one).
		/// </summary>
		private static (short progress, byte state) achieveProgress(ServerCharacter character, AchieveRow achieve)
		{
			int progress, goal = achieve.Comp1;
			switch (achieve.Type)
			{
				case AchieveRow.CHAR_LEVEL: progress = character.Level >= achieve.Comp1 ? 1 : 0; goal = 1; break;
				case AchieveRow.STAGE_CLEAR: progress = character.QuestClears.ContainsKey(achieve.Comp1) ? 1 : 0; goal = 1; break;
				case AchieveRow.MONSTER_COUNT: progress = character.MonsterKills; break;
				case AchieveRow.ITEM_UPGRADE: progress = character.ItemUpgrades; break;
				case AchieveRow.STAGE_CLEAR_COUNT:
					progress = 0;
					foreach (QuestClear clear in character.QuestClears.Values) progress += achieve.Category == AchieveRow.DAILY ? clear.DailyCount : clear.Count;
					break;
				default: progress = 0; break;
			}
			progress = Math.Min(progress, goal);
			byte done = character.AchievesRewarded.Contains(achieve.Id) ? RECEIVED_REWARD : progress >= goal ? STAND_BY_REWARD : PROGRESSING;
			return ((short)progress, done);
		}
	}
}

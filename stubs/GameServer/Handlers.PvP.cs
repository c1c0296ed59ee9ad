// Plain stand-in for the game's SmartFox server: the tag match's handlers. A match request waits in
// the queue until another player asks for a match; the two are matched into
// the tag match's quest (the first quest of the tag match's chapter, 29), and the match goes on as
// the client's MultiDungeonManager expects it: both ready (the items taken along are used), the
// stage loads on both, and the fight starts once both have loaded it.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Handlers
	{
		public const string REQUEST_MATCH_PVPTAG = "187";
		public const string RESULT_DUNGEON_MATCH_PVP = "199";
		public const string RESULT_DUNGEON_LOAD_PVP = "200";
		public const string REQUEST_DUNGEON_LOAD_COMPLETE_PVP = "201";
		public const string REQUEST_CONSUME_CASHITEM_PVP = "203";

		/// <summary>The tag match's chapter (QuestDungeonType.PVP_DUNGEON).</summary>
		const int TAG_MATCH_CHAPTER = 29;

		private void registerPvP()
		{
			Set(REQUEST_MATCH_PVPTAG, MatchPvPTag);
			Set(REQUEST_CONSUME_CASHITEM_PVP, ConsumeCashItemPvP);
			Set(REQUEST_DUNGEON_LOAD_COMPLETE_PVP, DungeonLoadCompletePvP);
		}

		/// <summary>
		/// Request "1" characters per team, "2" VIP, "3"/"4" a friend's character and user id, "5".."7"
		/// the items taken along; each team here is the player's own character. With a player waiting,
		/// both get
		/// RESULT_DUNGEON_MATCH_PVP: "1" the quest, "2" characters per team, "3" the teams' characters
		/// ("12,34": each team's own character first), "4" the characters as GetMultiCharacterData reads
		/// them, each known by its place in "3" (1, 2, ...). Otherwise the player waits. FAIL when the
		/// player waits or plays a match already.
		/// </summary>
		public ISFSObject MatchPvPTag(Session session, ISFSObject request)
		{
			state.TagMatchQueue.RemoveAll(w => !state.Users.ContainsValue(w));
			if (session.Account.Playing == null || state.TagMatchQueue.Contains(session) || state.TagMatches.Exists(m => m.Players.Contains(session)))
			{
				return Fail();
			}
			Session other = state.TagMatchQueue.FirstOrDefault();
			if (other == null)
			{
				state.TagMatchQueue.Add(session);
				return Success();
			}
			state.TagMatchQueue.Remove(other);
			var match = new TagMatch { Players = { other, session } };
			state.TagMatches.Add(match);

			SFSArray members = SFSArray.NewInstance();
			for (int i = 0; i < match.Players.Count; i++)
			{
				SFSObject o = member(match.Players[i]);
				int[] app = o.GetIntArray("app");
				app[0] = i + 1;
				o.PutIntArray("app", app);
				o.PutInt("pi", i + 1);
				members.AddSFSObject(o);
			}
			SFSObject found = Success();
			found.PutInt("1", Tables.Rows("QuestData").Find(q => q.Int("chapt_no") == TAG_MATCH_CHAPTER).Int("quest_id"));
			found.PutInt("2", 1);
			found.PutUtfString("3", string.Join(",", match.Players.Select(p => p.Account.Playing.Id)));
			found.PutSFSArray("4", members);
			foreach (Session player in match.Players)
			{
				player.SendExtension(RESULT_DUNGEON_MATCH_PVP, found);
			}
			return Success();
		}

		/// <summary>
		/// Request "1".."3" 1 for each item used (attack, defence, health). Reply "1" the diamonds. Once
		/// both are ready, both get RESULT_DUNGEON_LOAD_PVP: "1" each character's room place ("1"), its
		/// place in the match ("2") and health ("3", 0: as it starts). FAIL out of a match.
		/// </summary>
		public ISFSObject ConsumeCashItemPvP(Session session, ISFSObject request)
		{
			TagMatch match = state.TagMatches.Find(m => m.Players.Contains(session));
			if (match == null)
			{
				return Fail();
			}
			match.Ready.Add(session);
			SFSObject reply = Success();
			reply.PutInt("1", session.Account.Dia);
			session.SendExtension(REQUEST_CONSUME_CASHITEM_PVP, reply);
			if (match.Ready.Count == match.Players.Count)
			{
				SFSArray places = SFSArray.NewInstance();
				for (int i = 0; i < match.Players.Count; i++)
				{
					SFSObject o = SFSObject.NewInstance();
					o.PutInt("1", i);
					o.PutInt("2", i + 1);
					o.PutInt("3", 0);
					places.AddSFSObject(o);
				}
				SFSObject load = Success();
				load.PutSFSArray("1", places);
				foreach (Session player in match.Players)
				{
					player.SendExtension(RESULT_DUNGEON_LOAD_PVP, load);
				}
			}
			return null;
		}

		/// <summary>
		/// The stage is loaded. No reply until both have loaded it; then both get "1" the match's random
		/// seed. FAIL out of a match.
		/// </summary>
		public ISFSObject DungeonLoadCompletePvP(Session session, ISFSObject request)
		{
			TagMatch match = state.TagMatches.Find(m => m.Players.Contains(session));
			if (match == null)
			{
				return Fail();
			}
			match.Loaded.Add(session);
			if (match.Loaded.Count == match.Players.Count && !match.Started)
			{
				match.Started = true;
				SFSObject start = Success();
				start.PutInt("1", state.Random.Next());
				foreach (Session player in match.Players)
				{
					player.SendExtension(REQUEST_DUNGEON_LOAD_COMPLETE_PVP, start);
				}
			}
			return null;
		}
	}

	public partial class ServerState
	{
		/// <summary>The players waiting for a tag match, and the matches found.</summary>
		public readonly List<Session> TagMatchQueue = new List<Session>();
		public readonly List<TagMatch> TagMatches = new List<TagMatch>();
	}

	/// <summary>A tag match: its players in team order, those ready and those that have loaded the stage.</summary>
	public class TagMatch
	{
		public readonly List<Session> Players = new List<Session>();
		public readonly HashSet<Session> Ready = new HashSet<Session>();
		public readonly HashSet<Session> Loaded = new HashSet<Session>();
		public bool Started;
	}
}

// Plain stand-in for the game's SmartFox server: friends. Each character keeps its friends, the
// requests sent to it wait in the server's list until the character accepts or refuses them, and
// friend points go to the friend's gift box. The replies carry DFriendInfo and DCharBattleInfo as
// the friend screens and the profile read them.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class ServerState
	{
		private int lastFriendRequestSeq;

		/// <summary>Friend requests waiting for their answer.</summary>
		public readonly List<FriendRequest> FriendRequests = new List<FriendRequest>();

		/// <summary>Friend points one gift gives, and the hours before the same friend can get the next.</summary>
		public int FriendPointGift = 10;
		public int FriendPointHours = 24;

		public int NextFriendRequestSeq()
		{
			return ++lastFriendRequestSeq;
		}

		/// <summary>The character of that account number and id, or null.</summary>
		public ServerCharacter FindCharacter(int uid, int cid)
		{
			return Accounts.Values.SelectMany(a => a.Characters).FirstOrDefault(c => c.UserId == uid && c.Id == cid);
		}

		/// <summary>Whether a user online plays the character.</summary>
		public bool IsOnline(ServerCharacter character)
		{
			return Users.Values.Any(s => s.Account != null && s.Account.Playing == character);
		}
	}

	public class FriendRequest
	{
		public int Seq;
		public ServerCharacter From;
		public ServerCharacter To;
	}

	public partial class ServerCharacter
	{
		public readonly List<ServerCharacter> Friends = new List<ServerCharacter>();

		/// <summary>When friend points can next go to a friend, by the friend's account number (ms since 1970).</summary>
		public readonly Dictionary<int, long> FriendPointUnlock = new Dictionary<int, long>();
	}

	public partial class Handlers
	{
		public const string FRIEND_SEARCH = "27";
		public const string FRIEND_REQUEST = "28";
		public const string FRIEND_REQUEST_LIST = "29";
		public const string FRIEND_REQUEST_PROC = "30";
		public const string FRIEND_INFO = "31";
		public const string FRIEND_INFO_BY_NAME = "32";
		public const string FRIEND_LIST = "33";
		public const string FRIEND_DELETE = "34";
		public const string FRIEND_RANDOM = "35";
		public const string REQUEST_NORMAL_CHAR_INFO = "136";
		public const string FRIEND_POINT_SEND = "223";

		public const byte ALREADY_FRIEND = 27;

		/// <summary>Friends a list page holds (FriendManager.COUNT_OF_FRIEND_PER_PAGE).</summary>
		public const int FRIENDS_PER_PAGE = 5;

		private void registerFriend()
		{
			Set(FRIEND_SEARCH, FriendSearch);
			Set(FRIEND_REQUEST, FriendRequestSend);
			Set(FRIEND_REQUEST_LIST, FriendRequestList);
			Set(FRIEND_REQUEST_PROC, FriendRequestProc);
			Set(FRIEND_INFO, FriendInfo);
			Set(FRIEND_INFO_BY_NAME, FriendInfo);
			Set(FRIEND_LIST, FriendList);
			Set(FRIEND_DELETE, FriendDelete);
			Set(FRIEND_RANDOM, FriendRandom);
			Set(REQUEST_NORMAL_CHAR_INFO, NormalCharInfo);
			Set(FRIEND_POINT_SEND, FriendPointSend);
		}

		/// <summary>
		/// Request "1" name. Reply "1": the character of that name (not the asker's own), absent
		/// when there is none.
		/// </summary>
		public ISFSObject FriendSearch(Session session, ISFSObject request)
		{
			ServerCharacter me = session.Account.Playing;
			ServerCharacter found = state.FindCharacter(request.GetUtfString("1"));
			SFSObject reply = Success();
			if (found != null && found != me)
			{
				reply.PutSFSObject("1", friendInfo(me, found, 0));
			}
			return reply;
		}

		/// <summary>
		/// Request "1" account number and "2" character id, or "3" name. ALREADY_FRIEND to a
		/// friend, ALREADY_EXISTS while a request between the two waits, FAIL for nobody or oneself.
		/// Reply "1", "2": whom the request went to.
		/// </summary>
		public ISFSObject FriendRequestSend(Session session, ISFSObject request)
		{
			ServerCharacter me = session.Account.Playing;
			ServerCharacter to = request.ContainsKey("3") ? state.FindCharacter(request.GetUtfString("3"))
				: state.FindCharacter(request.GetInt("1"), request.GetInt("2"));
			if (me == null || to == null || to == me)
			{
				return Fail();
			}
			if (me.Friends.Contains(to))
			{
				return Result(ALREADY_FRIEND);
			}
			if (state.FriendRequests.Any(r => (r.From == me && r.To == to) || (r.From == to && r.To == me)))
			{
				return Result(ALREADY_EXISTS);
			}
			state.FriendRequests.Add(new FriendRequest { Seq = state.NextFriendRequestSeq(), From = me, To = to });
			SFSObject reply = Success();
			reply.PutInt("1", to.UserId);
			reply.PutInt("2", to.Id);
			return reply;
		}

		/// <summary>Reply "1": the requests sent to the playing character, each with its seq under "0".</summary>
		public ISFSObject FriendRequestList(Session session, ISFSObject request)
		{
			ServerCharacter me = session.Account.Playing;
			SFSArray list = SFSArray.NewInstance();
			foreach (FriendRequest r in state.FriendRequests.Where(r => r.To == me))
			{
				list.AddSFSObject(friendInfo(me, r.From, r.Seq));
			}
			SFSObject reply = Success();
			reply.PutSFSArray("1", list);
			return reply;
		}

		/// <summary>
		/// Request "1" seq of a request sent to the playing character, "2" 1 to accept, 0 to refuse.
		/// Accepting makes the two friends. Reply "1", "2" as asked.
		/// </summary>
		public ISFSObject FriendRequestProc(Session session, ISFSObject request)
		{
			int seq = request.GetInt("1");
			byte accept = request.GetByte("2");
			FriendRequest found = state.FriendRequests.FirstOrDefault(r => r.Seq == seq && r.To == session.Account.Playing);
			if (found == null)
			{
				return Fail();
			}
			state.FriendRequests.Remove(found);
			if (accept == 1 && !found.To.Friends.Contains(found.From))
			{
				found.To.Friends.Add(found.From);
				found.From.Friends.Add(found.To);
			}
			SFSObject reply = Success();
			reply.PutInt("1", seq);
			reply.PutByte("2", accept);
			return reply;
		}

		/// <summary>
		/// Request "1" page (from 1). Reply "1" the friends of that page, "2" how many there are,
		/// "3" 1 while a next page follows.
		/// </summary>
		public ISFSObject FriendList(Session session, ISFSObject request)
		{
			ServerCharacter me = session.Account.Playing;
			int page = request.ContainsKey("1") ? request.GetByte("1") : 1;
			List<ServerCharacter> friends = me != null ? me.Friends : new List<ServerCharacter>();
			SFSArray list = SFSArray.NewInstance();
			foreach (ServerCharacter friend in friends.Skip((page - 1) * FRIENDS_PER_PAGE).Take(FRIENDS_PER_PAGE))
			{
				list.AddSFSObject(friendInfo(me, friend, 0));
			}
			SFSObject reply = Success();
			reply.PutSFSArray("1", list);
			reply.PutByte("2", (byte)friends.Count);
			reply.PutByte("3", (byte)(friends.Count > page * FRIENDS_PER_PAGE ? 1 : 0));
			return reply;
		}

		/// <summary>
		/// Request "1" account number, "2" character id of a friend. A day's deletes are limited
		/// (FAIL when none are left). Reply "1", "2" as asked.
		/// </summary>
		public ISFSObject FriendDelete(Session session, ISFSObject request)
		{
			ServerCharacter me = session.Account.Playing;
			ServerCharacter friend = state.FindCharacter(request.GetInt("1"), request.GetInt("2"));
			if (me == null || friend == null || !me.Friends.Contains(friend) || session.Account.FriendDeletesLeft == 0)
			{
				return Fail();
			}
			me.Friends.Remove(friend);
			friend.Friends.Remove(me);
			session.Account.FriendDeletesLeft--;
			SFSObject reply = Success();
			reply.PutInt("1", friend.UserId);
			reply.PutInt("2", friend.Id);
			return reply;
		}

		/// <summary>Reply "1": up to a page of characters of other accounts that are neither friends nor asked yet, in random order.</summary>
		public ISFSObject FriendRandom(Session session, ISFSObject request)
		{
			ServerCharacter me = session.Account.Playing;
			SFSArray list = SFSArray.NewInstance();
			IEnumerable<ServerCharacter> others = state.Accounts.Values.Where(a => a != session.Account).SelectMany(a => a.Characters)
				.Where(c => me == null || (!me.Friends.Contains(c) && !state.FriendRequests.Any(r => r.From == me && r.To == c)));
			foreach (ServerCharacter other in others.OrderBy(c => Random.Shared.Next()).Take(FRIENDS_PER_PAGE))
			{
				list.AddSFSObject(friendInfo(me, other, 0));
			}
			SFSObject reply = Success();
			reply.PutSFSArray("1", list);
			return reply;
		}

		/// <summary>
		/// FRIEND_INFO: request "1" account number, "2" character id; FRIEND_INFO_BY_NAME: "1" name.
		/// Reply "1": the character as DCharBattleInfo reads it; FAIL for nobody.
		/// </summary>
		public ISFSObject FriendInfo(Session session, ISFSObject request)
		{
			ServerCharacter c = request.ContainsKey("2") ? state.FindCharacter(request.GetInt("1"), request.GetInt("2"))
				: state.FindCharacter(request.GetUtfString("1"));
			if (c == null)
			{
				return Fail();
			}
			SFSObject reply = Success();
			reply.PutSFSObject("1", battleInfo(c));
			return reply;
		}

		/// <summary>
		/// Request "1" name. Reply "1" account number, "2" character id, "3" name, "4" picture,
		/// "5" level, "6" job, "7" league grade, "8" 1 when a friend of the asker; FAIL for nobody.
		/// </summary>
		public ISFSObject NormalCharInfo(Session session, ISFSObject request)
		{
			ServerCharacter c = state.FindCharacter(request.GetUtfString("1"));
			if (c == null)
			{
				return Fail();
			}
			ServerCharacter me = session.Account.Playing;
			SFSObject reply = Success();
			reply.PutInt("1", c.UserId);
			reply.PutInt("2", c.Id);
			reply.PutUtfString("3", c.Name);
			reply.PutUtfString("4", string.Empty);
			reply.PutInt("5", c.Level);
			reply.PutInt("6", c.Job);
			reply.PutByte("7", 0);
			reply.PutByte("8", (byte)(me != null && me.Friends.Contains(c) ? 1 : 0));
			return reply;
		}

		/// <summary>
		/// Request "1" the friend's account number, "2" the sender's name. The friend's account gets
		/// a gift of friend points (the name as its text; the friend, online, is told); the same friend can get the next after
		/// the set hours; a LINE friend who plays counts as a friend. FAIL to a non-friend or before
		/// then. Reply "1": when the next can go.
		/// </summary>
		public ISFSObject FriendPointSend(Session session, ISFSObject request)
		{
			ServerCharacter me = session.Account.Playing;
			int fuid = request.GetInt("1");
			ServerCharacter friend = me == null ? null : me.Friends.FirstOrDefault(f => f.UserId == fuid) ?? lineFriendCharacter(session, fuid);
			long now = state.NowMillis();
			long unlock;
			if (friend == null || (me.FriendPointUnlock.TryGetValue(fuid, out unlock) && unlock > now))
			{
				return Fail();
			}
			unlock = now + (long)TimeSpan.FromHours(state.FriendPointHours).TotalMilliseconds;
			me.FriendPointUnlock[fuid] = unlock;
			SendGift(state.AccountOf(fuid), request.GetUtfString("2"), GIFT_FP, state.FriendPointGift, 0);
			SFSObject reply = Success();
			reply.PutLong("1", unlock);
			return reply;
		}

		/// <summary>As DFriendInfo reads it: "0" request seq, "1" account number ... "10" when friend points can next go to it.</summary>
		private SFSObject friendInfo(ServerCharacter me, ServerCharacter c, int seq)
		{
			long unlock = 0;
			if (me != null) me.FriendPointUnlock.TryGetValue(c.UserId, out unlock);
			SFSObject o = SFSObject.NewInstance();
			o.PutInt("0", seq);
			o.PutInt("1", c.UserId);
			o.PutInt("2", c.Id);
			o.PutUtfString("3", c.Name);
			o.PutByte("4", c.Job);
			o.PutShort("5", c.Level);
			o.PutUtfString("6", c.GuildName ?? string.Empty);
			o.PutUtfString("7", string.Empty);
			o.PutByte("8", (byte)(state.IsOnline(c) ? 1 : 0));
			o.PutLong("9", 0);
			o.PutLong("10", unlock);
			return o;
		}

		/// <summary>As DCharBattleInfo reads it: "1" account number ... "13" skills in the slots, "14" worn items, "15" skill levels.</summary>
		private SFSObject battleInfo(ServerCharacter c)
		{
			SFSObject o = SFSObject.NewInstance();
			o.PutInt("1", c.UserId);
			o.PutInt("2", c.Id);
			o.PutUtfString("3", c.Name);
			o.PutByte("4", c.Job);
			o.PutByte("5", c.Gender);
			o.PutShort("6", c.Level);
			o.PutInt("7", c.Face);
			o.PutInt("8", c.Hair);
			o.PutByte("9", c.HairColor);
			for (int i = 0; i < 4; i++)
			{
				o.PutInt((10 + i).ToString(), c.SkillSlots[i]);
			}
			SFSArray items = SFSArray.NewInstance();
			foreach (ServerItem item in c.Items.Where(i => i.IsWorn))
			{
				items.AddSFSObject(ItemObject(c, item));
			}
			o.PutSFSArray("14", items);
			o.PutSFSArray("15", skillLevels(c));
			return o;
		}
	}
}

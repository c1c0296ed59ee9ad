// Plain stand-in for the game's SmartFox server: the LINE messages, which the game sends only while
// signed in to LINE (LineGameManager). Each carries the LINE access token, which names the user and
// its LINE friends (the LINE sign-in stand-in's token, read here in place of asking LINE); a friend
// plays when an account of its LINE id has a character. An invitation locks the invited LINE key
// for a day and uses one of the day's invitations (RESULT_USER_DAILY_CALC "1"); a timeline post is
// kept on the account.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>LINE keys invited, with when each can be invited again (ms since 1970).</summary>
		public readonly Dictionary<string, long> LineInviteLocks = new Dictionary<string, long>();

		/// <summary>How many LINE friends the account has invited (the invitation rewards count them).</summary>
		public int LineInvites;

		/// <summary>What the account posted on its LINE timeline: the post's type (E_LineTimeLineType) and text.</summary>
		public readonly List<(byte type, string text)> LineTimeline = new List<(byte, string)>();
	}

	/// <summary>A LINE user as an access token names it: its id, its name and its friends.</summary>
	public class LineUser
	{
		public string Id = "", Name = "";
		public List<LineUser> Friends = new List<LineUser>();
	}

	public partial class Handlers
	{
		public const string LINE_FRIEND_LIST = "220";
		public const string LINE_FRIEND_INVITE = "221";
		public const string LINE_FRIEND_INVITE_LOCK_LIST = "222";
		public const string LINE_TIME_LINE_SEND = "224";

		/// <summary>LINE friends a list page holds.</summary>
		public const int LINE_FRIENDS_PER_PAGE = 10;

		private void registerLine()
		{
			Set(LINE_FRIEND_LIST, LineFriendList);
			Set(LINE_FRIEND_INVITE, LineFriendInvite);
			Set(LINE_FRIEND_INVITE_LOCK_LIST, LineFriendInviteLockList);
			Set(LINE_TIME_LINE_SEND, LineTimeLineSend);
		}

		/// <summary>
		/// Request "1" the access token, "2" page (from 1), "3" 1 for the ranking. The friends (the
		/// ranking: the user too; who plays first, by level, as the server keeps no league score) of the page as DLineFriendInfo
		/// reads them; reply "1" how many friends, "2" the page, "3" 1 while a next page follows, "4" the
		/// user's rank. FAIL for a token that names nobody.
		/// </summary>
		public ISFSObject LineFriendList(Session session, ISFSObject request)
		{
			LineUser user = lineUser(request.GetByteArray("1"));
			if (user == null)
			{
				return Fail();
			}
			int page = request.GetInt("2");
			bool ranking = request.GetByte("3") == 1;
			List<(LineUser line, ServerCharacter character)> rows = user.Friends.Select(f => (f, lineCharacter(f.Id))).ToList();
			if (ranking)
			{
				rows.Add((user, session.Account.Playing));
				rows = rows.OrderBy(r => r.character == null).ThenByDescending(r => r.character == null ? 0 : r.character.Level).ToList();
			}
			SFSArray list = SFSArray.NewInstance();
			for (int i = (page - 1) * LINE_FRIENDS_PER_PAGE; i < Math.Min(rows.Count, page * LINE_FRIENDS_PER_PAGE); i++)
			{
				list.AddSFSObject(lineFriendInfo(session.Account.Playing, rows[i].line, rows[i].character, ranking ? i + 1 : 0));
			}
			SFSObject reply = Success();
			reply.PutInt("1", user.Friends.Count);
			reply.PutSFSArray("2", list);
			reply.PutByte("3", (byte)(rows.Count > page * LINE_FRIENDS_PER_PAGE ? 1 : 0));
			reply.PutInt("4", ranking ? rows.FindIndex(r => r.line == user) + 1 : 0);
			return reply;
		}

		/// <summary>Request "2" the friend's LINE key. FAIL with no invitation left today or the key still locked. Reply "1": when it unlocks.</summary>
		public ISFSObject LineFriendInvite(Session session, ISFSObject request)
		{
			Account account = session.Account;
			string key = request.GetUtfString("2");
			long now = state.NowMillis(), unlock;
			if (account.LineInvitesLeft == 0 || (account.LineInviteLocks.TryGetValue(key, out unlock) && unlock > now))
			{
				return Fail();
			}
			account.LineInvitesLeft--;
			account.LineInvites++;
			account.LineInviteLocks[key] = now + (long)TimeSpan.FromDays(1).TotalMilliseconds;
			SFSObject reply = Success();
			reply.PutLong("1", account.LineInviteLocks[key]);
			return reply;
		}

		/// <summary>Reply "1" how many friends were invited (the invitation window counts on from it), "2" the keys still locked ("1" key, "2" when it unlocks).</summary>
		public ISFSObject LineFriendInviteLockList(Session session, ISFSObject request)
		{
			SFSArray locks = SFSArray.NewInstance();
			foreach (KeyValuePair<string, long> locked in session.Account.LineInviteLocks)
			{
				if (locked.Value <= state.NowMillis()) continue;
				SFSObject o = SFSObject.NewInstance();
				o.PutUtfString("1", locked.Key);
				o.PutLong("2", locked.Value);
				locks.AddSFSObject(o);
			}
			SFSObject reply = Success();
			reply.PutInt("1", session.Account.LineInvites);
			reply.PutSFSArray("2", locks);
			return reply;
		}

		/// <summary>Request "1" the access token, "2" the post's type, "3" its text: posted on the user's timeline. FAIL for a token that names nobody.</summary>
		public ISFSObject LineTimeLineSend(Session session, ISFSObject request)
		{
			if (lineUser(request.GetByteArray("1")) == null)
			{
				return Fail();
			}
			session.Account.LineTimeline.Add((request.GetByte("2"), request.GetUtfString("3")));
			return Success();
		}

		/// <summary>The character of a LINE friend of the session's LINE login whose account has that number, or null.</summary>
		private ServerCharacter lineFriendCharacter(Session session, int uid)
		{
			LineUser user = lineUser(session.LoginParams.GetByteArray("3"));
			return user == null ? null : user.Friends.Select(f => lineCharacter(f.Id)).FirstOrDefault(c => c != null && c.UserId == uid);
		}

		/// <summary>The character an account of that LINE id plays (its last, else its first), or null when it has none.</summary>
		private ServerCharacter lineCharacter(string lineId)
		{
			Account account;
			if (!state.Accounts.TryGetValue(lineId, out account)) return null;
			return account.Playing ?? account.Characters.FirstOrDefault();
		}

		/// <summary>The user an access token (as the client sends it, encrypted) names, or null when it names nobody.</summary>
		private static LineUser lineUser(ByteArray token)
		{
			try
			{
				LineUser user = JsonSerializer.Deserialize<LineUser>(ClientText(token.Bytes), new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true });
				return user == null || string.IsNullOrEmpty(user.Id) ? null : user;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// As DLineFriendInfo reads it: "1" LINE name, "2" LINE id, "3" picture; for one who plays
		/// "4" account number, "5" character id, "6" name, "7" job, "8" gender, "9" level, "10" league
		/// grade, "11" score, "12" rank, "13" when friend points can next go to it.
		/// </summary>
		private SFSObject lineFriendInfo(ServerCharacter me, LineUser line, ServerCharacter c, int rank)
		{
			SFSObject o = SFSObject.NewInstance();
			o.PutUtfString("1", line.Name);
			o.PutUtfString("2", line.Id);
			o.PutUtfString("3", string.Empty);
			o.PutInt("12", rank);
			if (c == null) return o;
			long unlock = 0;
			if (me != null) me.FriendPointUnlock.TryGetValue(c.UserId, out unlock);
			o.PutInt("4", c.UserId);
			o.PutInt("5", c.Id);
			o.PutUtfString("6", c.Name);
			o.PutByte("7", c.Job);
			o.PutByte("8", c.Gender);
			o.PutShort("9", c.Level);
			o.PutByte("10", 0);
			o.PutInt("11", 0);
			o.PutLong("13", unlock);
			return o;
		}
	}
}

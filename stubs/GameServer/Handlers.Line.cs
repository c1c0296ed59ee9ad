// Plain stand-in for the game's SmartFox server: the LINE messages, which the game sends only while
// signed in to LINE (LineGameManager). The server knows no LINE accounts, so no character is a LINE
// friend of another; an invitation locks the invited LINE key for a day and uses one of the day's
// invitations (RESULT_USER_DAILY_CALC "1").
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>LINE keys invited, with when each can be invited again (ms since 1970).</summary>
		public readonly Dictionary<string, long> LineInviteLocks = new Dictionary<string, long>();
	}

	public partial class Handlers
	{
		public const string LINE_FRIEND_LIST = "220";
		public const string LINE_FRIEND_INVITE = "221";
		public const string LINE_FRIEND_INVITE_LOCK_LIST = "222";
		public const string LINE_TIME_LINE_SEND = "224";

		private void registerLine()
		{
			Set(LINE_FRIEND_LIST, LineFriendList);
			Set(LINE_FRIEND_INVITE, LineFriendInvite);
			Set(LINE_FRIEND_INVITE_LOCK_LIST, LineFriendInviteLockList);
			Set(LINE_TIME_LINE_SEND, (session, request) => Success());
		}

		/// <summary>Request "2" page, "3" 1 for the ranking. Reply "1" how many, "2" the friends (none known), "3" no next page, "4" the asker's rank.</summary>
		public ISFSObject LineFriendList(Session session, ISFSObject request)
		{
			SFSObject reply = Success();
			reply.PutInt("1", 0);
			reply.PutSFSArray("2", SFSArray.NewInstance());
			reply.PutByte("3", 0);
			reply.PutInt("4", 1);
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
			account.LineInviteLocks[key] = now + (long)TimeSpan.FromDays(1).TotalMilliseconds;
			SFSObject reply = Success();
			reply.PutLong("1", account.LineInviteLocks[key]);
			return reply;
		}

		/// <summary>Reply "1" invitations left today, "2" the keys still locked ("1" key, "2" when it unlocks).</summary>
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
			reply.PutInt("1", session.Account.LineInvitesLeft);
			reply.PutSFSArray("2", locks);
			return reply;
		}
	}
}

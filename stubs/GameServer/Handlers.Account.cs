// Plain stand-in for the game's SmartFox server: the account's own messages. The device's push
// registration (PUSH_REGISTERED, PUSH_UNREGISTERED), the client's reports sent as the session ping
// ("270"), and the VIP level and exp, pushed on entering the game and when exp is gained (RESULT_VIP_UPDATE),
// with each level's rewards from the VIP grade table (VipGradeData).
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace GameServer
{
	public partial class Handlers
	{
		public const string RESULT_VIP_UPDATE = "70";
		public const string PUSH_REGISTERED = "78";
		public const string PUSH_UNREGISTERED = "79";
		public const string PLAYER_SESSION_PING = "270";

		private void registerAccount()
		{
			Set(PUSH_REGISTERED, PushRegistered);
			Set(PUSH_UNREGISTERED, PushUnregistered);
			Set(PLAYER_SESSION_PING, SessionPing);
		}

		/// <summary>Request "1" platform (byte: 0 Android, 1 other), "2" the device's push token, encrypted. The account takes pushes from now on.</summary>
		public ISFSObject PushRegistered(Session session, ISFSObject request)
		{
			if (!request.ContainsKey("1") || !request.ContainsKey("2"))
			{
				return Fail();
			}
			session.Account.PushPlatform = request.GetByte("1");
			session.Account.PushToken = request.GetByteArray("2");
			return Success();
		}

		/// <summary>The account takes no more pushes.</summary>
		public ISFSObject PushUnregistered(Session session, ISFSObject request)
		{
			session.Account.PushToken = null;
			return Success();
		}

		/// <summary>Request "1": a report of the client's ("kind,value"), kept with the account; no reply.</summary>
		public ISFSObject SessionPing(Session session, ISFSObject request)
		{
			if (request.ContainsKey("1"))
			{
				session.Account.Reports.Add(request.GetUtfString("1"));
			}
			return null;
		}

		/// <summary>
		/// The account's VIP state as VIPManager reads it: "1" level, "2" exp toward the next,
		/// "3" time the exp keeps growing until (0: not).
		/// </summary>
		private static void pushVip(Session session)
		{
			SFSObject push = Success();
			push.PutInt("1", session.Account.VipLevel);
			push.PutInt("2", session.Account.VipExp);
			push.PutLong("3", 0L);
			session.SendExtension(RESULT_VIP_UPDATE, push);
		}

		/// <summary>
		/// VIP exp for the account: each level's need_exp of the grade table reached raises the
		/// level (0 there: the top level), and the playing character gets the rewards of the level
		/// reached. The account's session is told.
		/// </summary>
		public void GiveVipExp(Account account, int exp)
		{
			account.VipExp += exp;
			while (true)
			{
				Dictionary<string, string> grade = Tables.Rows("VipGradeData").Find(r => r.Int("vip_level") == account.VipLevel);
				if (grade == null || grade.Int("need_exp") == 0 || account.VipExp < grade.Int("need_exp")) break;
				account.VipExp -= grade.Int("need_exp");
				account.VipLevel++;
				Dictionary<string, string> reached = Tables.Rows("VipGradeData").Find(r => r.Int("vip_level") == account.VipLevel);
				for (int i = 1; reached != null && i <= 3; i++)
				{
					giveGift(account, account.Playing, reached.Int("gift_type" + i), reached.Int("gift" + i), reached.Int("item_count" + i));
				}
			}
			Session session = state.SessionOf(account);
			if (session != null) pushVip(session);
		}

		/// <summary>
		/// A gift (the tables' gift_type, gift, item_count) to the account or its character (Give);
		/// with no character playing, only the account's diamonds and friend points are kept.
		/// </summary>
		private void giveGift(Account account, ServerCharacter character, int giftType, int gift, int count)
		{
			if (character != null)
				character.Give(state, account, giftType, gift, count, new ItemChanges(character));
			else if (giftType == 3)
				account.Dia += gift;
			else if (giftType == 4)
				account.FriendPoint += gift;
		}
	}

	public partial class ServerState
	{
		/// <summary>The session of the account's logged-in user; null when it is not online.</summary>
		public Session SessionOf(Account account)
		{
			foreach (Session session in Users.Values)
			{
				if (session.Account == account) return session;
			}
			return null;
		}
	}

	public partial class Account
	{
		/// <summary>The device's push token (encrypted, as sent); null while no pushes are taken.</summary>
		public ByteArray PushToken;
		/// <summary>PUSH_REGISTERED "1": 0 Android, 1 other.</summary>
		public byte PushPlatform;
		/// <summary>The reports the client sent as the session ping, in order ("q,1500": kind and value).</summary>
		public readonly List<string> Reports = new List<string>();
		public int VipLevel;
		public int VipExp;
	}
}

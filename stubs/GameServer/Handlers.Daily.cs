// Plain stand-in for the game's SmartFox server: what is counted by the day. The account's day
// (RESULT_USER_DAILY_CALC: LINE invites and friend deletes left, roulette spins used), the character's login bonus
// (RESULT_CHAR_DAILY_CALC, once a day: the next day of the bonus table's month of the day, whose
// reward goes to the gift box) and the roulette (ROULETTE_USE: a slot of the roulette table, paid
// with friend points or diamonds at the basis table's price, which rises with each spin of the
// day; its prize goes to the gift box; RESULT_ROULETTE tells everyone of a big prize).
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Handlers
	{
		public const string RESULT_USER_DAILY_CALC = "68";
		public const string RESULT_CHAR_DAILY_CALC = "69";
		public const string ROULETTE_USE = "71";
		public const string RESULT_ROULETTE = "72";

		private void registerDaily()
		{
			Set(ROULETTE_USE, RouletteUse);
		}

		/// <summary>
		/// The account's day as its readers take it: "1" LINE invites and "2" friend deletes left
		/// today (LineGameManager, FriendManager), "3" friend point and "4" diamond roulette spins
		/// used today, "6" whether the diamond shop's first-purchase reward was had (DailyCheckManager).
		/// </summary>
		private void pushUserDaily(Session session)
		{
			Account account = session.Account;
			newDay(account);
			SFSObject push = Success();
			push.PutByte("1", account.LineInvitesLeft);
			push.PutByte("2", account.FriendDeletesLeft);
			push.PutShort("3", account.RouletteFPCount);
			push.PutShort("4", account.RouletteDiaCount);
			push.PutByte("6", account.ReceivedDiaShopFirst ? (byte)1 : (byte)0);
			session.SendExtension(RESULT_USER_DAILY_CALC, push);
		}

		/// <summary>A new day starts the account's spin counts again.</summary>
		private void newDay(Account account)
		{
			DateTime today = state.Clock().Date;
			if (account.Day == today) return;
			account.Day = today;
			account.LineInvitesLeft = state.DailyLineInvites;
			account.FriendDeletesLeft = state.DailyFriendDeletes;
			account.RouletteFPCount = 0;
			account.RouletteDiaCount = 0;
		}

		/// <summary>
		/// The character's first entry of the day: the next day of the login bonus (the bonus
		/// table's rows of the day's month, yymm) and its reward into the gift box, then "1" yymm,
		/// "2" the bonus row's id. Nothing the second time the same day, past the month's last row,
		/// nor in a month the table has no rows for.
		/// </summary>
		private void loginBonus(Session session, ServerCharacter character)
		{
			DateTime today = state.Clock().Date;
			List<Dictionary<string, string>> bonus = Tables.Rows("LoginBonusData");
			if (character.BonusDay == today) return;
			int yymm = today.Year % 100 * 100 + today.Month;
			if (character.BonusYYMM != yymm)
			{
				character.BonusYYMM = yymm;
				character.BonusDays = 0;
			}
			Dictionary<string, string> row = bonus.Find(r => r.Int("yymm") == yymm && r.Int("day") == character.BonusDays + 1);
			if (row == null) return;
			character.BonusDay = today;
			character.BonusDays++;
			session.Account.AddGift(state, "Login bonus", row.Int("gift_type"), row.Int("gift"), row.Int("item_count"));
			SFSObject push = Success();
			push.PutInt("1", yymm);
			push.PutInt("2", row.Int("id"));
			session.SendExtension(RESULT_CHAR_DAILY_CALC, push);
		}

		/// <summary>
		/// Request "1": 0 friend points, 1 diamonds. The price is the basis table's (47, 48) plus its
		/// rise (65, 66) for each spin of that kind today; NOT_ENOUGHT_COUNT (friend points) or
		/// NOT_ENOUGHT_CASH (diamonds) when it cannot be paid. The slot's gift goes to the gift box.
		/// Reply "1" the slot, "2" diamonds or "3" friend points left.
		/// </summary>
		public ISFSObject RouletteUse(Session session, ISFSObject request)
		{
			Account account = session.Account;
			List<Dictionary<string, string>> slots = Tables.Rows("RouletteData");
			if (account.Playing == null || !request.ContainsKey("1") || slots.Count == 0)
			{
				return Fail();
			}
			newDay(account);
			bool dia = request.GetByte("1") == 1;
			int price = dia ? Tables.Basis(48) + account.RouletteDiaCount * Tables.Basis(66) : Tables.Basis(47) + account.RouletteFPCount * Tables.Basis(65);
			if ((dia ? account.Dia : account.FriendPoint) < price)
			{
				return Result(dia ? NOT_ENOUGHT_CASH : NOT_ENOUGHT_COUNT);
			}
			if (dia)
			{
				account.Dia -= price;
				account.RouletteDiaCount++;
			}
			else
			{
				account.FriendPoint -= price;
				account.RouletteFPCount++;
			}
			Dictionary<string, string> slot = slots[state.RouletteSpin(slots.Count)];
			SendGift(account, "Roulette prize", slot.Int("gift_type"), slot.Int("gift"), slot.Int("item_count"));
			SFSObject reply = Success();
			reply.PutByte("1", (byte)slot.Int("id"));
			if (dia) reply.PutInt("2", account.Dia);
			else reply.PutInt("3", account.FriendPoint);
			if (slot.Int("effect_type") != 0)
			{
				SFSObject news = Success();
				news.PutUtfString("1", account.Playing.Name);
				news.PutByte("2", (byte)slot.Int("id"));
				foreach (Session user in state.Users.Values)
				{
					user.SendExtension(RESULT_ROULETTE, news);
				}
			}
			return reply;
		}
	}

	public partial class ServerState
	{
		private static readonly Random rouletteRandom = new Random();

		/// <summary>LINE invites and friend deletes an account has each day.</summary>
		public byte DailyLineInvites = 10;
		public byte DailyFriendDeletes = 10;

		/// <summary>The roulette's pick: the index of a slot among that many; a test may fix it.</summary>
		public Func<int, int> RouletteSpin = count => rouletteRandom.Next(count);
	}

	public partial class Account
	{
		/// <summary>The day the counts below are of.</summary>
		public DateTime Day;
		public byte LineInvitesLeft;
		public byte FriendDeletesLeft;
		public short RouletteFPCount;
		public short RouletteDiaCount;
	}

	public partial class ServerCharacter
	{
		/// <summary>The day the character last got its login bonus.</summary>
		public DateTime BonusDay;
		/// <summary>The bonus month (yymm) and the days of it the character has had.</summary>
		public int BonusYYMM;
		public int BonusDays;
	}
}

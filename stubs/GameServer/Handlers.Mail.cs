// Plain stand-in for the game's SmartFox server: the mailbox. An account keeps its gifts (from the
// game, or friend points from friends), a character the letters friends wrote to it and the game's
// letter to each new character (writeGameLetter: no sender character, a treasure box attached). Claiming a
// gift gives its item, gold, diamonds or friend points; the replies carry DUserMailGift, DCharLetter,
// DGiftObject and the changed totals as CharUpdateData reads them. A new gift is told to its user
// (RESULT_USER_CHAR_NEW), as is what waits on entering the game.
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class ServerState
	{
		private int lastMailSeq;

		/// <summary>Hours a letter is kept (DCharLetter "12").</summary>
		public short LetterHours = 336;

		public int NextMailSeq()
		{
			return ++lastMailSeq;
		}

		/// <summary>The account of that account number, or null.</summary>
		public Account AccountOf(int uid)
		{
			return Accounts.Values.FirstOrDefault(a => a.UserId == uid);
		}
	}

	/// <summary>A gift in an account's mailbox; its kind is E_GiftType (1 item, 2 gold, 3 diamonds, 4 friend points).</summary>
	public class MailGift
	{
		public int Seq;
		public string Contents;
		public byte GiftType;
		public int Gift;
		public short Count;
		/// <summary>Milliseconds since 1970 (UTC).</summary>
		public long UpdateTime;
	}

	/// <summary>A letter in a character's mailbox; one from the game has no From.</summary>
	public class Letter
	{
		public int Seq;
		public ServerCharacter From;
		public string Content;
		public byte GiftType;
		public int Gift;
		public short Count;
		public bool Read;
		public long InsertTime;
	}

	public partial class Account
	{
		public readonly List<MailGift> Gifts = new List<MailGift>();

		/// <summary>A gift into the gift box: an item's code and count, or an amount in gift (E_GiftType).</summary>
		public void AddGift(ServerState state, string contents, int giftType, int gift, int count)
		{
			Gifts.Add(new MailGift { Seq = state.NextMailSeq(), Contents = contents, GiftType = (byte)giftType, Gift = gift, Count = (short)count, UpdateTime = state.NowMillis() });
		}
	}

	public partial class ServerCharacter
	{
		public readonly List<Letter> Letters = new List<Letter>();
	}

	public partial class Handlers
	{
		public const string MAIL_LIST = "53";
		public const string MAIL_GET = "54";
		public const string MAIL_GET_ALL = "55";
		public const string LETTER_SEND = "56";
		public const string LETTER_LIST = "57";
		public const string LETTER_DELETE = "58";
		public const string LETTER_GIFT_GET = "59";
		public const string LETTER_READ = "60";
		public const string RESULT_USER_CHAR_NEW = "91";

		/// <summary>E_GiftType values a gift can have.</summary>
		public const byte GIFT_ITEM = 1;
		public const byte GIFT_FP = 4;

		/// <summary>Gifts or letters a list page holds.</summary>
		public const int MAILS_PER_PAGE = 10;

		/// <summary>The sender's name and the text of the game's letter to a new character.</summary>
		public const string GAME_LETTER_FROM = "GM", GAME_LETTER = "Welcome! Here is a treasure box for your journey.";

		private void registerMail()
		{
			Set(MAIL_LIST, MailList);
			Set(MAIL_GET, MailGet);
			Set(MAIL_GET_ALL, MailGetAll);
			Set(LETTER_SEND, LetterSend);
			Set(LETTER_LIST, LetterList);
			Set(LETTER_DELETE, LetterDelete);
			Set(LETTER_GIFT_GET, LetterGiftGet);
			Set(LETTER_READ, LetterRead);
		}

		/// <summary>Request "1" page (from 1). Reply "1" the account's gifts of that page, "2" 1 while a next page follows.</summary>
		public ISFSObject MailList(Session session, ISFSObject request)
		{
			List<MailGift> gifts = session.Account.Gifts;
			int page = request.GetShort("1");
			SFSArray list = SFSArray.NewInstance();
			foreach (MailGift g in gifts.Skip((page - 1) * MAILS_PER_PAGE).Take(MAILS_PER_PAGE))
			{
				SFSObject o = SFSObject.NewInstance();
				o.PutInt("1", g.Seq);
				o.PutInt("2", session.Account.UserId);
				o.PutUtfString("3", g.Contents ?? string.Empty);
				o.PutByte("4", g.GiftType);
				o.PutInt("5", g.Gift);
				o.PutByte("6", 0);
				o.PutShort("7", g.Count);
				o.PutLong("8", g.UpdateTime);
				list.AddSFSObject(o);
			}
			SFSObject reply = Success();
			reply.PutSFSArray("1", list);
			reply.PutByte("2", (byte)(gifts.Count > page * MAILS_PER_PAGE ? 1 : 0));
			return reply;
		}

		/// <summary>Request "1" seq of a gift. Reply "1" seq, "2" the changed totals, "3" what was given; FAIL for no such gift.</summary>
		public ISFSObject MailGet(Session session, ISFSObject request)
		{
			int seq = request.GetInt("1");
			MailGift gift = session.Account.Gifts.FirstOrDefault(g => g.Seq == seq);
			ServerCharacter c = session.Account.Playing;
			if (gift == null || c == null)
			{
				return Fail();
			}
			if (gift.GiftType == GIFT_ITEM && !c.HasRoomFor(gift.Gift))
			{
				return Result(INVEN_STORAGE_IS_FULL);
			}
			var changes = new ItemChanges(c);
			SFSArray given = SFSArray.NewInstance();
			claim(session, gift.GiftType, gift.Gift, gift.Count, changes, given);
			session.Account.Gifts.Remove(gift);
			SFSObject reply = Success();
			reply.PutInt("1", seq);
			reply.PutSFSObject("2", charUpdate(session, changes));
			reply.PutSFSArray("3", given);
			return reply;
		}

		/// <summary>Claims every gift. Reply "1" the changed totals, "2" what was given; neither when there was none.</summary>
		public ISFSObject MailGetAll(Session session, ISFSObject request)
		{
			ServerCharacter c = session.Account.Playing;
			if (c == null)
			{
				return Fail();
			}
			List<MailGift> gifts = session.Account.Gifts;
			if (!c.HasRoomFor(gifts.Where(g => g.GiftType == GIFT_ITEM).Select(g => g.Gift).ToArray()))
			{
				return Result(INVEN_STORAGE_IS_FULL);
			}
			SFSObject reply = Success();
			if (gifts.Count > 0)
			{
				var changes = new ItemChanges(c);
				SFSArray given = SFSArray.NewInstance();
				foreach (MailGift gift in gifts)
				{
					claim(session, gift.GiftType, gift.Gift, gift.Count, changes, given);
				}
				gifts.Clear();
				reply.PutSFSObject("1", charUpdate(session, changes));
				reply.PutSFSArray("2", given);
			}
			return reply;
		}

		/// <summary>Request "1" account number, "2" character id of the addressee, "3" the text. FAIL when there is no such character.</summary>
		public ISFSObject LetterSend(Session session, ISFSObject request)
		{
			ServerCharacter me = session.Account.Playing;
			ServerCharacter to = state.FindCharacter(request.GetInt("1"), request.GetInt("2"));
			if (me == null || to == null)
			{
				return Fail();
			}
			to.Letters.Add(new Letter { Seq = state.NextMailSeq(), From = me, Content = request.GetUtfString("3"), InsertTime = state.NowMillis() });
			return Success();
		}

		/// <summary>Request "1" page (from 1). Reply "1" the playing character's letters of that page, "2" 1 while a next page follows.</summary>
		public ISFSObject LetterList(Session session, ISFSObject request)
		{
			ServerCharacter me = session.Account.Playing;
			List<Letter> letters = me != null ? me.Letters : new List<Letter>();
			int page = request.GetShort("1");
			SFSArray list = SFSArray.NewInstance();
			foreach (Letter l in letters.Skip((page - 1) * MAILS_PER_PAGE).Take(MAILS_PER_PAGE))
			{
				SFSObject o = SFSObject.NewInstance();
				o.PutInt("1", l.Seq);
				o.PutInt("2", l.From == null ? 0 : l.From.UserId);
				o.PutInt("3", l.From == null ? 0 : l.From.Id);
				o.PutUtfString("4", l.From == null ? GAME_LETTER_FROM : l.From.Name);
				o.PutUtfString("5", l.Content ?? string.Empty);
				o.PutByte("6", 0);
				o.PutByte("7", l.GiftType);
				o.PutInt("8", l.Gift);
				o.PutByte("9", 0);
				o.PutShort("10", l.Count);
				o.PutByte("11", (byte)(l.Read ? 1 : 0));
				o.PutShort("12", state.LetterHours);
				o.PutLong("13", l.InsertTime);
				list.AddSFSObject(o);
			}
			SFSObject reply = Success();
			reply.PutSFSArray("1", list);
			reply.PutByte("2", (byte)(letters.Count > page * MAILS_PER_PAGE ? 1 : 0));
			return reply;
		}

		/// <summary>Request "1" seq of a letter. FAIL for no such letter.</summary>
		public ISFSObject LetterRead(Session session, ISFSObject request)
		{
			Letter letter = findLetter(session, request.GetInt("1"));
			if (letter == null)
			{
				return Fail();
			}
			letter.Read = true;
			return Success();
		}

		/// <summary>Request "1" seq of a letter. FAIL for no such letter.</summary>
		public ISFSObject LetterDelete(Session session, ISFSObject request)
		{
			Letter letter = findLetter(session, request.GetInt("1"));
			if (letter == null)
			{
				return Fail();
			}
			session.Account.Playing.Letters.Remove(letter);
			return Success();
		}

		/// <summary>
		/// Request "1" seq of a letter, 0 for every letter. Its attachment is claimed and the letter
		/// read. Reply "1" the changed totals, "2" what was given; FAIL for no such letter.
		/// </summary>
		public ISFSObject LetterGiftGet(Session session, ISFSObject request)
		{
			int seq = request.GetInt("1");
			ServerCharacter me = session.Account.Playing;
			List<Letter> letters = me == null ? null : me.Letters.Where(l => seq == 0 || l.Seq == seq).ToList();
			if (letters == null || (seq != 0 && letters.Count == 0))
			{
				return Fail();
			}
			if (!me.HasRoomFor(letters.Where(l => l.GiftType == GIFT_ITEM).Select(l => l.Gift).ToArray()))
			{
				return Result(INVEN_STORAGE_IS_FULL);
			}
			var changes = new ItemChanges(me);
			SFSArray given = SFSArray.NewInstance();
			foreach (Letter letter in letters.Where(l => l.GiftType != 0))
			{
				claim(session, letter.GiftType, letter.Gift, letter.Count, changes, given);
				letter.GiftType = 0;
				letter.Gift = 0;
				letter.Read = true;
			}
			SFSObject reply = Success();
			reply.PutSFSObject("1", charUpdate(session, changes));
			reply.PutSFSArray("2", given);
			return reply;
		}

		/// <summary>The game's letter to a new character, with a treasure box attached.</summary>
		private void writeGameLetter(ServerCharacter character)
		{
			character.Letters.Add(new Letter { Seq = state.NextMailSeq(), Content = GAME_LETTER, GiftType = GIFT_ITEM, Gift = BasisItem(TREASURE_BOX), Count = 1, InsertTime = state.NowMillis() });
		}

		private static Letter findLetter(Session session, int seq)
		{
			ServerCharacter me = session.Account.Playing;
			return me == null ? null : me.Letters.FirstOrDefault(l => l.Seq == seq);
		}

		/// <summary>A gift into the account's gift box; its user, when online, is told.</summary>
		public void SendGift(Account account, string contents, int giftType, int gift, int count)
		{
			account.AddGift(state, contents, giftType, gift, count);
			Session session = state.SessionOf(account);
			if (session != null) pushNew(session);
		}

		/// <summary>
		/// What waits for the user, as PushNotification reads it: "1" 1 while a gift is in the box,
		/// "2" the playing character's E_CharNotice (1 an unread letter, 4 a friend request to it).
		/// </summary>
		private void pushNew(Session session)
		{
			ServerCharacter c = session.Account.Playing;
			byte notice = 0;
			if (c != null && c.Letters.Any(l => !l.Read)) notice |= 1;
			if (c != null && state.FriendRequests.Any(r => r.To == c)) notice |= 4;
			SFSObject push = Success();
			push.PutByte("1", (byte)(session.Account.Gifts.Count > 0 ? 1 : 0));
			push.PutByte("2", notice);
			session.SendExtension(RESULT_USER_CHAR_NEW, push);
		}

		/// <summary>Gives a gift to the playing character (Give) and adds it to what was given, as DGiftObject reads it.</summary>
		private void claim(Session session, byte type, int gift, short count, ItemChanges changes, SFSArray given)
		{
			session.Account.Playing.Give(state, session.Account, type, gift, count, changes);
			SFSObject o = SFSObject.NewInstance();
			o.PutByte("1", type);
			o.PutInt("2", gift);
			o.PutByte("3", 0);
			o.PutShort("4", count);
			given.AddSFSObject(o);
		}

		/// <summary>The totals after claiming (CharUpdate) with "7" the friend points.</summary>
		private static SFSObject charUpdate(Session session, ItemChanges changes)
		{
			SFSObject update = CharUpdate(session.Account.Playing, session.Account, changes);
			update.PutInt("7", session.Account.FriendPoint);
			return update;
		}
	}
}

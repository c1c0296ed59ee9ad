// Plain stand-in for the game's SmartFox server: the handlers of the login's last steps and of the
// character screen (clock sync, account info, character list, create, delete, slot purchase, entering
// the game map). Each reply carries the fields the client's readers take from it (DCharSimpleInfo,
// DCharInfo, DCharItem, NetworkManager's readers).
using System;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Handlers
	{
		public const string SERVER_SYNC_TIME = "2";
		public const string USER_INFO = "11";
		public const string CHARACTER_LIST = "12";
		public const string CREATE_CHARACTER = "13";
		public const string DELETE_CHARACTER = "14";
		public const string BUY_CHARACTER_SLOT = "15";
		public const string JOIN_GAME_MAP = "16";
		public const string REJOIN_GAME_MAP = "17";

		/// <summary>ResultCode keys the character replies use besides SUCCESS and FAIL.</summary>
		public const byte ALREADY_EXISTS = 2;
		public const byte NOT_ENOUGHT_CASH = 11;

		private void registerCharacter()
		{
			Set(SERVER_SYNC_TIME, ServerSyncTime);
			Set(USER_INFO, UserInfo);
			Set(CHARACTER_LIST, CharacterList);
			Set(CREATE_CHARACTER, CreateCharacter);
			Set(DELETE_CHARACTER, DeleteCharacter);
			Set(BUY_CHARACTER_SLOT, BuyCharacterSlot);
			Set(JOIN_GAME_MAP, JoinGameMap);
			Set(REJOIN_GAME_MAP, JoinGameMap);
		}

		/// <summary>"1": the server's UTC time in milliseconds since 1970.</summary>
		public ISFSObject ServerSyncTime(Session session, ISFSObject request)
		{
			SFSObject reply = Success();
			reply.PutLong("1", state.NowMillis());
			return reply;
		}

		/// <summary>
		/// The account: "1" user id, "2" diamonds, "3" friend points, "4" character slots open,
		/// "5" storage slots, "6" friend point gifts sent today. A new account is set up here; the
		/// account's day is pushed before the reply.
		/// </summary>
		public ISFSObject UserInfo(Session session, ISFSObject request)
		{
			Account account = session.Account;
			account.SetUp(state);
			pushUserDaily(session);
			SFSObject reply = Success();
			reply.PutInt("1", account.UserId);
			reply.PutInt("2", account.Dia);
			reply.PutInt("3", account.FriendPoint);
			reply.PutByte("4", account.CharacterSlot);
			reply.PutInt("5", account.StorageCount);
			reply.PutByte("6", account.DailyFriendPointCount);
			return reply;
		}

		/// <summary>"1": the account's characters, each as DCharSimpleInfo reads it.</summary>
		public ISFSObject CharacterList(Session session, ISFSObject request)
		{
			session.Account.SetUp(state);
			SFSObject reply = Success();
			reply.PutSFSArray("1", characterArray(session.Account));
			return reply;
		}

		/// <summary>
		/// Request "1" name, "2" job, "3" gender. Refused (FAIL) with an empty name, an unknown job
		/// or gender, or every open slot taken; ALREADY_EXISTS when any account has the name.
		/// The game writes the new character its letter. Reply "1": the new character's simple info.
		/// </summary>
		public ISFSObject CreateCharacter(Session session, ISFSObject request)
		{
			Account account = session.Account;
			account.SetUp(state);
			string name = request.ContainsKey("1") ? request.GetUtfString("1") : null;
			byte job = request.ContainsKey("2") ? request.GetByte("2") : (byte)0;
			byte gender = request.ContainsKey("3") ? request.GetByte("3") : (byte)0;
			if (string.IsNullOrEmpty(name) || name.Trim().Length == 0 || !state.StartingWeapon.ContainsKey(job) || (gender != 1 && gender != 2))
			{
				return Fail();
			}
			if (account.Characters.Count >= account.CharacterSlot)
			{
				return Fail();
			}
			if (state.FindCharacter(name) != null)
			{
				return Result(ALREADY_EXISTS);
			}
			ServerCharacter character = new ServerCharacter
			{
				Id = state.NextCharacterId(),
				UserId = account.UserId,
				Name = name,
				Job = job,
				Gender = gender,
				Gold = state.StartingGold,
				InventoryCount = state.StartingInventoryCount,
				ActionPoint = state.StartingActionPoint,
				BattlePoint = state.StartingBattlePoint,
				Face = state.StartingFace(gender),
				Hair = state.StartingHair(gender),
				HairColor = state.StartingHairColor(gender),
				InsertTime = state.NowMillis(),
			};
			ServerItem weapon = state.NewItem(state.StartingWeapon[job]);
			weapon.Pos = 4;
			character.Items.Add(weapon);
			int shield;
			if (state.StartingShield.TryGetValue(job, out shield))
			{
				ServerItem worn = state.NewItem(shield);
				worn.Pos = 5;
				character.Items.Add(worn);
			}
			account.Characters.Add(character);
			writeGameLetter(character);
			SFSObject reply = Success();
			reply.PutSFSObject("1", simpleInfo(character));
			return reply;
		}

		/// <summary>
		/// Request "1" character id, "2" its name (both must match one of the account's
		/// characters). Reply "1": the characters left.
		/// </summary>
		public ISFSObject DeleteCharacter(Session session, ISFSObject request)
		{
			Account account = session.Account;
			ServerCharacter character = request.ContainsKey("1") ? account.GetCharacter(request.GetInt("1")) : null;
			if (character == null || !request.ContainsKey("2") || request.GetUtfString("2") != character.Name)
			{
				return Fail();
			}
			account.Characters.Remove(character);
			if (account.Playing == character)
			{
				account.Playing = null;
			}
			SFSObject reply = Success();
			reply.PutSFSArray("1", characterArray(account));
			return reply;
		}

		/// <summary>
		/// One more slot for the price in diamonds: NOT_ENOUGHT_CASH without them, FAIL at the
		/// most slots. Reply "1" diamonds left, "2" slots open.
		/// </summary>
		public ISFSObject BuyCharacterSlot(Session session, ISFSObject request)
		{
			Account account = session.Account;
			account.SetUp(state);
			if (account.CharacterSlot >= state.MaxCharacterSlot)
			{
				return Fail();
			}
			if (!account.PayDia(state.CharacterSlotPrice))
			{
				return Result(NOT_ENOUGHT_CASH);
			}
			account.CharacterSlot++;
			SFSObject reply = Success();
			reply.PutInt("1", account.Dia);
			reply.PutByte("2", account.CharacterSlot);
			return reply;
		}

		/// <summary>
		/// Request "1" character id. Reply "1" the character (DCharInfo), "2" its items (DCharItem),
		/// "3" its skill levels, "4" whether an achievement waits for its reward, "5" its extra info (DCharExtInfo: "3" tutorials
		/// finished), "10" whether the event shop is open. The session plays
		/// that character from now on; its first entry of the day gets the login bonus first, and what
		/// waits in the mailbox and the account's VIP state are pushed.
		/// </summary>
		public ISFSObject JoinGameMap(Session session, ISFSObject request)
		{
			ServerCharacter character = request.ContainsKey("1") ? session.Account.GetCharacter(request.GetInt("1")) : null;
			if (character == null)
			{
				return Fail();
			}
			session.Account.Playing = character;
			character.RefillPoints(session.Account, state.NowMillis());
			loginBonus(session, character);
			pushNew(session);
			pushVip(session);
			SFSObject reply = Success();
			reply.PutSFSObject("1", charInfo(character));
			SFSArray items = SFSArray.NewInstance();
			foreach (ServerItem item in character.Items)
			{
				items.AddSFSObject(ItemObject(character, item));
			}
			reply.PutSFSArray("2", items);
			reply.PutSFSArray("3", skillLevels(character));
			reply.PutByte("4", hasNewAchieve(character));
			SFSObject ext = SFSObject.NewInstance();
			ext.PutInt("3", character.Tutorial);
			reply.PutSFSObject("5", ext);
			reply.PutByte("10", state.SaleEventOpen ? (byte)1 : (byte)0);
			return reply;
		}

		private static SFSArray characterArray(Account account)
		{
			SFSArray list = SFSArray.NewInstance();
			foreach (ServerCharacter character in account.Characters)
			{
				list.AddSFSObject(simpleInfo(character));
			}
			return list;
		}

		/// <summary>As DCharSimpleInfo reads it: "1" id ... "16" creation time.</summary>
		private static SFSObject simpleInfo(ServerCharacter c)
		{
			SFSObject o = SFSObject.NewInstance();
			o.PutInt("1", c.Id);
			o.PutUtfString("2", c.Name);
			o.PutByte("3", c.Job);
			o.PutByte("4", c.Gender);
			o.PutShort("5", c.Level);
			o.PutInt("6", c.Exp);
			o.PutInt("7", c.Face);
			o.PutInt("8", c.Hair);
			o.PutByte("9", c.HairColor);
			o.PutInt("10", c.Worn(4));
			o.PutInt("11", c.Worn(5));
			o.PutInt("12", c.Worn(13));
			o.PutInt("13", c.Worn(15));
			o.PutInt("14", c.Worn(16));
			o.PutInt("15", c.Worn(14));
			o.PutLong("16", c.InsertTime);
			return o;
		}

		/// <summary>As DCharInfo reads it: "1" id ... "31" main mission state.</summary>
		private SFSObject charInfo(ServerCharacter c)
		{
			long now = state.NowMillis();
			SFSObject o = SFSObject.NewInstance();
			o.PutInt("1", c.Id);
			o.PutUtfString("2", c.Name);
			o.PutByte("3", c.Job);
			o.PutByte("4", c.Gender);
			o.PutShort("5", c.Level);
			o.PutInt("6", c.Exp);
			o.PutInt("7", c.Gold);
			o.PutByte("8", c.InventoryCount);
			o.PutInt("9", c.InvenRemainMillis(now));
			o.PutInt("10", c.SkillPoint);
			o.PutShort("11", c.SkillPointBuyCount);
			o.PutInt("12", 0);
			o.PutInt("13", c.ActionPoint);
			o.PutLong("14", c.ActionPointTime);
			o.PutInt("15", c.BattlePoint);
			o.PutLong("16", c.BattlePointTime);
			o.PutInt("17", c.Face);
			o.PutInt("18", c.Hair);
			o.PutByte("19", c.HairColor);
			o.PutInt("20", c.SkillSlots[0]);
			o.PutInt("21", c.SkillSlots[1]);
			o.PutInt("22", c.SkillSlots[2]);
			o.PutInt("23", c.SkillSlots[3]);
			o.PutInt("24", c.GuildId);
			o.PutUtfString("25", c.GuildName ?? string.Empty);
			o.PutShort("26", c.SeasonNo);
			o.PutInt("27", c.SeasonSetId);
			o.PutLong("28", c.SeasonExpire);
			var mission = MainMission(c);
			o.PutInt("29", mission.mission == null ? 0 : mission.mission.Id);
			o.PutShort("30", mission.progress);
			o.PutByte("31", mission.state);
			return o;
		}
	}
}

// Plain stand-in for the game's SmartFox server: what it keeps per account for the login and
// character screens (user id, diamonds, slots, the characters with their equipment) and the
// settings a new account or character starts with.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class ServerState
	{
		private int lastAccountUserId;
		private int lastCharacterId;
		private long lastItemNo;

		/// <summary>Diamonds a new account starts with.</summary>
		public int StartingDia = 0;

		/// <summary>Character slots a new account has open.</summary>
		public byte StartingCharacterSlot = 2;

		/// <summary>Most character slots an account can open.</summary>
		public byte MaxCharacterSlot = 4;

		/// <summary>Diamonds one more character slot costs (the client shows basis value 19).</summary>
		public int CharacterSlotPrice = 100;

		/// <summary>Inventory slots, gold, action and battle points a new character starts with.</summary>
		public byte StartingInventoryCount = 30;
		public int StartingGold = 0;
		public int StartingActionPoint = 30;
		public int StartingBattlePoint = 5;

		/// <summary>
		/// Weapon a new character of each job (1 Knight ... 6 Assassin) starts with: the first
		/// weapon of that job in the game's item table (Resources/Data/DB/ItemData).
		/// </summary>
		public readonly Dictionary<byte, int> StartingWeapon = new Dictionary<byte, int>
		{
			{ 1, 106001 }, { 2, 107001 }, { 3, 108001 }, { 4, 109001 }, { 5, 110001 }, { 6, 111001 },
		};

		/// <summary>Shields by job; only the Knight starts with one (the table's knight shield).</summary>
		public readonly Dictionary<byte, int> StartingShield = new Dictionary<byte, int>
		{
			{ 1, 310001 },
		};

		/// <summary>Face and hair a new character of each gender (1 man, 2 woman) starts with: the item table's face and hair of that gender.</summary>
		public int StartingFace(byte gender)
		{
			return gender == 2 ? 410002 : 410001;
		}

		public int StartingHair(byte gender)
		{
			return gender == 2 ? 420002 : 420001;
		}

		/// <summary>Hair colour of a new character by gender (1 man, 2 woman).</summary>
		public byte StartingHairColor(byte gender)
		{
			return gender == 2 ? (byte)2 : (byte)1;
		}

		public int NextAccountUserId()
		{
			return ++lastAccountUserId;
		}

		public int NextCharacterId()
		{
			return ++lastCharacterId;
		}

		public long NextItemNo()
		{
			return ++lastItemNo;
		}

		/// <summary>The character of that name in any account, or null; names are unique regardless of case.</summary>
		public ServerCharacter FindCharacter(string name)
		{
			foreach (Account account in Accounts.Values)
			{
				foreach (ServerCharacter character in account.Characters)
				{
					if (string.Equals(character.Name, name, StringComparison.OrdinalIgnoreCase)) return character;
				}
			}
			return null;
		}

		/// <summary>Milliseconds since 1970 (UTC) of the server's clock, as the client reads time stamps.</summary>
		public long NowMillis()
		{
			return (long)(Clock().ToUniversalTime() - DateTime.UnixEpoch).TotalMilliseconds;
		}
	}

	public partial class Account
	{
		/// <summary>The account's number (0 until its first USER_INFO gives it one).</summary>
		public int UserId;
		public int Dia;
		public int FriendPoint;
		public byte CharacterSlot;
		public int StorageCount;
		public byte DailyFriendPointCount;
		public bool IsSetUp;

		public readonly List<ServerCharacter> Characters = new List<ServerCharacter>();

		/// <summary>The character that entered the game map last (JOIN_GAME_MAP).</summary>
		public ServerCharacter Playing;

		/// <summary>Gives a new account its number and starting values, once.</summary>
		public void SetUp(ServerState state)
		{
			if (IsSetUp) return;
			IsSetUp = true;
			UserId = state.NextAccountUserId();
			Dia = state.StartingDia;
			CharacterSlot = state.StartingCharacterSlot;
			StorageCount = Tables.Basis(Handlers.STORAGE_DEFAULT_SLOT);
		}

		/// <summary>Takes the diamonds a purchase costs; false (nothing taken) when the account has too few.</summary>
		public bool PayDia(int price)
		{
			if (Dia < price) return false;
			Dia -= price;
			return true;
		}

		public ServerCharacter GetCharacter(int cid)
		{
			return Characters.Find(c => c.Id == cid);
		}
	}

	public partial class ServerCharacter
	{
		public int Id;
		public int UserId;
		public string Name;
		public byte Job;
		public byte Gender;
		public short Level = 1;
		public int Exp;
		public int Gold;
		public byte InventoryCount;
		public int ActionPoint;
		public int BattlePoint;
		public int Face;
		public int Hair;
		public byte HairColor;
		/// <summary>Creation time, milliseconds since 1970 (UTC).</summary>
		public long InsertTime;
		/// <summary>Tutorials finished, as the client's E_TutorialType bit flags (TUTORIAL_FINISH).</summary>
		public int Tutorial;
		public readonly List<ServerItem> Items = new List<ServerItem>();

		/// <summary>Item code worn at that position (4 weapon, 5 shield, 13..16 costumes), 0 for none.</summary>
		public int Worn(byte pos)
		{
			ServerItem item = Items.Find(i => i.Pos == pos);
			return item == null ? 0 : item.ItemId;
		}
	}

	public partial class ServerItem
	{
		public long ItemNo;
		public int ItemId;
		public short Size = 1;
		public byte Upgrade;
		/// <summary>ItemPos key: 0 bag, 4 weapon, 5 shield, ...</summary>
		public byte Pos;
	}
}

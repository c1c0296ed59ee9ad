/*
 * Defines the fixed set of server result codes as instances of an enhanced enum keyed by byte,
 * each tied either to a localization key or to a literal message. The static constructor creates
 * every instance once, and lookups by key and the full list go through the EnumBaseType base.
 * Message turns a code into display text: it prefers the literal message, otherwise localizes the
 * key, and wraps the result in colour markup when the code was built with isColor.
 */
using System.Collections.ObjectModel;
using EnhancedEnum;
using Script.Data.Enum;

public class ResultCode : EnumBaseType<ResultCode, byte, E_LocalizeKey>
{
	/// <summary>
	/// Key 0, the generic failure; its message is shown in colour markup.
	/// </summary>
	public static readonly ResultCode FAIL;

	/// <summary>
	/// Key 1; built from a literal message, so Message returns that word without localization or
	/// markup.
	/// </summary>
	public static readonly ResultCode SUCCESS;

	public static readonly ResultCode ALREADY_EXISTS;

	public static readonly ResultCode APPVERSION_FAIL;

	public static readonly ResultCode LOGIN_BAD_USERNAME;

	public static readonly ResultCode LOGIN_KAKAO_AUTH_FAIL;

	public static readonly ResultCode RETRY_AUTH;

	public static readonly ResultCode SERVER_IS_BUSY;

	public static readonly ResultCode DUPLICATION_LOGIN;

	public static readonly ResultCode USER_IS_BANNED;

	public static readonly ResultCode GUEST_LOGIN_FAIL;

	public static readonly ResultCode NOT_ENOUGHT_CASH;

	public static readonly ResultCode NOT_ENOUGHT_GOLD;

	public static readonly ResultCode NOT_ENOUGHT_BUDDY;

	public static readonly ResultCode INVEN_STORAGE_IS_FULL;

	public static readonly ResultCode INVEN_IS_MAX_SIZE;

	public static readonly ResultCode STORAGE_IS_MAX_SIZE;

	public static readonly ResultCode FRIEND_COUNT_IS_FULL;

	public static readonly ResultCode ITEM_JOINABLE_SIZE_MAX;

	public static readonly ResultCode NOT_ENOUGHT_COUNT;

	public static readonly ResultCode NOT_IN_PROGRESS;

	/// <summary>
	/// Key 22; also built from a literal message, so Message shows that fixed text in place of
	/// localized text.
	/// </summary>
	public static readonly ResultCode RETRY_AUTH_SESSION_EXPIRE;

	public static readonly ResultCode CHAR_LEAGUE_NOT_FOUND;

	public static readonly ResultCode NOT_ENOUGHT_SKILL_POINT;

	public static readonly ResultCode POINT_IS_FULL;

	public static readonly ResultCode FRIEND_FULL_COUNT;

	public static readonly ResultCode ALREADY_FRIEND;

	public static readonly ResultCode IAP_IOS_URUS_CRACKER;

	public static readonly ResultCode IAP_DUPLICATE_RECEIPT;

	public static readonly ResultCode SECESSION_DATA_CHOICE;

	public static readonly ResultCode ALREADY_USED_COUPON;

	public static readonly ResultCode EXPIRED_COUPON;

	public static readonly ResultCode ACCOUNT_ONE_LIMIT_COUPON;

	public static readonly ResultCode DAILY_ONE_LIMIT_COUPON;

	public static readonly ResultCode DAILY_TRY_LIMIT;

	public static readonly ResultCode INVALID_COUPON;

	public static readonly ResultCode WORLD_BOSS_FINISH;

	public static readonly ResultCode WORLD_BOSS_CALCULATE;

	public static readonly ResultCode NOT_ENOUGHT_HONOR;

	public static readonly ResultCode NOT_CONNECT_FRIEND;

	public static readonly ResultCode OUT_ROOM_OK;

	public static readonly ResultCode OUT_ROOM_DISCONNECT;

	public static readonly ResultCode OUT_ROOM_USER_LIMIT;

	public static readonly ResultCode WHISPERCHAT_FAIL;

	public static readonly ResultCode RESULT_DUNGEON_TO_TOWN;

	public static readonly ResultCode RESULT_TOWN_TO_DUNGEON;

	public static readonly ResultCode OUT_CHROOM_OK;

	public static readonly ResultCode NOT_FIND_TOWNROOM;

	public static readonly ResultCode JOIN_TOWNROOM_FAIL;

	public static readonly ResultCode MATCH_AREADY_FAIL;

	public static readonly ResultCode OTHER_LOAD_WAIT;

	public static readonly ResultCode INVITE_FAIL_NOT_FRIEND;

	public static readonly ResultCode ACCEPT_INVITE_FAIL_NOT_ROOM;

	public static readonly ResultCode ACCEPT_INVITE_FAIL_REQUESTCANCEL;

	public static readonly ResultCode MATCH_INVITE_AREADY_FAIL;

	public static readonly ResultCode NOTOPEN_PVPZONE;

	public static readonly ResultCode NOTTAGMATCH_REWARD;

	public static readonly ResultCode CHAR_GUILD_NOT_FOUND;

	public static readonly ResultCode GUILD_MEMBER_IS_FULL;

	public static readonly ResultCode ALREADY_GUILD_MEMBER;

	public static readonly ResultCode PERMISSION_FAIL;

	public static readonly ResultCode LEVELUP_MAX;

	public static readonly ResultCode NOT_FOUND_ACCOUNTKEY_COUPON;

	public static readonly ResultCode RESULT_PVP_WINDEFEAT;

	public static readonly ResultCode RESULT_PVP_DRAW;

	public static readonly ResultCode VERSION_MISMATCH;

	/// <summary>
	/// Key 100, the largest key assigned here.
	/// </summary>
	public static readonly ResultCode RESULT_PROTOCOL_FAIL;

	public const string RESULT = "0";

	/// <summary>
	/// Set per code in the static constructor; only keys 0 and 3 through 10 set it, so only their
	/// messages get colour markup.
	/// </summary>
	private bool isColor;

	/// <summary>
	/// Literal text for codes built without a localization key; null for the others, which makes
	/// Message fall back to localizing Value.
	/// </summary>
	private string strMessage;

	/// <summary>
	/// Links the key to a localization key whose text Message looks up on each read.
	/// </summary>
	public ResultCode(byte key, E_LocalizeKey value, bool isColor = false)
		: base(key, value)
	{
		this.isColor = isColor;
	}

	/// <summary>
	/// Passes E_LocalizeKey.EMPTY to the base, so the literal strMessage is what Message returns.
	/// </summary>
	public ResultCode(byte key, string strMessage, bool isColor = false)
		: base(key, E_LocalizeKey.EMPTY)
	{
		this.strMessage = strMessage;
		this.isColor = isColor;
	}

	/// <summary>
	/// Delegates to the base class for the read-only list of codes.
	/// </summary>
	public static ReadOnlyCollection<ResultCode> GetValues()
	{
		return EnumBaseType<ResultCode, byte, E_LocalizeKey>.GetBaseValues();
	}

	/// <summary>
	/// Delegates to the base lookup; the base decides what comes back for a key that no code uses,
	/// such as 21 or 39.
	/// </summary>
	public static ResultCode GetByKey(byte key)
	{
		return EnumBaseType<ResultCode, byte, E_LocalizeKey>.GetBaseByKey(key);
	}

	/// <summary>
	/// Narrows the short with a cast before lookup, so only the low byte counts: 300 becomes 44 and
	/// -1 becomes 255.
	/// </summary>
	public static ResultCode GetByKey(short key)
	{
		return EnumBaseType<ResultCode, byte, E_LocalizeKey>.GetBaseByKey((byte)key);
	}

	public string Message
	{
		get
		{
			// A non-empty literal message takes priority over the localization key; an empty
			// string counts as absent and falls through.
			if (!string.IsNullOrEmpty(strMessage))
			{
				return (!isColor) ? strMessage : ("[c][FF0000]" + strMessage + "[-]");
			}
			// Localized on every read rather than cached, so each call goes through
			// LocalUtil.ToText.
			string text = LocalUtil.ToText(Value);
			// FAIL, which has isColor set, returns its localized text wrapped between the colour
			// tag and the closing tag.
			return (!isColor) ? text : ("[c][FF0000]" + text + "[-]");
		}
	}

	/// <summary>
	/// Assigns every code once before any static member is first used. The keys are unique but not
	/// contiguous, with gaps such as 21, 39 to 40, 42 to 44, 60, 64 to 69, 75 to 80 and 85 to 99.
	/// </summary>
	static ResultCode()
	{
		// Keys are byte values, so any new code must fit within 0 to 255 and must not reuse a key
		// already taken.
		FAIL = new ResultCode(0, E_LocalizeKey.A7, true);
		SUCCESS = new ResultCode(1, "SUCCESS");
		ALREADY_EXISTS = new ResultCode(2, E_LocalizeKey.A8);
		APPVERSION_FAIL = new ResultCode(3, E_LocalizeKey.A9, true);
		LOGIN_BAD_USERNAME = new ResultCode(4, E_LocalizeKey.A10, true);
		LOGIN_KAKAO_AUTH_FAIL = new ResultCode(5, E_LocalizeKey.A11, true);
		RETRY_AUTH = new ResultCode(6, E_LocalizeKey.A12, true);
		SERVER_IS_BUSY = new ResultCode(7, E_LocalizeKey.A13, true);
		DUPLICATION_LOGIN = new ResultCode(8, E_LocalizeKey.A14, true);
		USER_IS_BANNED = new ResultCode(9, E_LocalizeKey.A15, true);
		GUEST_LOGIN_FAIL = new ResultCode(10, E_LocalizeKey.A16, true);
		NOT_ENOUGHT_CASH = new ResultCode(11, E_LocalizeKey.A17);
		NOT_ENOUGHT_GOLD = new ResultCode(12, E_LocalizeKey.A18);
		NOT_ENOUGHT_BUDDY = new ResultCode(13, E_LocalizeKey.A19);
		INVEN_STORAGE_IS_FULL = new ResultCode(14, E_LocalizeKey.A20);
		INVEN_IS_MAX_SIZE = new ResultCode(15, E_LocalizeKey.A21);
		STORAGE_IS_MAX_SIZE = new ResultCode(16, E_LocalizeKey.A22);
		FRIEND_COUNT_IS_FULL = new ResultCode(17, E_LocalizeKey.A23);
		// From here the localization keys jump away from the neighbouring sequence, so key numbers
		// and localization key names do not track each other.
		ITEM_JOINABLE_SIZE_MAX = new ResultCode(18, E_LocalizeKey.A1112);
		NOT_ENOUGHT_COUNT = new ResultCode(19, E_LocalizeKey.A1111);
		NOT_IN_PROGRESS = new ResultCode(20, E_LocalizeKey.A545);
		RETRY_AUTH_SESSION_EXPIRE = new ResultCode(22, "Error:session_expire");
		CHAR_LEAGUE_NOT_FOUND = new ResultCode(23, E_LocalizeKey.A28);
		NOT_ENOUGHT_SKILL_POINT = new ResultCode(24, E_LocalizeKey.A29);
		POINT_IS_FULL = new ResultCode(25, E_LocalizeKey.A711);
		FRIEND_FULL_COUNT = new ResultCode(26, E_LocalizeKey.A31);
		ALREADY_FRIEND = new ResultCode(27, E_LocalizeKey.A32);
		IAP_IOS_URUS_CRACKER = new ResultCode(28, E_LocalizeKey.A33);
		IAP_DUPLICATE_RECEIPT = new ResultCode(29, E_LocalizeKey.A34);
		SECESSION_DATA_CHOICE = new ResultCode(30, E_LocalizeKey.A35);
		ALREADY_USED_COUPON = new ResultCode(31, E_LocalizeKey.A36);
		EXPIRED_COUPON = new ResultCode(32, E_LocalizeKey.A37);
		ACCOUNT_ONE_LIMIT_COUPON = new ResultCode(33, E_LocalizeKey.A38);
		DAILY_ONE_LIMIT_COUPON = new ResultCode(34, E_LocalizeKey.A39);
		DAILY_TRY_LIMIT = new ResultCode(35, E_LocalizeKey.A40);
		INVALID_COUPON = new ResultCode(36, E_LocalizeKey.A41);
		WORLD_BOSS_FINISH = new ResultCode(37, E_LocalizeKey.A42);
		WORLD_BOSS_CALCULATE = new ResultCode(38, E_LocalizeKey.A43);
		NOT_ENOUGHT_HONOR = new ResultCode(41, E_LocalizeKey.A45);
		NOT_CONNECT_FRIEND = new ResultCode(45, E_LocalizeKey.A46);
		OUT_ROOM_OK = new ResultCode(46, E_LocalizeKey.A47);
		OUT_ROOM_DISCONNECT = new ResultCode(47, E_LocalizeKey.A48);
		OUT_ROOM_USER_LIMIT = new ResultCode(48, E_LocalizeKey.A49);
		WHISPERCHAT_FAIL = new ResultCode(49, E_LocalizeKey.A50);
		RESULT_DUNGEON_TO_TOWN = new ResultCode(50, E_LocalizeKey.A51);
		RESULT_TOWN_TO_DUNGEON = new ResultCode(51, E_LocalizeKey.A52);
		OUT_CHROOM_OK = new ResultCode(52, E_LocalizeKey.A53);
		NOT_FIND_TOWNROOM = new ResultCode(53, E_LocalizeKey.A54);
		JOIN_TOWNROOM_FAIL = new ResultCode(54, E_LocalizeKey.A55);
		MATCH_AREADY_FAIL = new ResultCode(55, E_LocalizeKey.A56);
		OTHER_LOAD_WAIT = new ResultCode(56, E_LocalizeKey.A57);
		INVITE_FAIL_NOT_FRIEND = new ResultCode(57, E_LocalizeKey.A58);
		ACCEPT_INVITE_FAIL_NOT_ROOM = new ResultCode(58, E_LocalizeKey.A59);
		ACCEPT_INVITE_FAIL_REQUESTCANCEL = new ResultCode(59, E_LocalizeKey.A60);
		MATCH_INVITE_AREADY_FAIL = new ResultCode(61, E_LocalizeKey.A61);
		NOTOPEN_PVPZONE = new ResultCode(62, E_LocalizeKey.A62);
		NOTTAGMATCH_REWARD = new ResultCode(63, E_LocalizeKey.A63);
		CHAR_GUILD_NOT_FOUND = new ResultCode(70, E_LocalizeKey.A64);
		GUILD_MEMBER_IS_FULL = new ResultCode(71, E_LocalizeKey.A65);
		ALREADY_GUILD_MEMBER = new ResultCode(72, E_LocalizeKey.A66);
		PERMISSION_FAIL = new ResultCode(73, E_LocalizeKey.A67);
		LEVELUP_MAX = new ResultCode(74, E_LocalizeKey.A68);
		NOT_FOUND_ACCOUNTKEY_COUPON = new ResultCode(81, E_LocalizeKey.A69);
		RESULT_PVP_WINDEFEAT = new ResultCode(82, E_LocalizeKey.A70);
		RESULT_PVP_DRAW = new ResultCode(83, E_LocalizeKey.A71);
		VERSION_MISMATCH = new ResultCode(84, E_LocalizeKey.A726);
		RESULT_PROTOCOL_FAIL = new ResultCode(100, E_LocalizeKey.A433);
	}
}

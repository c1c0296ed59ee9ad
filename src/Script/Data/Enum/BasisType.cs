/*
 * Lists the known keys of the basis settings table as enum-like instances, each carrying a
 * DataUnit that says how its value is stored and a HasDetail flag that says whether it holds
 * several entries chosen by a sequence number. The typed getters first check the unit, then check
 * that BasisDataManager.Instance exists, and only then ask the manager for the value. They pass
 * seq along only for detail keys. A wrong unit or a missing manager returns a default (false,
 * empty string, 0 or 0f), which callers cannot tell apart from a stored default. GetItemID is a
 * shortcut that reads BASIS_ITEM_ID with an E_BasisItem value as the sequence number.
 */
using UnityEngine;

using EnhancedEnum;
using Script.Data.Manager;

namespace Script.Data.Enum
{
	public class BasisType : EnumBaseType<BasisType>
	{
		/// <summary>
		/// Decides which typed getter returns real data for this key; every other getter takes its
		/// early default return.
		/// </summary>
		public readonly DataUnit Data_Unit;
		/// <summary>
		/// When true, the getters call the manager overload that takes seq, so one key maps to many
		/// values, such as one per job; when false, seq is ignored.
		/// </summary>
		public readonly bool HasDetail;

		public BasisType(int key, string value, DataUnit dataUnit, bool hasDetail) : base(key, value)
		{
			Data_Unit = dataUnit;
			HasDetail = hasDetail;
		}

		/// <summary>
		/// Key numbers are not contiguous: 29, 32, 44, 45, 67, 75 and 76 have no instance here.
		/// Every key except the STRING one uses INTEGER.
		/// </summary>
		public static BasisType BASIS_ITEM_ID = new BasisType(1, "아이템코드", DataUnit.INTEGER, true);
		public static BasisType JOB_DEF_WEAPON = new BasisType(2, "직업별 기본무기", DataUnit.INTEGER, true);
		public static BasisType JOBGROUP_DEF_ARMOR = new BasisType(3, "직업그룹별 기본방어구", DataUnit.INTEGER, true);
		public static BasisType KNIGHT_DEF_SHIELD = new BasisType(4, "기사기본방패", DataUnit.INTEGER, false);
		
		public static BasisType JOB_DEF_C_WEAPON_MALE = new BasisType(5, "직업별 기본코스튬무기(남자)", DataUnit.INTEGER, true);
		public static BasisType JOB_DEF_C_WEAPON_FEMALE = new BasisType(6, "직업별 기본코스튬무기(여자)", DataUnit.INTEGER, true);
		public static BasisType JOB_DEF_C_ARMOR_MALE = new BasisType(7, "직업별 기본코스튬방어구(남자)", DataUnit.INTEGER, true);
		public static BasisType JOB_DEF_C_ARMOR_FEMALE = new BasisType(8, "직업별 기본코스튬방어구(여자)", DataUnit.INTEGER, true);
		public static BasisType JOB_DEF_C_HELMET_MALE = new BasisType(9, "직업별 기본코스튬모자(남자)", DataUnit.INTEGER, true);
		public static BasisType JOB_DEF_C_HELMET_FEMALE = new BasisType(10, "직업별 기본코스튬모자(여자)", DataUnit.INTEGER, true);
		public static BasisType JOB_DEF_C_BAG_MALE = new BasisType(11, "직업별 기본코스튬가방(남자)", DataUnit.INTEGER, true);
		public static BasisType JOB_DEF_C_BAG_FEMALE = new BasisType(12, "직업별 기본코스튬가방(여자)", DataUnit.INTEGER, true);
		
		public static BasisType JOB_DEF_FACE_MALE = new BasisType(13, "직업별 기본표정(남자)", DataUnit.INTEGER, true);
		public static BasisType JOB_DEF_FACE_FEMALE = new BasisType(14, "직업별 기본표정(여자)", DataUnit.INTEGER, true);
		public static BasisType JOB_DEF_HAIR_MALE = new BasisType(15, "직업별 기본헤어(남자)", DataUnit.INTEGER, true);
		public static BasisType JOB_DEF_HAIR_FEMALE = new BasisType(16, "직업별 기본헤어(여자)", DataUnit.INTEGER, true);
		public static BasisType JOB_DEF_HAIR_COLOR_MALE = new BasisType(17, "직업별 기본헤어컬러(남자)", DataUnit.INTEGER, true);
		public static BasisType JOB_DEF_HAIR_COLOR_FEMALE = new BasisType(18, "직업별 기본헤어컬러(여자)", DataUnit.INTEGER, true);

		public static BasisType CHAR_SLOT_BUY_DIA = new BasisType(19, "캐릭터 슬롯 구입다이아", DataUnit.INTEGER, false);
		public static BasisType QUEST_REWARD_MORE_DIA = new BasisType(20, "퀘스트보상 추가 선택다이아", DataUnit.INTEGER, false);
		public static BasisType QUEST_START_BUFF_DIA = new BasisType(21, "퀘스트시작 버프 사용골드", DataUnit.INTEGER, true);
		public static BasisType SKILL_INIT_DIA = new BasisType(22, "스킬초기화 다이아", DataUnit.INTEGER, false);
		public static BasisType CHAPT_TITLE_LANG_ID = new BasisType(23, "챕터타이틀 언어ID", DataUnit.INTEGER, true);
		public static BasisType ITEM_OPTION_TYPE_LANG_ID = new BasisType(24, "아이템옵션타입 언어ID", DataUnit.INTEGER, true);

		public static BasisType SKILL_POINT_BUY_DIA = new BasisType(25, "스킬포인트 구매 다이아", DataUnit.INTEGER, false);
		public static BasisType SKILL_POINT_BUY_LIMIT = new BasisType(26, "스킬포인트 구매제한 횟수", DataUnit.INTEGER, false);
		
		public static BasisType ITEM_UPGRADE_GRADE_FACTOR = new BasisType(27, "아이템강화 등급그룹별계수", DataUnit.INTEGER, true);
		public static BasisType ITEM_DISMANTLE_SOUL_REWARD = new BasisType(28, "아이템 분해 소울 보상치", DataUnit.INTEGER, false);

		public static BasisType PET_GRADE_EXPPOINT = new BasisType(30, "펫등급그룹별 획득경험치", DataUnit.INTEGER, true);
		public static BasisType PET_UPGRADE_GOLD = new BasisType(31, "펫등급그룹별 진화골드", DataUnit.INTEGER, true);

		public static BasisType STORAGE_DEFAULT_SLOT = new BasisType(33, "창고 기본&확장 슬롯수", DataUnit.INTEGER, false);
		public static BasisType STORAGE_MAX_SLOT = new BasisType(34, "창고 최대 슬롯수", DataUnit.INTEGER, false);
		public static BasisType STORAGE_EXPAND_DIA = new BasisType(35, "창고확장 다이아", DataUnit.INTEGER, false);
		
		public static BasisType INVEN_DEFAULT_SLOT = new BasisType(36, "인벤 기본 슬롯수", DataUnit.INTEGER, false);
		public static BasisType INVEN_MAX_SLOT = new BasisType(37, "인벤 최대 슬롯수", DataUnit.INTEGER, false);
		public static BasisType INVEN_EXPAND_DIA = new BasisType(38, "인벤확장 다이아(10분당)", DataUnit.INTEGER, false);
		public static BasisType INVEN_EXPAND_MILLISEC = new BasisType(39, "인벤확장 단위시간(millisec)", DataUnit.INTEGER, false);

		public static BasisType BATTLE_POINT_CHARGING_DIA = new BasisType(40, "BP충전 다이아", DataUnit.INTEGER, false);
		public static BasisType LEAGUE_BATTLE_RETRY_DIA = new BasisType(41, "리그 재도전 다이아", DataUnit.INTEGER, false);
		public static BasisType RESURRECTION_FEATHERS_DIA = new BasisType(42, "부활깃털 사용 다이아", DataUnit.INTEGER, false);
		public static BasisType RESURRECTION_FRIEND_GOLD = new BasisType(43, "친구 부활 골드", DataUnit.INTEGER, false);
		public static BasisType UNSEALED_ITEM_SELL_GOLD = new BasisType(46, "미식별 아이템 판매골드", DataUnit.INTEGER, false);

		public static BasisType ROULETTE_USE_FP = new BasisType(47, "룰렛 사용 FP", DataUnit.INTEGER, false);
		public static BasisType ROULETTE_USE_DIA = new BasisType(48, "룰렛 사용 다이아", DataUnit.INTEGER, false);

		public static BasisType QUEST_START_BUFF_EFFECT = new BasisType(49, "퀘스트시작 버프 사용 효과", DataUnit.INTEGER, true);

		public static BasisType CHAR_MAX_LEVEL = new BasisType(50, "케릭터 최대레벨", DataUnit.INTEGER, false);
		public static BasisType SKILL_POINT_PER_LEVEL = new BasisType(51, "레벨별 스킬포인트", DataUnit.INTEGER, false);
		public static BasisType ACTION_POINT_MAX = new BasisType(52, "AP최대치", DataUnit.INTEGER, false);
		public static BasisType BATTLE_POINT_MAX = new BasisType(53, "BP최대치", DataUnit.INTEGER, false);
		public static BasisType ITEM_GRADEGROUP_GOLD_FACTOR = new BasisType(54, "아이템 등급그룹별 골드계수", DataUnit.INTEGER, true);
		public static BasisType ITEM_UPGRADE_EXP_STONE_GOLD = new BasisType(55, "아이템강화 경험치석 강화골드", DataUnit.INTEGER, false);
		public static BasisType ITEM_UPGRADE_STUFF_FACTOR = new BasisType(56, "아이템강화 등급그룹별 재료계수", DataUnit.INTEGER, true);

		// 퀘스트 레이드 관련
		public static BasisType MISSION_CLEAR_STEP2_COUNT = new BasisType(57, "퀘스트 미션 단계2 클리어수", DataUnit.INTEGER, false);
		public static BasisType MISSION_CLEAR_STEP3_COUNT = new BasisType(58, "퀘스트 미션 단계3 클리어수", DataUnit.INTEGER, false);
		public static BasisType QUEST_STAR_DIA = new BasisType(59, "퀘스트 별3개 달성 다이아", DataUnit.INTEGER, false);
		public static BasisType QUEST_HARD_DAILY_JOIN = new BasisType(60, "하드모드 일일 입장가능 횟수", DataUnit.INTEGER, false);
		public static BasisType RAID_DAILY_JOIN = new BasisType(61, "레이드 일일 입장가능 횟수", DataUnit.INTEGER, false);
		public static BasisType VIP_DAILY_JOIN_DIA = new BasisType(62, "VIP 일일제한 추가 입장 다이아", DataUnit.INTEGER, false);
		public static BasisType ITEM_OPTION_INIT_GOLD = new BasisType(63, "아이템 옵션 초기화 골드", DataUnit.INTEGER, false);
		public static BasisType RAID_FRIEND_REVIVE_DIA = new BasisType(64, "레이드 친구부활 다이아", DataUnit.INTEGER, false);

		public static BasisType ROULETTE_INCREASE_FP = new BasisType(65, "룰렛 증가 FP", DataUnit.INTEGER, false);
		public static BasisType ROULETTE_INCREASE_DIA = new BasisType(66, "룰렛 증가 다이아", DataUnit.INTEGER, false);

		/// <summary>
		/// The only STRING-unit key here, so it is the only one GetString returns data for, and
		/// GetInt returns 0 for it.
		/// </summary>
		public static BasisType LINE_FRIEND_INVITE_REWARD = new BasisType(68, "라인친구초대 보상", DataUnit.STRING, true);
		public static BasisType LEAGUE_DAMAGE_BALANCE = new BasisType(69, "리그전 직업간 데미지(%)", DataUnit.INTEGER, true);
		public static BasisType HIDDEN_STAGE_OPEN_QUEST_ID = new BasisType(70, "차원의틈 오픈 퀘스트 id", DataUnit.INTEGER, true);
		public static BasisType LEAGUE_OPEN_LEVEL = new BasisType(71, "리그전 오픈레벨", DataUnit.INTEGER, false);
		public static BasisType DAILY_DUNGEON_OPEN_LEVEL = new BasisType(72, "요일던전 오픈레벨", DataUnit.INTEGER, false);
		public static BasisType LEAGUE_BATTLE_WIN_GOLD = new BasisType(73, "리그대전 승리 골드", DataUnit.INTEGER, true);
		public static BasisType ITEM_OPTION_DESC_LANG_ID = new BasisType(74, "아이템옵션설명 언어ID", DataUnit.INTEGER, true);

		public static BasisType TIME_CIRCLE_NEED_KEY_COUNT = new BasisType(77, "타임서클 필요 열쇠수", DataUnit.INTEGER, false);
		public static BasisType TIME_CIRCLE_MAIN_CHAPT = new BasisType(78, "타임서클 메인챕터 번호", DataUnit.INTEGER, true);

		public static BasisType INFINITY_FOREST_OPEN_LEVEL = new BasisType(79, "무한의숲 오픈레벨", DataUnit.INTEGER, false);
		public static BasisType INFINITY_FOREST_MAX_PLAYTIME = new BasisType(80, "무한의숲 최대 플레이타임", DataUnit.INTEGER, false);
		public static BasisType INFINITY_FOREST_WAVE_GOLD = new BasisType(81, "무한의숲 골드량", DataUnit.INTEGER, false);

		/// <summary>
		/// Forwards to the base lookup; keys in the numbering gaps have no instance defined in this
		/// class.
		/// </summary>
		public static BasisType GetByKey(int key)
		{
			return GetBaseByKey(key);
		}

		/// <summary>
		/// A PERMILLE key reports true here, yet GetInt returns 0 for it because GetInt accepts
		/// only INTEGER and PERCENT; read such keys with GetFloat.
		/// </summary>
		public bool IsInteger
		{
			get { return Data_Unit.IsInteger; }
		}

		/// <summary>
		/// A false result may mean a stored false, a non-BOOLEAN unit, or a manager that is not yet
		/// available.
		/// </summary>
		public bool GetBool(int seq = -1)
		{
			if (Data_Unit != DataUnit.BOOLEAN)
				return false;

			if (BasisDataManager.Instance == null)
				return false;

			// A detail key called without seq forwards the default of -1 to the manager.
			return HasDetail ? BasisDataManager.Instance.GetBool(this, seq) : BasisDataManager.Instance.GetBool(this);
		}

		/// <summary>
		/// Returns string.Empty for a non-STRING key or when the manager is missing, the same as a
		/// stored empty value.
		/// </summary>
		public string GetString(int seq = -1)
		{
			if (Data_Unit != DataUnit.STRING)
				return string.Empty;

			if (BasisDataManager.Instance == null)
				return string.Empty;

			return HasDetail ? BasisDataManager.Instance.GetString(this, seq) : BasisDataManager.Instance.GetString(this);
		}

		/// <summary>
		/// A PERCENT key comes back unscaled: a stored 25 returns 25, not 0.25.
		/// </summary>
		public int GetInt(int seq = -1)
		{
			if (Data_Unit != DataUnit.INTEGER && Data_Unit != DataUnit.PERCENT)
				return 0;

			if (BasisDataManager.Instance == null)
				return 0;

			return HasDetail ? BasisDataManager.Instance.GetInt(this, seq) : BasisDataManager.Instance.GetInt(this);
		}

		/// <summary>
		/// Reads the stored whole number through GetInt and scales it, so a PERCENT value of 25
		/// gives 0.25f and a PERMILLE value of 25 gives 0.025f.
		/// </summary>
		public float GetFloat(int seq = -1)
		{
			float data = 0f;

			if (Data_Unit != DataUnit.PERCENT && Data_Unit != DataUnit.PERMILLE)
				return data;

			if (BasisDataManager.Instance == null)
				return data;

			data = HasDetail ? (float)BasisDataManager.Instance.GetInt(this, seq) : (float)BasisDataManager.Instance.GetInt(this);

			// The unit check above leaves only PERCENT or PERMILLE here, so anything other than
			// PERCENT takes the 0.001 factor.
			return data * (Data_Unit == DataUnit.PERCENT ? 0.01f : 0.001f);
		}

		/// <summary>
		/// The enum's numeric value becomes the sequence number; BASIS_ITEM_ID is an INTEGER key
		/// with HasDetail set, so this goes through the manager's GetInt(this, seq), or returns 0
		/// if there is no manager.
		/// </summary>
		public static int GetItemID(E_BasisItem basisItem)
		{
			return BasisType.BASIS_ITEM_ID.GetInt((int)basisItem);
        }
	}
}

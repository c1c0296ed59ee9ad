using UnityEngine;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using EnhancedEnum;

/// <summary>
/// One instance per message code. The string key is the code number sent on the wire, and the value
/// is a readable label. Each instance also holds its own handler delegate, callback queues and
/// optional cached reply, so this state is shared by everyone who uses that code.
/// </summary>
public class Protocol : EnumBaseType<Protocol, string, string>
{
    #region EnumProperty

    public const byte BYTE_0 = 0;
    public const byte BYTE_1 = 1;
    public const short SHORT_0 = 0;
    public const short SHORT_1 = 1;

    /// <summary>
    /// The currency used for a purchase. The byte values are sent as they stand, so they must not
    /// be renumbered.
    /// </summary>
    public enum BuyType : byte
    {
        GOLD = BYTE_0, 		// 골드  (일반아이템)
        CASH = BYTE_1,		// 캐쉬+리본  (캐쉬아이템)
        BUDDY = 2,	// 버디   (레전드아이템)
        HONOR = 3,	// 명예포인트  (펫아이템)
    }

    /// <summary>
    /// Result callback: isSuccess is true only when rCode is SUCCESS. rCode is never null by the
    /// time it is passed.
    /// </summary>
    public delegate void OnSFSEvent(bool isSuccess, SFSObject sfsObject, ResultCode rCode);

    #endregion

    #region 분류

    // ---------------------------------------------------
    // 기본 연결 통신 변수		#필수
    public static readonly Protocol LOGIN_SERVER_INFO = new Protocol("1", "로그인 서버 확인", false, false);	// 요청/응답				/OnGetLoginServerInfo
    public static readonly Protocol SERVER_SYNC_TIME = new Protocol("2", "서버 시간 동기화", false, false);	// 바로받음
    public static readonly Protocol RESOURCE_VERSION = new Protocol("3", "리소스 버전 확인", false, false);	// 요청/응답				/OnResourceVersion
    public static readonly Protocol SERVER_TIME = new Protocol("4", "서버시간 조회", false, false);			// 요청/응답
    public static readonly Protocol PUBLIC_MESSAGE = new Protocol("5", "전체 메시지", false, false);			// 요청/응답

    // ---------------------------------------------------
    // 캐릭터 영역
    public static readonly Protocol USER_INFO = new Protocol("11", "계정(유저) 정보", false, false);	// 요청/응답
    public static readonly Protocol CHARACTER_LIST = new Protocol("12", "캐릭터 정보리스트 요청", false, true);
    public static readonly Protocol CREATE_CHARACTER = new Protocol("13", "캐릭터 생성", false, true);   // (재사용)			/OnRequestCreateCharacter
    public static readonly Protocol DELETE_CHARACTER = new Protocol("14", "캐릭터 삭제", false, true);   // (재사용)			/OnRequestDeleteCharacter
    public static readonly Protocol BUY_CHARACTER_SLOT = new Protocol("15", "캐릭터 슬롯 구매", false, true); // (재사용)			/OnRequestBuyCharacterSlot
    public static readonly Protocol JOIN_GAME_MAP = new Protocol("16", "게임 시작_게임맵에 입장(월드접속)", false, true);  // (재사용)		/OnRequestJoinGameMap
    public static readonly Protocol REJOIN_GAME_MAP = new Protocol("17", "캐릭터 게임맵 재입장(월드접속)", false, true);  // (재사용)		/OnRequestJoinGameMap

    // ---------------------------------------------------
    // 인벤,창고 영역
    public static readonly Protocol USER_STORAGE_ITEMS = new Protocol("18", "유저 창고아이템 조회", false, true);
    public static readonly Protocol BUY_ITEM = new Protocol("19", "아이템 구매 요청(일반,캐쉬,레전드)", true, true);
    public static readonly Protocol ITEM_MOVE = new Protocol("20", "아이템 이동 및 탈착", true, true);
    public static readonly Protocol ITEM_SELL = new Protocol("21", "아이템 판매", true, true);
    public static readonly Protocol ITEM_SEAL_OFF = new Protocol("22", "아이템 봉인 해제", true, true);
    public static readonly Protocol BATTLE_POINT_CHARGING = new Protocol("23", "BP 충전", true, true);
    public static readonly Protocol ITEM_USE_GAME = new Protocol("24", "인게임아이템 사용", true, false);      // (로비)
    public static readonly Protocol ITEM_USE_FEATHERS = new Protocol("25", "깃털아이템 사용", true, true);      // (로비)
    public static readonly Protocol TREASURE_BOX_OPEN = new Protocol("26", "보물박스 오픈", true, true);       // (로비)

    // ---------------------------------------------------
    // 친구 리스트 기능
    public static readonly Protocol FRIEND_SEARCH = new Protocol("27", "친구검색", true, true);	/* X */
    public static readonly Protocol FRIEND_REQUEST = new Protocol("28", "친구신청", true, true);	/* X */
    public static readonly Protocol FRIEND_REQUEST_LIST = new Protocol("29", "친구신청리스트", true, true);		/* X */
    public static readonly Protocol FRIEND_REQUEST_PROC = new Protocol("30", "친구신청처리", true, true);		/* X */
    public static readonly Protocol FRIEND_INFO = new Protocol("31", "친구정보", true, true);	/* X */ /* 캐릭토리 선택정보(랭크) 요청*/

    public static readonly Protocol FRIEND_INFO_BY_NAME = new Protocol("32", "친구정보 이름으로 검색", true, true);	/* O */
    public static readonly Protocol FRIEND_LIST = new Protocol("33", "친구목록", true, true);   /* O */	/* 내 정보, 추천 목록 */
    public static readonly Protocol FRIEND_DELETE = new Protocol("34", "친구삭제", true, true);	/* X */
    public static readonly Protocol FRIEND_RANDOM = new Protocol("35", "랜덤 친구 찾기", true, true);	/* X */
    public static readonly Protocol SEASON_COSTUME = new Protocol("36", "시즌제 코스튬 조회", true, true);    //##추가됨   // (로비)

    // ---------------------------------------------------
    // 리그 테이블
    public static readonly Protocol LEAGUE_TABLE = new Protocol("40", "리그테이블 조회", true, true);			/* X */ // (로비)
    public static readonly Protocol LEAGUE_BATTLE_START = new Protocol("41", "리그도전하기 시작", true, true);			/* X */ // (로비)
    public static readonly Protocol LEAGUE_BATTLE_END = new Protocol("42", "리그도전하기 종료", true, true);			/* X */ // (로비)
    public static readonly Protocol LEAGUE_TABLE_PRE = new Protocol("43", "리그 이전테이블 조회", true, true);      //##추가됨 //OnRequestLeagueTablePre
    public static readonly Protocol LEAGUE_REWARD = new Protocol("44", "리그보상조회", true, true);			/* X */ // (로비)

    // ---------------------------------------------------
    // 스킬 기능
    public static readonly Protocol SKILL_LEVELUP = new Protocol("51", "스킬 레벨업", true, true);		/* X */ // (로비)
    public static readonly Protocol SKILL_SLOT_CHANGE = new Protocol("52", "스킬 슬롯 변경", true, true);		/* X */ // (로비)

    // ---------------------------------------------------
    // 메일 박스
    public static readonly Protocol MAIL_LIST = new Protocol("53", "메일 리스트 조회", true, true);
    public static readonly Protocol MAIL_GET = new Protocol("54", "메일 받기", true, true);             // (로비)
    public static readonly Protocol MAIL_GET_ALL = new Protocol("55", "메일 모두 받기", true, true);         // (로비)
    public static readonly Protocol LETTER_SEND = new Protocol("56", "편지 보내기", true, true);           // (로비)
    public static readonly Protocol LETTER_LIST = new Protocol("57", "편지 목록 조회", true, true);
    public static readonly Protocol LETTER_DELETE = new Protocol("58", "편지삭제", true, true);
    public static readonly Protocol LETTER_GIFT_GET = new Protocol("59", "편지첨부획득", true, true);       //##추가됨 //OnRequestLetterGetGift
    public static readonly Protocol LETTER_READ = new Protocol("60", "편지 읽기", true, false);         //##추가됨 //OnRematchLetterRead

    // ---------------------------------------------------
    // 기타 기능들
    public static readonly Protocol TUTORIAL_FINISH = new Protocol("61", "튜토리얼 완료 처리", true, false);		/* X */	// {완료}	// (로비)
    public static readonly Protocol ITEM_UPGRADE = new Protocol("62", "아이템 강화", true, true);				/* X */ // (로비)
    public static readonly Protocol ITEM_UPGRADE_NEXT = new Protocol("63", "아이템 승급", true, true);				/* X */ // (로비)
    public static readonly Protocol QUEST_INFO = new Protocol("64", "퀘스트 정보 조회", true, true);             // (로비)
    public static readonly Protocol QUEST_START = new Protocol("65", "퀘스트 시작", true, true);					// (로비)
    public static readonly Protocol QUEST_REWARD = new Protocol("66", "퀘스트 보상 선택", true, true);           // (로비)
    public static readonly Protocol QUEST_END = new Protocol("67", "퀘스트 종료", true, true);					// (로비)
    public static readonly Protocol RESULT_USER_DAILY_CALC = new Protocol("68", "유저 일일정산", true, true);		// (알림)
    public static readonly Protocol RESULT_CHAR_DAILY_CALC = new Protocol("69", "케릭터 일일정산", true, true);      // (알림) //캐릭터 종료후 알림 사용 가능. 캐릭터 창을 끈 상태라서.
    public static readonly Protocol RESULT_VIP_UPDATE = new Protocol("70", "VIP갱신알림", true, false);        // (알림) // (로비)
    public static readonly Protocol ROULETTE_USE = new Protocol("71", "룰렛사용", true, true);              // (로비)
    public static readonly Protocol RESULT_ROULETTE = new Protocol("72", "룰렛알람", true, false);            // (알림)
    public static readonly Protocol BUY_DIA_PRODUCT_ID = new Protocol("73", "다이아샵 상품코드 조회", false, true);    // (로비)
    public static readonly Protocol BUY_DIA_SHOP_DIA = new Protocol("74", "다이아샵_다이아구매", false, true);        // (로비)
    public static readonly Protocol ACHIEVE_LIST = new Protocol("75", "업적 리스트", true, true);              //(로비)
    public static readonly Protocol ACHIEVE_REWARD = new Protocol("76", "업적 보상받기", true, true);          //(로비)
    //주기적으로 호출(로비에서 처리)
    public static readonly Protocol ACHIEVE_NEW = new Protocol("77", "업적달성 알림", true, true);            // (정산) <맞지 않는 분류 입니다>
    public static readonly Protocol PUSH_REGISTERED = new Protocol("78", "알림 등록", false, true);      //(로비)
    public static readonly Protocol PUSH_UNREGISTERED = new Protocol("79", "알림 해제", false, true);   //(로비)
    public static readonly Protocol MAIN_MISSION_REWARD = new Protocol("80", "메인미션 보상받기", true, true);    //## 추가됨 (로비)
    public static readonly Protocol RESULT_MAIN_MISSION = new Protocol("81", "메인미션 갱신", true, true);      //## 추가됨 (알림) 로비에서만 처리
    public static readonly Protocol ACCOUNT_DROP = new Protocol("82", "탈퇴하기", false, true);       // (로비)
    public static readonly Protocol SKILL_POINT_BUY = new Protocol("83", "스킬 포인트 구매", true, true);    // (로비)
    public static readonly Protocol SKILL_INIT = new Protocol("84", "스킬 초기화", true, true);    // (로비)

    // ---------------------------------------------------
    // 이벤트 영역 추가(로비)
    public static readonly Protocol BUY_EVENT_POPUP_ITEM = new Protocol("85", "이벤트 팝업 아이템 구매확인", true, true);    // (로비)
    public static readonly Protocol BUY_ALL_BEAUTY = new Protocol("86", "뷰티 아이템 전체 구입", true, true);    // (로비)

    // ---------------------------------------------------
    // 전직 영역
    public static readonly Protocol ITEM_SOUL_INFO = new Protocol("87", "아이템 소울 정보", true, true);   // (로비)
    public static readonly Protocol ITEM_SOUL_GRANT = new Protocol("88", "아이템 소울 부여", true, true);   // (로비)

    public static readonly Protocol DAILY_QUEST_INFO = new Protocol("90", "요일던전 정보", true, true);     //##추가됨 // 계속 요청 필요 없음  // (로비)
    public static readonly Protocol RESULT_USER_CHAR_NEW = new Protocol("91", "유저,케릭터알림", true, true);   //##추가됨 // (알림) 로비,인게임 확인 필요
    public static readonly Protocol RESULT_ITEM_GET = new Protocol("92", "아이템 획득 알림", true, true);     //##추가됨 // (알림) 인게임은 미션,던젼 상관없이 알림 전부 필요
    public static readonly Protocol RESULT_CHAT_NOTICE_UPDATE = new Protocol("93", "채팅 공지 갱신 알림", true, true);    //##추가됨 // (로비)

    public static readonly Protocol RESULT_TOWN_ONOFF = new Protocol("94", "마을 ONOFF 알림", true, true);           //## 추가됨 (알림) // (로비)
    public static readonly Protocol FRIEND_ACCOMPANY_LIST = new Protocol("95", "동행 친구 목록", true, true);              //## 추가됨 //## 중복 요청 허용 로비에서만 처리 // (로비)

    // ---------------------------------------------------
    // 억만장자 영역
    public static readonly Protocol STORY_BOOK_LIST = new Protocol("96", "스토리북 리스트", true, true);        //## 추가됨 //(로비)
    public static readonly Protocol RESULT_STORY_BOOK_OPEN = new Protocol("97", "스토리북 오픈 알림", true, true);      //## 추가됨 (알림)

    // ---------------------------------------------------
    // 내정보 ONOFF 기능 추가(로비)
    public static readonly Protocol USER_IMG_ONOFF = new Protocol("99", "유저 프로필 사진 ONOFF", true, true);        //## 추가됨

    // ---------------------------------------------------
    // 이벤트 게이지 추가(로비)
    public static readonly Protocol EVENT_DUNGEON_INFO = new Protocol("100", "이벤트 던전 정보", true, true);	 //## 추가됨 이벤트 정보
    public static readonly Protocol EVENT_DUNGEON_CHAR_INFO = new Protocol("101", "이벤트 던전 캐릭터 정보", true, true);	 //## 추가됨 캐릭터 정보

    public static readonly Protocol EVENT_DUNGEON_START = new Protocol("102", "이벤트 던전 시작", true, true);    //## 추가됨 이벤트 시작정보 // (로비)
    public static readonly Protocol EVENT_DUNGEON_END = new Protocol("103", "이벤트 던전 종료", true, true);      //## 추가됨 이벤트 정보끝 // (로비)
    public static readonly Protocol EVENT_DUNGEON_REWARD = new Protocol("104", "이벤트 던전 보상받기", true, true);      //## 추가됨 이벤트 보상 // (로비)

    // ---------------------------------------------------
    // 코스튬 합성기능 추가(로비)
    public static readonly Protocol ITEM_COSTUME_COMBINE = new Protocol("105", "코스튬 아이템 합성", true, false);   //## 추가됨

    // ---------------------------------------------------
    // 아이템 분해 기능 추가(로비)
    public static readonly Protocol ITEM_DISMANTLE = new Protocol("106", "아이템 분해", true, false);     //## 추가됨

    // ---------------------------------------------------
    // 스토어 리뷰하기
    public static readonly Protocol USER_REVIEW_CASH = new Protocol("107", "스토어 리뷰 Cash 지급", false, true);      //## 추가됨 //(로비)

    // ---------------------------------------------------
    // 인벤토리 칸확장
    public static readonly Protocol INVEN_EXPAND = new Protocol("108", "인벤토리 확장", true, true);      //## 추가됨 //(로비)

    public static readonly Protocol STORAGE_EXPAND = new Protocol("109", "창고확장", true, true);         //(로비)

    #endregion

    #region 마을, 채팅, 귓말, 던전, 미션(로비x 마을o 인게임o)

    // ---------------------------------------------------
    // 던전 
    public static readonly Protocol PET_GROWTH = new Protocol("190", "펫 성장", true, true);     //## 추가됨

    public static readonly Protocol PET_UPGRADE = new Protocol("191", "펫 진화", true, true);     //## 추가됨

    // ---------------------------------------------------
    // 펫 영역
    public static readonly Protocol PET_BUY = new Protocol("192", "펫 구매", true, true);     //## 추가됨

    public static readonly Protocol PET_SELL = new Protocol("193", "펫 판매", true, true);    //## 추가됨
    #endregion

    #region 마을, 던전 프로토콜

    // ---------------------------------------------------
    // 유저룸
    public static readonly Protocol REQUEST_CHANGE_SERVER = new Protocol("110", "서버 체인지 요청", true, true);
    public static readonly Protocol REQUEST_OUT_ROOM = new Protocol("112", "유저룸 퇴장 요청", true, false);
    public static readonly Protocol REQUEST_JOIN_ROOM = new Protocol("113", "유저룸 참가 요청", true, false);
    public static readonly Protocol REQUEST_JOIN_ROOM_USER = new Protocol("114", "룸에 유저가 들어옴", true, false);
    public static readonly Protocol REQUEST_MOVE_USER = new Protocol("115", "이동 처리", true, false);
    public static readonly Protocol REQUEST_USERROOM_ALLSEND = new Protocol("116", "보내온것 그대로 리턴패킷", true, false);
    public static readonly Protocol REQUEST_JOIN_TOWN_ROOM = new Protocol("117", "유저룸 채널에 참가 요청", true, false);

    public static readonly Protocol REQUEST_TOWN_ROOM_ALLSEND = new Protocol("118", "보내온것 그대로 리턴패킷", true, false);

    public static readonly Protocol REQUEST_TOWN_ROOM_MOVE_USER = new Protocol("119", "채널 이동 처리", true, false);


    // ---------------------------------------------------
    // Arena 채팅
    public static readonly Protocol REQUEST_JOIN_CHANNEL_CHAT = new Protocol("120", "채팅 채널방에 조인 한다.", true, false);   //(주석! 레거시 소스코드) #아비타로 들어왔을때 채팅방에 들어가는 것은 공통으로 해준다.
    public static readonly Protocol REQUEST_CHANNEL_CHAT_MSG = new Protocol("121", "채널 채팅 메세지", true, false);
    //통합 관련으로 인하여 Public 동시에 분리하여 작업
    public static readonly Protocol REQUEST_CHAT_WHISPER_MSG = new Protocol("123", "귓속말 메세지", true, false);

    public static readonly Protocol RESULT_CHAT_WISPER_MSG = new Protocol("124", "귓속말 메세지를 받음", true, false);	//## 받는 사람에게 보낸다.

    public static readonly Protocol REQUEST_TOWN_ROOM_ENTER = new Protocol("126", "마을 입장", true, false);			//#(주석! 레거시 소스코드) 캐릭터 목록 보여줄때 실제 캐릭터 입장전 갯수를 알려주기 위해 사용
    public static readonly Protocol REQUEST_CHANGE_TOWN_ROOM = new Protocol("127", "마을 변경-친구따라가기", true, false);	//## 친구가 있는 건물에 화면이동을 한다. 수락
    public static readonly Protocol REQUEST_OUT_TOWN_ROOM = new Protocol("128", "채널방 퇴장", true, false);			//##채널에서 나간다. 채널 목록을 보고 있는 사람에게 갱신 메시지를 보낸다
    public static readonly Protocol RESULT_ENTER_TYPE = new Protocol("129", "채널방에 유저 위치", true, false);

    public static readonly Protocol RESULT_CHANGE_CHAR_EQUIP = new Protocol("130", "캐릭터 장비 변경됨", true, false);

    public static readonly Protocol REQUEST_PING = new Protocol("132", "핑퐁", true, false);
    public static readonly Protocol REQUEST_TOWN_ROOM_CHAT = new Protocol("133", "마을-채팅", true, false);			//##로비 채팅
    public static readonly Protocol REQUEST_CHANGE_TOWN_ROOM_WITHNAME = new Protocol("134", "마을 변경-마을 이름으로 가기", true, false);    //##market
    //(주석! 레거시 소스코드) 마을 이름으로 참가
    public static readonly Protocol REQUEST_JOIN_TOWN_ROOM_WITHNAME = new Protocol("135", "룸 이름을 가지고 타운 참가 요청", true, false);
    public static readonly Protocol REQUEST_NORMAL_CHAR_INFO = new Protocol("136", "채팅-캐릭터 정보", true, true);      //## 캐릭터 정보 조회 ##채팅시 캐릭터 클릭했을때 사용

    public static readonly Protocol REQUEST_CHAR_LEVELUP_INFO = new Protocol("137", "캐릭터 레벨업", true, false);		//## 술집등에서 어떤 사람이 레벨업했는지 알려줌
    public static readonly Protocol REQUEST_CANCEL_MATCHING_TOWN = new Protocol("138", "마을 매칭 취소", true, true);	//# 현재 로비 대기자 중 매칭 정보를 넘겨받음
    public static readonly Protocol REQUEST_MATCH_TOWN_DAILY = new Protocol("139", "마을 매칭", true, true);
    public static readonly Protocol REQUEST_MATCH_DUNGEON_DAILY = new Protocol("140", "요일던전 매칭", true, true);	/*dungeonMatch*/	//#네트원 매칭 (Newtwork Match)
    public static readonly Protocol REQUEST_CANCEL_MATCHING = new Protocol("141", "요일던전 매칭 취소", true, true);
    public static readonly Protocol REQUEST_CREATE_DUNGEON_DAILY = new Protocol("142", "레이드 던전 방 생성", true, true);
    public static readonly Protocol REQUEST_OUT_DUNGEON_DAILY = new Protocol("143", "요일던전 방 나가기", true, true);
    public static readonly Protocol REQUEST_DUNGEON_DAILY_FRIEND = new Protocol("144", "레이드 던전에서 친구요청", true, true);	//## 개인 메시지

    public static readonly Protocol REQUEST_DUNGEONROOM_ALLSEND = new Protocol("145", "던전-브로드캐스트", true, false);
    public static readonly Protocol REQUEST_DUNGEON_LOAD_COMPLETE = new Protocol("146", "유저의 던전 로딩완료", true, true);
    public static readonly Protocol REQUEST_DUNGEONROOM_MOVE_USER = new Protocol("147", "던전 이동 처리", true, false);
    //(주석! 레거시 소스코드) 임시 완료요청
    public static readonly Protocol REQUEST_DUNGEON_DAILY_ACCEPT_INVITE = new Protocol("148", "친구 초대 수락", true, true);
    public static readonly Protocol REQUEST_DUNGEON_DAILY_REJECT_INVITE = new Protocol("149", "친구 초대 거절", true, false);
    public static readonly Protocol RESULT_DUNGEON_LOAD = new Protocol("150", "던전 시작전 로딩", true, true);	    //(로비에서 등록 되는 메시지)
    public static readonly Protocol REQUEST_JOIN_DUNGEON_DAILY = new Protocol("151", "방 입장 요청", true, true);
    public static readonly Protocol RESULT_OUT_DUNGEON_USER = new Protocol("152", "던전에서 사람이 나감", true, false);

    public static readonly Protocol RESULT_MONSTER_SENDDATA = new Protocol("153", "몬스터 토탈데이타", true, false);		//## 몬스터 생성
    public static readonly Protocol RESULT_DUNGEON_REQUEST_FRIEND = new Protocol("154", "친구 초대 요청", true, false);
    public static readonly Protocol RESULT_DUNGEON_INVITE_REJECT = new Protocol("155", "친구 초대 거절", true, false);
    public static readonly Protocol RESULT_JOIN_DUNGEONROOM = new Protocol("156", "던전 입장", true, true);	   //## 새로운 유저가 들어옴
    public static readonly Protocol REQUEST_CHANGE_DUNGEONROOM = new Protocol("157", "서버 변경 요청-던전방 친구초대", true, true);

    public static readonly Protocol REQUEST_DUNGEON_DAILY_FRIEND_CANCEL = new Protocol("158", "던전에서 친구요청 취소", true, true);
    public static readonly Protocol REQUEST_DUNGEONROOM_START = new Protocol("159", "멀티던전 시작", true, true);		//## 네트웍 던젼에 성공시
    public static readonly Protocol REQUEST_DUNGEONROOM_ATTACK = new Protocol("160", "어택 프로세스", true, false);		//## 공격 처리
    public static readonly Protocol REQUEST_DUNGEONROOM_MONSTERSKILL = new Protocol("161", "몬스터스킬 공격", true, false);

    //(주석! 레거시 소스코드) 일일, 주간 던전 조회 후 부터는 서버에서 보내주지 않는다. 다시 클라에서 요청하지 않는다.처음 한번 보내준 정보에 기반하여 계속 협업해야한다.
    public static readonly Protocol REQUEST_DUNGEON_LIST = new Protocol("162", "던전 리스트", true, true); //Character server //## 일일 던전/ 주간 던전 방 정보 요청

    public static readonly Protocol RESULT_DUNGEONROOM_CHANGESTAGE = new Protocol("165", "던전 스테이지바뀜", true, false);  //## 다른 로그인 유저에게 누가 방건너뛰기함 정보
    public static readonly Protocol RESULT_DUNGEONROOM_ENDSTAGE = new Protocol("166", "던전 끝", true, false);

    public static readonly Protocol RESULT_DOTDAMAGE = new Protocol("167", "도트데미지", true, false);
    public static readonly Protocol RESULT_NETDUNGEON_ACTIVE = new Protocol("168", "액티브던젼", true, true);
    public static readonly Protocol RESULT_USER_PLUSHPMP = new Protocol("169", "유저 HPMP 변화", true, false);
    public static readonly Protocol RESULT_USER_FEATHERS = new Protocol("170", "유저 부활", true, false);				//## 부활결과
    public static readonly Protocol RESULT_HPMP_REGEN = new Protocol("171", "HPMP리젠", true, false);

    //(레거시 소스코드) 동시 일일, 주간 던전에 들어갔을때는 서버에서 바로 보내줌
    public static readonly Protocol RESULT_CHAR_LEVELUP_INFO = new Protocol("172", "캐릭터 레벨업", true, false);
    public static readonly Protocol RESULT_SKILL_WAITTIME = new Protocol("173", "스킬을 쓸수 없는 타임", true, false);			//## 스킬이 아직 준비 안됨.
    public static readonly Protocol REQUEST_DUNGEON_END = new Protocol("174", "멀티던전 보상", true, true);
    public static readonly Protocol REQUEST_DUNGEON_REWARD = new Protocol("175", "멀티던전 보상", true, true);
    public static readonly Protocol REQUEST_DUNGEONROOM_ALLSEND_AI = new Protocol("176", "던전-브로드캐스트AI", true, false);

    public static readonly Protocol REQUEST_DUNGEON_RANKING = new Protocol("177", "멀티던전 랭킹조회", true, true);
    public static readonly Protocol RESULT_CHANAGE_AGRO = new Protocol("178", "AI계산 변경", true, false);

    public static readonly Protocol REQUEST_INVITEROOM_BYCHATTING = new Protocol("183", "네트웍던젼초대-채팅방", true, false);	//## 던전 매치함.
    public static readonly Protocol REQUEST_MATCH_DUNGEON_MISSION = new Protocol("184", "네트웍 던전 매칭 - mission", true, false);	//##미션 매칭함.

    public static readonly Protocol REQUEST_MATCH_PVPTAG = new Protocol("187", "매칭 PVP TAG", true, true);
    public static readonly Protocol REQUEST_PVP_RANKING = new Protocol("188", "PVP랭킹 요청", true, true);
    public static readonly Protocol REQUEST_CHOICE_RANDOMITEM = new Protocol("189", "PVP 랜덤 아이템", true, true);

    //(주석! 레거시 소스코드) pvp 매칭 관련 프로토콜 
    public static readonly Protocol RESULT_DUNGEON_MATCH_PVP = new Protocol("199", "PvP매칭 완료", true, true);
    public static readonly Protocol RESULT_DUNGEON_LOAD_PVP = new Protocol("200", "pvp 시작전 로딩", true, true);
    public static readonly Protocol REQUEST_DUNGEON_LOAD_COMPLETE_PVP = new Protocol("201", "유저의 pvp던전 로딩완료", true, true);
    public static readonly Protocol REQUEST_DUNGEONROOM_END_PVP = new Protocol("202", "pvp던전 종료", true, true); //##승리자가 pvp 종료 요청  //##서버는 DungeonRoom의 HandleMsg_MultiRoom 에서 처리

    //# pvp시 캐쉬 아이템 사용시
    public static readonly Protocol REQUEST_CONSUME_CASHITEM_PVP = new Protocol("203", "캐쉬 아이템 사용", true, true);

    public static readonly Protocol REQUEST_CHANGE_PVPTAG_CHAR = new Protocol("204", "체인지 tag 캐릭터", true, false);
    public static readonly Protocol REQUEST_CHECK_LEFTTIME = new Protocol("205", "남은 시간 체크.", true, false);	//##전송 프로토콜 도  1:30 30  이하 부터 반복 처리.
    public static readonly Protocol REQUEST_CHANGE_PET_PVP = new Protocol("206", "PVP시 체인지 펫", true, false);

    //# 현재 pvp open condition 시간 요청.
    public static readonly Protocol REQUEST_OPEN_INFO_PVP = new Protocol("208", "PVP 오픈 시간 정보.", true, true);

    public static readonly Protocol RESULT_DUNGEON_MATCH_PVP_FAIL = new Protocol("209", "매칭 실패..", true, false);

    //아이템 스킬 추가
    public static readonly Protocol ITEM_SKILL_HEALHP = new Protocol("211", "아이템스킬- HEAL HP", true, false);
    public static readonly Protocol ITEM_SKILL_HEALMP = new Protocol("212", "아이템스킬 - HEAL MP", true, false);
    public static readonly Protocol REQUEST_PVP_REWARD = new Protocol("213", "PVP 보상 받기", true, true);
    public static readonly Protocol REQUEST_PVP_REWARD_LIST = new Protocol("214", "PVP 보상 목록", true, true);

    #endregion

    #region 라인 관련 로비 프로토콜
    //# 로비 - 라인 친구 정보 조회
    public static readonly Protocol LINE_FRIEND_LIST = new Protocol("220", "라인 친구 목록", true, true);
    //# 로비 - 라인 친구 초대 요청
    public static readonly Protocol LINE_FRIEND_INVITE = new Protocol("221", "라인 친구 초대", true, true);
    //# 로비 - 라인 친구 초대메시지 조회
    public static readonly Protocol LINE_FRIEND_INVITE_LOCK_LIST = new Protocol("222", "라인 친구 초대 잠금 목록", true, true);
    //# 로비 - 라인 친구 포인트 보내기
    public static readonly Protocol FRIEND_POINT_SEND = new Protocol("223", "친구포인트 보내기", true, true);
    //# 로비 - 라인 타임라인 등록 여부 전송
    public static readonly Protocol LINE_TIME_LINE_SEND = new Protocol("224", "라인타임라인등록", true, true);
    #endregion

    #region 로비, 마을, 술집, 던전, 미션 (길드 프로토콜)
    //# 핫(XXX) 사랑(LOVE) 친밀(HEART 하트) 우정(FRIEND_POINT) 희망(XXX) 헌신(XXX) <- 레벨명
    public static readonly Protocol GUILD_CREATE = new Protocol("230", "길드창설", true, true);			// (로비)
    public static readonly Protocol GUILD_LIST = new Protocol("231", "길드 목록", true, true);				// (로비)
    public static readonly Protocol GUILD_SEARCH = new Protocol("232", "길드 검색", true, true);			// (로비)
    public static readonly Protocol GUILD_MY = new Protocol("233", "내길드 정보", true, true);				// (로비)
    public static readonly Protocol GUILD_CHANGE_INTRO = new Protocol("234", "길드 소개글 변경", true, true);		// (로비)
    public static readonly Protocol GUILD_JOIN_REQUEST = new Protocol("235", "길드 가입 신청", true, true);		// (로비)
    public static readonly Protocol GUILD_REQUEST_LIST = new Protocol("236", "길드 가입 신청 목록", true, true);	// (로비)
    public static readonly Protocol GUILD_REQUEST_PROC = new Protocol("237", "길드 가입 신청 처리", true, true);	// (로비)
    public static readonly Protocol GUILD_MEMBER_KICK = new Protocol("238", "길드 강제 탈퇴", true, true);		// (로비)
    public static readonly Protocol GUILD_OUT = new Protocol("239", "길드 자진 탈퇴", true, true);			// (로비)
    public static readonly Protocol GUILD_LEVELUP = new Protocol("240", "길드 레벨업", true, true);			// (로비)
    public static readonly Protocol GUILD_CHAT_MSG = new Protocol("241", "길드 채팅", true, false);			/* X */ // (로비)
    public static readonly Protocol GUILD_BOARD_LIST = new Protocol("242", "길드게시판 조회", true, true);         // (로비)
    public static readonly Protocol GUILD_BOARD_WRITE = new Protocol("243", "길드게시판 작성", true, true);       // (로비)
    public static readonly Protocol GUILD_BOARD_DELETE = new Protocol("244", "길드게시판 삭제", true, true);           // (로비)
    public static readonly Protocol GUILD_GRANT_PART_MASTER = new Protocol("245", "길드 관리자 임명", true, true);			// (로비)
    public static readonly Protocol GUILD_MASTER_CHANGE = new Protocol("246", "길드 마스터 위임", true, true);			// (로비)
    public static readonly Protocol GUILD_STATUS_CHANGE = new Protocol("247", "길드 정보 갱신됨", true, true);			// (로비)
    public static readonly Protocol GUILD_SKILL_LIST = new Protocol("248", "길드 스킬 리스트", true, true);			// (로비)
    public static readonly Protocol GUILD_SKILL_LEVELUP = new Protocol("249", "길드 스킬 레벨업", true, true);			// (로비)
    #endregion

    #region 로비, 던전 (시련의 탑)
    //(로비 화면) #정보 조회했을때 보내준다.
    //로비 - 시련의 탑 정보 요청
    public static readonly Protocol TRIALTOWER_INFO = new Protocol("250", "시련의탑 정보", true, true);
    //(로비 화면) #특정 층 칸(배치순) 선택 조회
    //로비 - 특정 층 관련 정보 정보 요청
    public static readonly Protocol TRIALTOWER_STAGE = new Protocol("251", "시련의탑 층정보", true, true);
    //(로비 화면) #시련의 탑 시작
    //로비 - 시련의 탑 시작
    public static readonly Protocol TRIALTOWER_START = new Protocol("252", "시련의탑 시작", true, true);
    //(던전 화면) #요청 하지 않고 우편물처럼 받아와도 되지만 사용할 목적으로 만들어둔다.
    //던전 - 시련의 탑 보상 리스트 요청
    public static readonly Protocol TRIALTOWER_PROGRESS = new Protocol("253", "시련의탑 진행중", true, true);
    //던전 - 시련의 탑 종료
    public static readonly Protocol TRIALTOWER_END = new Protocol("254", "시련의탑 종료", true, true);
    #endregion

    #region 던전, 미션
    //# 미션 갈림길 선택
    public static readonly Protocol MISSION_NEWTWORK_CHOICEFORK = new Protocol("260", "네트웍-미션에서 갈림길 선택", true, false);
    public static readonly Protocol MISSION_NEWTWORK_NEXT_ZONE = new Protocol("261", "네트웍-미션에서 존 이동", true, true);
    public static readonly Protocol MISSION_NEWTWORK_NEXT_ZONE_READY = new Protocol("262", "네트웍-미션에서 존 이동 레디패킷", true, true);
    public static readonly Protocol REQUEST_DUNGEONROOM_MOVE_USER_Z = new Protocol("263", "던전 이동 처리-z", true, true);
    public static readonly Protocol MISSION_NEWTWORK_END = new Protocol("264", "미션 던전 종료", true, true);
    public static readonly Protocol MISSION_NEWTWORK_ATTACKTRAP = new Protocol("265", "어택 트랩", true, false);
    public static readonly Protocol REQUEST_DUNGEONROOM_CAST_MONSTERSKILL = new Protocol("266", "몬스터스킬 캐스팅", true, false);
    public static readonly Protocol MISSION_NEWTWORK_DAMAGETRAP = new Protocol("267", "데미지 트랩", true, false);
    
    //일정 시점 단위 마다 핑퐁을 요청한다. 핑퐁요청 메세지
    public static readonly Protocol PLAYER_SESSION_PING = new Protocol("270", "플레이어 세션 유지", true, false);
    #endregion

    #region 던전, 레이드

    //레이드 던젼 매칭 - 차원의 균열 이벤트
    //(로비 화면)
    public static readonly Protocol REQUEST_MATCH_DUNGEON_RAID = new Protocol("280", "레이드 던젼 매칭", true, true);
    //# 레이드 던전 내 - 레이드보스 피격
    public static readonly Protocol REQUEST_NEWTWORK_ATTACK_RAIDBOSS = new Protocol("281", "레이드보스 피격", true, true);
    //# 피격중일때 - 코어를 부수면 보스에게 피해를 진행
    public static readonly Protocol RESULT_CORE_BOSSDAMAGE = new Protocol("282", "코어를 터트려서 보스 피격됨", true, true);
    //## 아이템 옵션 변경 요청
    public static readonly Protocol ITEM_CHANGE_OPTION = new Protocol("283", "아이템 옵션변경", true, true);
    //(로비 화면)
    public static readonly Protocol EVENT_SALES_BUY = new Protocol("284", "이벤트 상점 물품 구매", true, true);		////## 이벤트화끈k
    public static readonly Protocol EVENT_SALES_LIST = new Protocol("285", "이벤트 상점 물품 리스트요청", true, true);     ////## 이벤트화끈k
    public static readonly Protocol RESULT_RAID_DUNGEON_END = new Protocol("286", "레이드 던전 종료 알림", true, true);
    #endregion

    #region 던젼, 끝없는 숲
    //(로비 화면)
    public static readonly Protocol INFINITY_FOREST_INFO = new Protocol("290", "무한의숲 정보조회", true, true);
    //(로비 화면)
    public static readonly Protocol INFINITY_FOREST_START = new Protocol("291", "무한의숲 시작", true, true);
    //(던전 화면)
    public static readonly Protocol INFINITY_FOREST_WAVE = new Protocol("292", "무한의숲 웨이브", true, false);
    #endregion

    /// <summary>
    /// Multicast delegate of permanent handlers, changed with AddEvent and RemoveEvent.
    /// </summary>
    private Protocol.OnSFSEvent baseEvent;
    private Queue<OnSFSEvent> eventQueue = new Queue<OnSFSEvent>();
    private Queue<Action> onSuccessQueue = new Queue<Action>();//성공했을때의 단일처리 이벤트들을 등록
    /// <summary>
    /// Public record of every payload handed to Send. Entries are added here and are not removed by
    /// this class.
    /// </summary>
    public Queue<SFSObject> SendSFSObjectQueue = new Queue<SFSObject>();//최대 한번의 중복이 발생할수 있다.

    //클라에서 받아들이는 프로토콜이라고 체크한다.
    public bool IsResponse
    {
        get
        {
            #region 보냈을대 처리 하지 않는 request 메시지. (b로 구분)
            if (this == REQUEST_TOWN_ROOM_ALLSEND ||
                this == REQUEST_TOWN_ROOM_MOVE_USER ||
                this == REQUEST_CHANNEL_CHAT_MSG ||
                this == REQUEST_CHAT_WHISPER_MSG ||
                this == REQUEST_CHANGE_TOWN_ROOM ||
                this == REQUEST_PING ||
                this == REQUEST_TOWN_ROOM_CHAT ||
                this == REQUEST_CHAR_LEVELUP_INFO ||
                this == REQUEST_DUNGEONROOM_ALLSEND ||
                this == REQUEST_DUNGEONROOM_MOVE_USER ||
                this == RESULT_OUT_DUNGEON_USER || //이경우 서버에서 BackWord가 없음.
                this == RESULT_MONSTER_SENDDATA ||
                this == RESULT_DUNGEON_REQUEST_FRIEND || //친구초대 팝업창은 안뜨게 한다.
                this == RESULT_DUNGEON_INVITE_REJECT ||		//받을수는 있지만 Allsend 방식이므로 안뜸. BackMsg()
                this == REQUEST_DUNGEONROOM_ATTACK ||		//Allsend 방식으로 모든 던전접속 요구함.
                this == REQUEST_DUNGEONROOM_MONSTERSKILL || //HandleMsg_MonsterSkill //[2014.03.27] 서버에서는 응답이 오지 않기에 b를 걸어준다.
                this == RESULT_DUNGEONROOM_CHANGESTAGE ||	//스테이지 바꾸기
                this == RESULT_DUNGEONROOM_ENDSTAGE || //게임 끝남.
                this == RESULT_DOTDAMAGE || //몬스터나,유저 도트맞음
                this == RESULT_USER_PLUSHPMP || //실제 도트딜 이펙트와 동시에 발생
                this == RESULT_USER_FEATHERS || //부활경험치 변경 알림  ALLSend
                this == RESULT_HPMP_REGEN || //[2014.06.11] ##다른 사람꺼도 참조할수 있다.	//ALLSEND
                this == RESULT_CHAR_LEVELUP_INFO || //통합으로발동.	//(Newtwork에서)	//통합창고에서는  USER_CHAR_INFO 발동.
                this == RESULT_SKILL_WAITTIME || //보내지는 않지만  아무것도 없는 것으로 뜸...
                this == REQUEST_DUNGEONROOM_ALLSEND_AI || // 몬스터의 AI 계산에 따른 행동
                this == REQUEST_CHECK_LEFTTIME || // PVP End time
                this == GUILD_CHAT_MSG ||	//[2014.03.31] 받는 즉시 표시
                this == MISSION_NEWTWORK_ATTACKTRAP || // 트랩 공격, 공격 유저 정보 참조.
                this == REQUEST_DUNGEONROOM_CAST_MONSTERSKILL || // [2014.07.05] 몬스터스킬을 캐스팅하는 중이다.
                this == MISSION_NEWTWORK_DAMAGETRAP ||											//이벤트 트랩은 전체 공유
                this == REQUEST_DUNGEON_DAILY_REJECT_INVITE || //이건 초대 거절.. 건너드.
                this == REQUEST_CHANGE_TOWN_ROOM ||	//테스트는 무조건.
                this == REQUEST_DUNGEONROOM_START ||
                this == REQUEST_CHANGE_TOWN_ROOM_WITHNAME ||
                this == REQUEST_JOIN_TOWN_ROOM_WITHNAME)
            {
                return false;
            }
            #endregion
            return true;
        }
    }

    /// <summary>
    /// Turns off logging for codes that arrive often enough to flood the log, such as movement,
    /// chat broadcasts and ping.
    /// </summary>
    bool isShowLog
    {
        get
        {
            // 로그 도배되니 숨기기
            if (this == REQUEST_TOWN_ROOM_MOVE_USER ||
                this == REQUEST_USERROOM_ALLSEND ||
                this == REQUEST_TOWN_ROOM_ALLSEND ||
                this == REQUEST_DUNGEONROOM_MOVE_USER ||
                this == REQUEST_CHANNEL_CHAT_MSG ||
                this == GUILD_CHAT_MSG ||
                this == REQUEST_PING)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Codes that expect no reply can always be sent again. Of the reply-bearing codes, only
    /// TUTORIAL_FINISH and FRIEND_ACCOMPANY_LIST allow it. All others return false.
    /// </summary>
    public bool IsCanDupulicationSend
    {
        get
        {
            if (!IsResponse)
            {
                return true;
            }
            else
            {
                if (this == TUTORIAL_FINISH || this == FRIEND_ACCOMPANY_LIST)
                {
                    return true;
                }
            }
            // default(bool) is false.
            return default(bool);
        }
    }

    public readonly bool IsShowLoading;
    public readonly bool IsTownEnter;   //마을 받음.

    public static ReadOnlyCollection<Protocol> GetValues()
    {
        return GetBaseValues();
    }

    public static Protocol GetByKey(string key)
    {
        return GetBaseByKey(key);
    }
    /// <summary>
    /// Keys must be unique across all entries, since GetByKey looks them up by key. IsShowLoading
    /// defaults to true when it is left out.
    /// </summary>
    public Protocol(string key, string value, bool isTownEnter, bool isShowLoading = true) : base(key, value)
    {
        this.IsTownEnter = isTownEnter;
        this.IsShowLoading = isShowLoading;
    }

    public Protocol(string key, string value, bool isTownEnter, Protocol.OnSFSEvent baseEvent, bool isShowLoading = true) : this(key, value, isTownEnter, isShowLoading)
    {
        this.baseEvent = baseEvent;
    }

    #region 저장하는 프로토콜인 경우
    float saveTime;
    /// <summary>
    /// savedTime is the cache lifetime in seconds. Zero or less means no caching.
    /// </summary>
    public Protocol(string key, string value, bool isTownEnter, float savedTime, bool isShowLoading = true) : this(key, value, isTownEnter, isShowLoading)
    {
        this.saveTime = savedTime;
    }
    public Protocol(string key, string value, bool isTownEnter, Protocol.OnSFSEvent baseEvent, float savedTime, bool isShowLoading = true) : this(key, value, isTownEnter, isShowLoading)
    {
        this.baseEvent = baseEvent;
        this.saveTime = savedTime;
    }

    float time;
    /// <summary>
    /// Drops the cached reply, so the next Send goes to the server even if the cache has not
    /// expired.
    /// </summary>
    public void ResetSavedData()
    {
        savedSFSObject = null;
    }
    SFSObject savedSFSObject;
    #endregion

    /// <summary>
    /// Handlers added here run on every reply for this code until they are removed. Adding the same
    /// delegate twice makes it run twice.
    /// </summary>
    public void AddEvent(OnSFSEvent baseEvent)
    {
        this.baseEvent += baseEvent;
    }

    public void RemoveEvent(OnSFSEvent baseEvent)
    {
        this.baseEvent -= baseEvent;
    }

    /// <summary>
    /// Does nothing when no NetworkManager instance exists: no log, no queuing and no callback.
    /// </summary>
    public void Send(SFSObject data, OnSFSEvent tempEvent = null)
    {
        if (NetworkManager.Instance == null) return;

        if (this.isShowLog)
        {
            Constants.Log("<color=yellow>클라 => 서버 : ", this, "</color>", data.GetDump(true));
        }
        // The payload is queued before the cached-reply check, so even a send answered from the
        // cache leaves its payload in SendSFSObjectQueue.
        SendSFSObjectQueue.Enqueue(data);
        // A per-call callback is queued on every send that expects a reply, so the queue pairs
        // callbacks with replies in arrival order. A null tempEvent still takes a slot, so its
        // reply runs no callback; a code that gets no reply queues only a callback given.
        if (IsResponse || tempEvent != null) eventQueue.Enqueue(tempEvent);
        // A positive saveTime turns on reply caching: once the stored reply's expiry time has
        // passed it is dropped, so the request goes to the server again. With saveTime 0 (the
        // default for every entry shown) nothing is ever cached.
        if (saveTime > 0f && time < Time.realtimeSinceStartup)
        {
            this.ResetSavedData();
        }
        // A cached reply short-circuits the network: Receive runs synchronously with the stored
        // object, so callbacks fire before Send returns.
        if (savedSFSObject == null)
            NetworkManager.Instance.Send(this, false);
        else Receive(savedSFSObject);
    }

    /// <summary>
    /// Sends an empty SFSObject for codes that carry no parameters.
    /// </summary>
    public void Send(OnSFSEvent tempEvent = null)
    {
        Send(SFSObject.NewInstance(), tempEvent);
    }

    /// <summary>
    /// Queues the success action before sending, because a cached reply is delivered inside the
    /// nested Send and must find the action already queued.
    /// </summary>
    public void Send(SFSObject data, Action onSuccess)
    {
        this.onSuccessQueue.Enqueue(onSuccess);
        // The cast picks the callback overload. The null callback still takes a slot in eventQueue.
        Send(data, (OnSFSEvent)null);
    }

    /// <summary>
    /// Handles one server reply for this code: it works out the result, notifies the permanent
    /// handlers, then at most one queued callback and one queued success action, and finally caches
    /// the reply if caching is on.
    /// </summary>
    public void Receive(SFSObject sfsObject)
    {
        if (this.isShowLog)
        {
            Constants.Log("<color=cyan>서버 => 클라 : ", this, "</color>", sfsObject.GetDump(true));
        }

        // A reply without key "0" counts as success. A byte under "0" is looked up as a
        // ResultCode.
        ResultCode rCode = ResultCode.SUCCESS;		// 변수 처리 최적화를 위해서 == 을 사용한다.
        if (sfsObject.ContainsKey("0"))
        {
            byte result = sfsObject.GetByte("0");
            rCode = ResultCode.GetByKey(result);
        }
        // isSuccess is taken before the null check below, so an unknown result byte reports
        // isSuccess false with rCode FAIL, never success.
        bool isSuccess = (rCode == ResultCode.SUCCESS);
        if (rCode == null)
        {
            rCode = ResultCode.FAIL;
        }

        // Permanent handlers run first, on every reply, including replies served from the cache.
        if (baseEvent != null)
        {
            baseEvent(isSuccess, sfsObject, rCode);
        }

        // Exactly one queued callback is consumed per reply. If the server answers once for two
        // sends, the second callback stays queued and fires on the next reply.
        if (this.eventQueue.Count > 0)
        {
            OnSFSEvent sfsEvent = this.eventQueue.Dequeue();
            if (sfsEvent != null)
            {
                sfsEvent(isSuccess, sfsObject, rCode);
            }
        }

        // The success action is dequeued whether or not the reply succeeded, so a failed reply
        // drops it without running it. This keeps the action queue aligned with replies.
        if (this.onSuccessQueue.Count > 0)
        {
            System.Action onSuccess = this.onSuccessQueue.Dequeue();
            if (isSuccess && onSuccess != null) onSuccess();
        }

        #region 저장할 필요가 있는 데이타 처리
        //[2014.06.19] 로비등으로 들어왔을 경우 신규 저장 데이타 대체 사항은 없는 것으로 확인됨.
        if (saveTime > 0f)
        {
            // For example, a saveTime of 30 and a reply at 100 s of real time keep the reply until
            // 130 s. Real time since startup is used, so pausing or scaling game time does not
            // change the expiry.
            time = Time.realtimeSinceStartup + saveTime;
            savedSFSObject = sfsObject;
        }
        #endregion
    }
}

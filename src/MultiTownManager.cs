/*
 * Keeps the local client in step with the other players in a shared town channel over SmartFox
 * messages. Start registers the handlers for each protocol reply and scene-change event, and Awake
 * creates the cid-keyed character table first, because Init clears that table. Join, enter and
 * user-join replies are parsed into MultiCharacter records. The item ids are loaded before the
 * records are built, and a scene object is then spawned for each record. Move, dash, attack,
 * emoticon and enter-type packets go out only while the player is in town and connected. Incoming
 * ones are looked up by cid and passed to that character's PlayerMulti.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Script.GameSystem.Manager;
using Multi.Object;
using Script.Data.Manager;

using Sfs2X.Entities.Data;
using Script.Data.Enum;
using Script.UI.MessageBox;
using Script;

public class MultiTownManager : NonCreateSingleton<MultiTownManager> {

	public bool IsActive;

	/// <summary>
	/// Set true only by a successful join reply and cleared by Init. OnSceneChangeEnd checks it to
	/// choose between joining a channel and re-entering the current one.
	/// </summary>
	[HideInInspector]public bool IsConnected = false;

	/// <summary>
	/// Blocks a second join request while one is pending. Cleared when the join reply arrives or by
	/// Init, so a reply that never comes leaves SendJoinChannelRoomRand doing nothing until Init
	/// runs.
	/// </summary>
	private bool isChannelConnecting = false;

	private int channelNo = 0;
	private string channelName = "";

	public bool IsPlayerBeTown = false;					//마을에 있는지

	public delegate void MultiDCharBattleInfo(DCharBattleInfo battleInfo);
	public MultiDCharBattleInfo OnJoinRoomUserBattleInfoEvent;
	public delegate void MultiDCharBattleInfoList(List<DCharBattleInfo> battleInfoList);
	public MultiDCharBattleInfoList OnJoinChannelRoomBattleInfoEvent;

	public System.Action OnJoinChannelRoomEvent;
	public delegate void MultiCharCID(int? cid);
	public MultiCharCID OnOutChannelRoomEvent;
	public System.Action OnDisconnectEvent;

	/// <summary>
	/// A zero vector means "not recorded yet". OnSceneChangeEnd fills it once per scene, and
	/// OnJoinChannelRoom moves the player there only when it is non-zero.
	/// </summary>
	private Vector3 initTownMyPosition = Vector3.zero;						//처음 마을에 갈때 자신의 위치
	private Vector3 initTownDestroyedMyPosition = Vector3.zero;				//처음 마을에 갈때 자신의 위치
	/// <summary>
	/// Recorded when leaving a town scene and restored on the next town scene load. It is raised by
	/// 0.1 on y when saved, and zero again means nothing to restore.
	/// </summary>
	private Vector3 preTownMyPosition = Vector3.zero;						//마을에갈때 저장될 나의 포지션
	private Quaternion preTownMyRotation = Quaternion.identity;						//마을에갈때 저장될 나의 좌표

	/// <summary>
	/// Holds one record per other player, keyed by the cid taken from the first slot of the "app"
	/// array. A record's scene object may not exist yet, because FriendData stays null until one of
	/// the Create methods runs.
	/// </summary>
	private Dictionary<int, MultiCharacter> multiCharDatas;                 // 캐릭터 cid로 검색

	/// <summary>
	/// Sequence number sent with each move packet. It runs 1 to 100 and wraps back to 1. It is
	/// forced to 0 for a packet that contains a stop, so receivers can tell the movement ended.
	/// </summary>
	private byte moveCounter = 1;

	/// <summary>
	/// Sent as an int under key "3" of an all-send packet and shown through PlayerEmoticonStatus on
	/// the receiving side. The chapter values are built in OnSceneChangeStart as the scene number
	/// plus ten.
	/// </summary>
	public enum eEnterType
	{
		ENTERTYPE_SELECT_CHAR = -1,
		ENTERTYPE_TOWN = 0,
		ENTERTYPE_DUNGEON = 1,
		ENTERTYPE_EVENTDUNGEON = 2,
		ENTERTYPE_LEAGUE = 3,
		ENTERTYPE_WORLDBOSS = 4,
		ENTERTYPE_KAKAOBATTLE = 5,
		ENTERTYPE_CHAPTER01 = 11,
		ENTERTYPE_CHAPTER02 = 12,
		ENTERTYPE_CHAPTER03 = 13,
		ENTERTYPE_CHAPTER04 = 14,
		ENTERTYPE_CHAPTER05 = 15,
		ENTERTYPE_CHAPTER06 = 16,
		ENTERTYPE_CHAPTER07 = 17,
		ENTERTYPE_INFINITY = 30,
		ENTERTYPE_PETSHOP = 31,
		ENTERTYPE_WEAPONSHOP = 50,
		ENTERTYPE_ENCHANT = 51,
		ENTERTYPE_ARMORSHOP = 52,
		ENTERTYPE_USABLESHOP = 53,
		ENTERTYPE_MAKING = 54,
		ENTERTYPE_DISASSEMBLE = 55,
		ENTERTYPE_CASHSHOP = 56,
		ENTERTYPE_ACCESSORYSHOP = 57,
		ENTERTYPE_LETTER = 58,
		ENTERTYPE_COSTUME = 59,
		ENTERTYPE_INVENTORY = 60,
		ENTERTYPE_SKILL = 61,
		ENTERTYPE_CHATTING = 62,
		ENTERTYPE_NETWORKERROR = 71,
		ENTERTYPE_WAIT = 72,
	}

	public int ChannaleNo
	{
		get{ return channelNo; }
	}

	public string ChannelName
	{
		get{ return channelName; }
	}

	public bool isTownRoomForName(string roomName)
	{
		if( channelName == roomName ) return true;
		return false;
	}

	public Dictionary<int, MultiCharacter> MultiCharDatas
	{
		get{ return multiCharDatas; }
	}

	/// <summary>
	/// Linear scan over every record, skipping null values. The name is read from each record's
	/// FriendData, which holds the created scene character.
	/// </summary>
	public bool isTownRoomMultiInMultiCharacter(string characterName)
	{
		foreach( KeyValuePair<int, MultiCharacter> item in multiCharDatas )
		{
			if( item.Value == null ) continue;
			
			MultiCharacter character = item.Value as MultiCharacter;
			if( character.FriendData.CharacterName == characterName ) return true ;
		}
		
		return false;
	}

	public MultiCharacter GetMultiCharacterData(int cid)
	{
		// Unknown cids give null instead of throwing, and every handler that takes a cid from the
		// network checks for that null.
		if( !multiCharDatas.ContainsKey( cid ) ) return null;
		return multiCharDatas[cid] ;
	}

	/// <summary>
	/// Builds a record from one player object, with the "app" int array read by position. Slot 0 is
	/// cid, 1 job, 2 gender, 3 HP, 4 SP, 5 STATE, 6 level, 7 face, 8 hair and 9 hair colour, and
	/// slots 10 to 13 are the equip skills. The array therefore needs at least 14 entries. The "t"
	/// key is optional and defaults to 0.
	/// </summary>
	private MultiCharacter GetMultiCharacterData(ISFSObject isfs)
	{
		string name = isfs.GetUtfString( "n" );
		float x = isfs.GetFloat ( "x" );
		float y = isfs.GetFloat ( "y" );
		float z = isfs.GetFloat ( "z" );
		float dir = isfs.GetFloat( "D" );
		byte userState = isfs.GetByte("e");
		string guildName = isfs.GetUtfString("g");
		byte is_trialtower_char = isfs.ContainsKey("t") ? isfs.GetByte("t") : (byte)0;
		string imgUrl = isfs.GetUtfString("i");
		int[] types = isfs.GetIntArray("app");

		DCharBattleInfo charBattleInfo = new DCharBattleInfo();
		
		MultiCharacter mux = new MultiCharacter();
		mux.CharBattleInfo = charBattleInfo;
		int num = -1;
		// Pre-increment starting from -1 makes the first read index 0. Each later read takes the
		// next slot in the listed order.
		charBattleInfo.cid = types[++num];
		charBattleInfo.job = (byte)types[++num];
		charBattleInfo.gender = (byte)types[++num];
		
		mux.HP = types[++num];
		mux.SP = types[++num];
		mux.STATE = types[++num];
		
		charBattleInfo.level = (byte)types[++num];
		charBattleInfo.face = types[++num];
		charBattleInfo.hair = types[++num];
		charBattleInfo.hair_color = (byte)types[++num];
		// C# evaluates arguments left to right, so the four skills are slots 10, 11, 12 and 13 in
		// that order.
		charBattleInfo.AddEquipSkill(types[++num], types[++num], types[++num], types[++num]);

		ISFSArray itms;														// 아이템 배열
		if( isfs.ContainsKey("items") )
		{
			itms = isfs.GetSFSArray("items");								// 아이템 배열
			// Each item is built with the gender already read from the app array, so gender must
			// be filled in before this loop.
			for(int j=0; j<itms.Count; ++j) charBattleInfo.AddItem( new DCharItem( itms.GetSFSObject(j), charBattleInfo.gender) );
		}
		
		if( isfs.ContainsKey("skills") )
		{
			ISFSArray skill = isfs.GetSFSArray("skills");
			for( int sc = 0; sc < skill.Count; ++sc )
			{
				charBattleInfo.char_skill_levels.Add(new DCharSkillLevel(skill.GetSFSObject(sc)));
			}
		}

		charBattleInfo.name = name;
		charBattleInfo.GuildName = guildName;
		charBattleInfo.is_trialtower_char = is_trialtower_char;
		mux.ImgURL = imgUrl;
		mux.fX = x;
		mux.fY = y;
		mux.fZ = z;
		mux.DIR = dir;
		mux.EnterType = userState;
		
		return mux;
	}
	
	/// <summary>
	/// Runs before any record is built from a room list. It collects every item id (key "4" of each
	/// item) into one batch for ItemDataManager.ReadItemList. It also adds app slots 7 and 8, the
	/// slots read as face and hair. Players without an "items" key add nothing. The same objects
	/// are returned in order for parsing.
	/// </summary>
	private List<ISFSObject> readItemIDList(ISFSArray sfsArray)
	{
		List<int> j = new List<int>(sfsArray.Count);
		List<ISFSObject> listISFSObject = new List<ISFSObject>(sfsArray.Count);
		
		for(int i = 0; i < sfsArray.Count; i ++ )
		{
			ISFSObject isfs = sfsArray.GetSFSObject(i);
			listISFSObject.Add(isfs);
			if( isfs.ContainsKey("items") )
			{
				ISFSArray itms = isfs.GetSFSArray("items");								// 아이템 배열
				for(int ij=0; ij<itms.Count; ++ij)
				{
					j.Add(itms.GetSFSObject(ij).GetInt("4") );
				}
				
				int[] types = isfs.GetIntArray("app");
				// These two slots are added only inside the items branch, so a player object
				// without items contributes no face or hair id either.
				j.Add(types[7]);
				j.Add(types[8]);
			}
		}
		
		ItemDataManager.Instance.ReadItemList(j);
		
		return listISFSObject;
	}

	/// <summary>
	/// Single-object form used for an equipment change. It batches the same ids as the list form so
	/// they are loaded before GetMultiCharacterData parses the object.
	/// </summary>
	private void readItemIDList(SFSObject sfsobject)
	{
		List<int> j = new List<int>();
		
		if( sfsobject.ContainsKey("items") )
		{
			ISFSArray itms = sfsobject.GetSFSArray("items");								// 아이템 배열
			for(int ij=0; ij<itms.Count; ++ij)
			{
				j.Add(itms.GetSFSObject(ij).GetInt("4") );
			}
			
			int[] types = sfsobject.GetIntArray("app");
			j.Add(types[7]);
			j.Add(types[8]);
		}
		
		ItemDataManager.Instance.ReadItemList(j);
	}

	#region 로비 네트워크 이벤트
	
	//========================================= 교환 데이터 주고 받기====================================//
	/// <summary>
	/// 입장 가능한 마을로 접속 요청
	/// </summary>
	public void SendJoinChannelRoomRand()
	{
		// A request already in flight makes this a no-op. Callers that retry on failure depend on
		// OnJoinChannelRoom having cleared the flag first.
		if(isChannelConnecting)
		{
			return;
		}
		
		Protocol.REQUEST_JOIN_TOWN_ROOM.Send();
		isChannelConnecting = true;
	}
	
	/// <summary>
	/// 채널 종료
	/// </summary>
	private void SendOutChannelRoom()
	{
		Protocol.REQUEST_OUT_TOWN_ROOM.Send();
	}
	/// <summary>
	/// 채널의 마을에 돌아왔음을 알림(Town_Destroyed용)
	/// </summary>
	private void SendTownEnter()
	{
		Protocol.REQUEST_TOWN_ROOM_ENTER.Send();
	}
	/// <summary>
	/// Sends the message with the sender's cid and name, then adds it to the local chat view at
	/// once without waiting for a reply. The local copy uses cid 0 when no player data is loaded.
	/// </summary>
	public void SendChannelChatMessage(string msg)
	{
		SFSObject obj = SFSObject.NewInstance();
		obj.PutByte("c", 1);
		obj.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
		obj.PutUtfString("2", SaveDataManager.Instance.m_PlayerName);
		obj.PutUtfString("3", msg);
		
		Protocol.REQUEST_TOWN_ROOM_CHAT.Send(obj);
		
		ChattingManager.ChatData chatData = new ChattingManager.ChatData(ChattingManager.eChatVariety.Town, msg,
			SaveDataManager.Instance.m_PlayerName,
			SaveDataManager.IsPlayerData ? SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID : 0);
		ChattingManager.Instance.SetChatUIMessage(chatData);
	}
	
	#endregion
	
	#region 로비 콜백 이벤트
	
	/// <summary>
	/// A failed join by name falls back to a random town join before NetworkManager gets the same
	/// reply.
	/// </summary>
	private void onChangeChannelRoomWithName(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if( isSuccess == false && rCode == ResultCode.JOIN_TOWNROOM_FAIL ) SendJoinChannelRoomRand();
		
		NetworkManager.Instance.OnChangeChannelRoomWithName(isSuccess, sfsobject, rCode);
	}
	
	private void onChannelRoomChat(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		// On failure the server's result message is shown as a world system line in chat instead
		// of a town line.
		if( !isSuccess )
		{
			ChattingManager.Instance.SetChatUIMessage(new ChattingManager.ChatData(ChattingManager.eChatVariety.WorldSystem, rCode.Message, string.Empty));
			return;
		}
		ChattingManager.ChatData chatData = new ChattingManager.ChatData(ChattingManager.eChatVariety.Town,
			sfsobject.GetUtfString("3"), sfsobject.GetUtfString("2"), sfsobject.GetInt("1"));
		ChattingManager.Instance.SetChatUIMessage(chatData);
	}
	
	/// <summary>
	/// Handles the join reply for both the room and town-room protocols. On success it wipes every
	/// existing multi character before reading the new room list, so the table ends up holding only
	/// the channel just joined. Failure shows the message in chat and in an OK box. Either way
	/// NetworkManager receives the reply last.
	/// </summary>
	private void OnJoinChannelRoom(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		// Cleared before anything else so the 30-second retry below, and any later join, are not
		// blocked by the pending flag.
		isChannelConnecting = false;
		if (isSuccess == true)
		{
			IsConnected = true;
			// Moves the player back to the first position recorded for that town scene. The
			// position stays untouched when none has been recorded.
			if( LoadingManager.loadedLevelName == "Town" )
			{
				if( initTownMyPosition != Vector3.zero )
				{	//처음 마을인 경우 처음 마을에 갈때 위치와 방향으로 위치 조정.
					CharacterManager.Instance.PlayerTransform.localPosition = initTownMyPosition;
				}
			}
			else if( LoadingManager.loadedLevelName == "Town_Destroyed" )
			{
				if( initTownDestroyedMyPosition != Vector3.zero )
				{	//처음 마을인 경우 처음 마을에 갈때 위치와 방향으로 위치 조정.
					CharacterManager.Instance.PlayerTransform.localPosition = initTownDestroyedMyPosition;
				}
			}
			
			DestroyMultiPlayerAll();
			
			int channelno = sfsobject.GetInt("1");
			ISFSArray room = sfsobject.GetSFSObject("2").GetSFSArray("in");
			string channelname = sfsobject.GetUtfString("3");
			
			List<ISFSObject> listISFSObject = readItemIDList( room );
			for( int i = 0; i < listISFSObject.Count; i++ )
			{
				MultiCharacter mux = GetMultiCharacterData( listISFSObject[i] );
				// The first record for a cid wins. A repeated cid in the same list is parsed and
				// then dropped.
				if( !multiCharDatas.ContainsKey(mux.CharBattleInfo.cid) )
				{
					multiCharDatas.Add(mux.CharBattleInfo.cid, mux);
				}
			}
			
			channelNo = channelno;
			channelName = channelname;

			CreateMultiPlayerGOAll();
			
			ChattingManager.ChatData chatData = new ChattingManager.ChatData(ChattingManager.eChatVariety.TownSystem,
				string.Format(LocalUtil.ToText( E_LocalizeKey.A377),channelName), string.Empty, 0);		// 지금 채널 이름 뭐에용~
			ChattingManager.Instance.SetChatUIMessage(chatData);
			
			List<DCharBattleInfo> battleInfoList = new List<DCharBattleInfo>();
			foreach( KeyValuePair<int, MultiCharacter> item in multiCharDatas )
			{
				battleInfoList.Add(item.Value.CharBattleInfo);
			}
			
			if(OnJoinChannelRoomBattleInfoEvent != null)
			{
				OnJoinChannelRoomBattleInfoEvent(battleInfoList);
			}
			
			if(OnJoinChannelRoomEvent != null)
			{
				OnJoinChannelRoomEvent();
			}
			
			ChattingManager.Instance.CheckSendJoinChannelChat ();
		}
		else
		{
			string message = LocalUtil.ToText( E_LocalizeKey.A378,rCode.Message);
			
			ChattingManager.ChatData chatData = new ChattingManager.ChatData(ChattingManager.eChatVariety.TownSystem, message, string.Empty, 0);
			ChattingManager.Instance.SetChatUIMessage(chatData);
			
			MessageBoxUIManager.ShowOK(message,null,null,null);
		}
		
		// FAIL schedules another random join in 30 seconds through Invoke, which finds the method
		// by its name string. Renaming SendJoinChannelRoomRand would silently stop the retry.
		if( rCode == ResultCode.FAIL)
		{	//일정시간 이후 다시 지정된 마을에 들어가움
			Invoke( "SendJoinChannelRoomRand", 30 );
		}

		NetworkManager.Instance.OnJoinChannelRoom(isSuccess, sfsobject, rCode);
	}
	
	/// <summary>
	/// Ignored unless connected and in a town scene. For each arriving player an older record with
	/// the same cid has its object destroyed and is replaced. The new object is created in the
	/// delayed mode, where the detailed model waits 1.3 seconds.
	/// </summary>
	private void onJoinRoomUser(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if( IsConnected == false || IsPlayerBeTown == false ) return;
		
		ISFSArray room = sfsobject.GetSFSObject("1").GetSFSArray("in");
		
		List<ISFSObject> listISFSObject = readItemIDList( room );
		for( int i = 0; i < listISFSObject.Count; i++ )
		{
			MultiCharacter mux = GetMultiCharacterData( listISFSObject[i] );
			
			if(multiCharDatas.ContainsKey(mux.CharBattleInfo.cid))
			{
				DestroyMultiPlayerGO(multiCharDatas[mux.CharBattleInfo.cid]);
				multiCharDatas.Remove(mux.CharBattleInfo.cid);
			}
			
			multiCharDatas.Add(mux.CharBattleInfo.cid, mux);

			CreateMultiPlayerEmptyGO(mux);
			
			if(OnJoinRoomUserBattleInfoEvent != null)
			{
				OnJoinRoomUserBattleInfoEvent(mux.CharBattleInfo);
			}
		}
	}
	
	/// <summary>
	/// A successful reply means this client left, so Init resets all state and listeners get a null
	/// cid. The failure path carries other players' departures as OUT_CHROOM_OK with the leaver's
	/// cid. A disconnect code is ignored, and any other code is shown in a message box.
	/// </summary>
	private void onOutChannelRoom(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if( IsConnected == false ) return;
		
		if (isSuccess == true)
		{
			Init();
			
			if(OnOutChannelRoomEvent != null)
			{
				OnOutChannelRoomEvent(null);
			}
		}
		else	// 다른 플레이어가 나갈 경우
		{
			if( rCode == ResultCode.OUT_CHROOM_OK )
			{
				// Another player leaving while this client is outside town is not applied. The
				// table was already cleared when the town scene was left.
				if( IsPlayerBeTown == false ) return;
				
				int cid = sfsobject.GetInt("1");
				MultiCharacter mux = GetMultiCharacterData( cid );
				if( mux != null )
				{
					DestroyMultiPlayerGO(mux);
					multiCharDatas.Remove(mux.CharBattleInfo.cid);
				}
				
				if(OnOutChannelRoomEvent != null)
				{
					OnOutChannelRoomEvent(cid);
				}
			}
			else if( rCode ==  ResultCode.OUT_ROOM_DISCONNECT )
			{
			}
			else
			{
				MessageBoxUIManager.ShowOK(rCode.Message, null, null, null);
			}
		}
	}
	
	/// <summary>
	/// Handles re-entry into an already joined channel after a scene change. The table is rebuilt
	/// from the reply, every object is created in the immediate mode, and listeners are told as for
	/// a join. This path does not batch-load item ids first.
	/// </summary>
	private void OnTownEnter(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if(isSuccess)
		{
			DestroyMultiPlayerAll();
			ISFSArray room = sfsobject.GetSFSObject("1").GetSFSArray("in");
			for(int i = 0; i < room.Count; i ++ )
			{
				ISFSObject isfs = room.GetSFSObject(i);
				MultiCharacter mux = GetMultiCharacterData( isfs );
				
				multiCharDatas.Add(mux.CharBattleInfo.cid, mux);
			}
			
			CreateMultiPlayerGOAll();
			
			if(OnJoinChannelRoomEvent != null)
			{
				OnJoinChannelRoomEvent();
			}
		}
	}
	
	private void OnTownOut(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if(isSuccess)
		{
		}
		else
		{
			MessageBoxUIManager.ShowOK(rCode.Message, null, null, null);
		}
	}
	
	/// <summary>
	/// 다른 유저의 이모티콘 출력 여부 확인
	/// </summary>
	/// <param name="isSuccess"></param>
	/// <param name="sfsobject"></param>
	/// <param name="rCode"></param>
	private void OnEnterType(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		//{ "1" : userCID, "2" : type }
		int cID = sfsobject.GetInt("1");
		// The type arrives as a byte and is widened to int. For example, a byte 3 becomes type 3
		// and is stored as the record's EnterType.
		int type = sfsobject.GetByte("2");
		
		MultiCharacter data = GetMultiCharacterData(cID);
		if(data == null)
		{
			return;
		}
		
		if(type == 1) // 꺼짐일 경우
		{
			return;
		}
		
		// The value is stored even when the character object does not exist yet, so
		// CreateMultiPlayerEmptyGO shows it once the object is built.
		data.EnterType = type;
		
		if(data.mMulti != null)
		{
			data.mMulti.PlayerEmoticonStatus(data.EnterType);
		}
	}
	
	/// <summary>
	/// 다른 플레이어의 의상 변경시 전달받음.
	/// </summary>
	/// <param name="isSuccess"></param>
	/// <param name="sfsobject"></param>
	/// <param name="rCode"></param>
	private void onChangeCharEquip(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		// Item ids must be queued before the object is parsed, which the order of these two calls
		// keeps.
		readItemIDList( sfsobject );
		
		MultiCharacter newMux = GetMultiCharacterData( sfsobject );
		// The new record is only a carrier. Its fields are copied onto the existing record so that
		// FriendData, mMulti and the table entry stay the same objects.
		MultiCharacter mux = GetMultiCharacterData( newMux.CharBattleInfo.cid );
		
		if( mux != null )
		{
			CharacterManager.Instance.DestroyMultiPlayerCharacter(mux.FriendData);
			
			mux.CharBattleInfo = newMux.CharBattleInfo;
			mux.DIR = newMux.DIR;
			mux.EnterType = newMux.EnterType;
			mux.HP = newMux.HP;
			mux.ImgURL = newMux.ImgURL;
			mux.SP = newMux.SP;
			mux.STATE = newMux.STATE;
			mux.fX = newMux.fX;
			mux.fY = newMux.fY;
			mux.fZ = newMux.fZ;
			
			// FriendData is re-initialised with the new battle info after the old model was
			// destroyed above. The detailed model is rebuilt only at the higher graphics setting.
			mux.FriendData.Init(PlayerType.TownMultiPlayer, mux.CharBattleInfo);
			if( OptionManager.Instance.TownGraphicMode >= OptionEnum.TownGraphicMode.MORE_BETTER )
			{
				CharacterManager.Instance.CreateMultiPlayerNext(mux.FriendData,mux.FriendData.gameObject,MULTI_TAG);
			}
			
			mux.mMulti.PlayerEmoticonStatus(mux.EnterType);
		}
	}
	
	/// <summary>
	/// 마을 여러곳 랜덤 입장을 위한 채널 접속 요청
	/// </summary>
	/// <param name="isSuccess"></param>
	/// <param name="sfsobject"></param>
	/// <param name="rCode"></param>
	private void onChangeChannelRoom(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess == true)
		{
		}
		else
		{
			if( rCode == ResultCode.JOIN_TOWNROOM_FAIL ) SendJoinChannelRoomRand();
		}
		
		NetworkManager.Instance.OnChangeChannelRoom(isSuccess, sfsobject, rCode);
	}
	
	/// <summary>
	/// Level arrives as an int and is stored as a byte, so a value of 300 would become 44. The
	/// update is pushed to FriendData and raised through the same event used for newly joined
	/// users.
	/// </summary>
	private void onCharLevelupInfo(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		int characterCID = sfsobject.GetInt("1");
		int level = sfsobject.GetInt("2");
		
		MultiCharacter data = GetMultiCharacterData(characterCID);
		if(data == null)
		{
			return;
		}
		
		data.CharBattleInfo.level = (byte)level;
		data.FriendData.SettingBattleInfo(data.CharBattleInfo);

		if(OnJoinRoomUserBattleInfoEvent != null)
		{
			OnJoinRoomUserBattleInfoEvent(data.CharBattleInfo);
		}
	}
	
	/// <summary>
	/// 씬이 로딩되기 시작할때.
	/// </summary>
	private void OnSceneChangeStart()
	{
		// Runs while the scene is still the one being left, so IsPlayerBeTown is still true here.
		// That allows the enter-type packet below to pass its guard before the flag is cleared
		// further down.
		if( !IsActive )
			return;
		
		string loadedLevelName = LoadingManager.loadedLevelName;
		
		// Scene names starting with "Ch" need at least four characters, and all names need at
		// least two. For example, "Ch03" parses "03" as 3 and sends chapter value 13, while "Ch60"
		// sends the infinity value.
		string x = loadedLevelName.Substring(0,2);
		if(x.Equals("Ch"))
		{
			string f = loadedLevelName.Substring(2,2);
			short i = 0;
			if(short.TryParse(f,out i))
			{
				Constants.Log("LvlNumber : ", (eEnterType)(i+10));
				if(i > 0 && i < 11)
				{
					SendCharacterEnterTypeInfo((eEnterType)(i+10));
				}
				else if(i == 60)
				{
					SendCharacterEnterTypeInfo(eEnterType.ENTERTYPE_INFINITY);
				}
			}
		}

		if( LoadingManager.IsTownName(LoadingManager.preLoadedLevelName) )
		{
			// Saves where the player stood in town, raised 0.1 on y, so OnSceneChangeEnd can put
			// the player back there on return.
			preTownMyPosition = CharacterManager.Instance.Player.transform.localPosition;
			preTownMyPosition.y += 0.1f;
			preTownMyRotation = CharacterManager.Instance.Player.transform.localRotation;
			
			if( LoadingManager.loadedLevelName == "Char_Create" )
			{	//캐린터 생성으로 가기전에는 채널을 초기화
				SendOutChannelRoom();
				DestroyMultiPlayerAll();
			}
			else
			{
				DestroyMultiPlayerAll();
			}
			
			// Only a move to a non-town scene marks the player as out of town. Moving between town
			// scenes keeps move and action packets flowing.
			if( !LoadingManager.LevelIsTown ) IsPlayerBeTown = false;
		}
	}
	
	private void OnSceneChangeEnd()
	{
		if( !IsActive )
			return;
		
		// Restores the saved position and rotation when a town scene finishes loading. The two
		// position flags on CharacterManager act as a handshake. If CharacterManager already moved
		// the player, both flags are cleared. Otherwise the town-manager flag is set to show this
		// class moved the player.
		if( LoadingManager.LevelIsTown )
		{
			if( preTownMyPosition != Vector3.zero )
			{
				CharacterManager.Instance.PlayerTransform.localPosition = preTownMyPosition;
				CharacterManager.Instance.PlayerTransform.localRotation = preTownMyRotation;
				
				if( CharacterManager.Instance.IsCharManagerChangedPosition == true )
				{
					CharacterManager.Instance.IsCharManagerChangedPosition = false;
					CharacterManager.Instance.IsTownManagerChangedPosition = false;
				}
				else
				{
					CharacterManager.Instance.IsTownManagerChangedPosition = true;
				}
			}
			
			if( LoadingManager.loadedLevelName == "Town" )
			{
				// The first load of each town scene records its spawn position, raised 0.1 on y. A
				// position already recorded is kept until Init resets it.
				if( initTownMyPosition == Vector3.zero )
				{	//첫마을인경우 첫마을 위치를 세팅해둠.
					initTownMyPosition =CharacterManager.Instance.Player.transform.localPosition;
					initTownMyPosition.y += 0.1f;
				}
			}
			else if( LoadingManager.loadedLevelName == "Town_Destroyed" )
			{
				if( initTownDestroyedMyPosition == Vector3.zero )
				{	//첫마을인경우 첫마을 위치를 세팅해둠.
					initTownDestroyedMyPosition =CharacterManager.Instance.Player.transform.localPosition;
					initTownDestroyedMyPosition.y += 0.1f;
				}
			}
			
			IsPlayerBeTown = true;
			
			// The first arrival in town asks for a random channel. Later arrivals re-enter the
			// channel already held, and the server replies through OnTownEnter.
			if( !IsConnected )
			{
				SendJoinChannelRoomRand();
			}
			else
			{
				SendTownEnter();
			}
		}
	}
	
	/// <summary>
	/// A network disconnect resets every state field, including the recorded positions, and clears
	/// all multi characters before listeners are told.
	/// </summary>
	private void OnEventDisconnect()
	{
		Init();
		if(OnDisconnectEvent != null)
		{
			OnDisconnectEvent();
		}
	}

	#endregion

	//다른 캐릭터 생성/해제/이동

	const string MULTI_TAG = "Multi Player";

	/// <summary>
	/// Immediate mode is passed for every record, so the detailed model is built without the
	/// 1.3-second wait.
	/// </summary>
	public void CreateMultiPlayerGOAll()
	{
		if(multiCharDatas.Count == 0)
		{
			return;
		}

		foreach( KeyValuePair<int, MultiCharacter> pair in multiCharDatas )
		{
			MultiCharacter mux = pair.Value;
			CreateMultiPlayerEmptyGO(mux, true);
		}
	}

	/// <summary>
	/// A record that already has FriendData is skipped, so calling this twice for the same player
	/// is harmless. The base object is spawned at the record's position facing forward. Its
	/// emoticon status, emoticon and name objects are hidden. The detailed model is added later
	/// only at the higher graphics setting.
	/// </summary>
	public void CreateMultiPlayerEmptyGO(MultiCharacter mtCharacter, bool isNowCreate = false)
	{
		if( mtCharacter.FriendData != null ) return;

		FriendData data;
		GameObject fdGameObject;

		CharacterManager.Instance.CreateMultiPlayer( out data, out fdGameObject, new Vector3(mtCharacter.fX, mtCharacter.fY, mtCharacter.fZ),
				Quaternion.LookRotation(Vector3.forward), MULTI_TAG, false);

		mtCharacter.FriendData = data;

		// The status is set before the status object is hidden, so the correct value is in place
		// when it is shown again.
		mtCharacter.mMulti.PlayerEmoticonStatus( mtCharacter.EnterType );
		mtCharacter.mMulti.SetActiveEmoticonStatusGO(false);
		mtCharacter.mMulti.SetActiveEmoticonGO(false);
		mtCharacter.mMulti.SetActiveCharNameGO(false);
		data.SettingBattleInfo( mtCharacter.CharBattleInfo );

		if( OptionManager.Instance.TownGraphicMode >= OptionEnum.TownGraphicMode.MORE_BETTER )
		{
			StartCoroutine( CreateMultiPlayerExtend(mtCharacter,  mtCharacter.mMulti, isNowCreate,MULTI_TAG) );
		}
	}
	/// <summary>
	/// Waits 1.3 seconds unless asked to build now. Before the detailed build it checks again that
	/// the record and its FriendData are still set, because the player may have been removed during
	/// the wait.
	/// </summary>
	private IEnumerator CreateMultiPlayerExtend(MultiCharacter mtCharacter, PlayerMulti multi, bool isNowCreate, string tag = MULTI_TAG)
	{
		if(!isNowCreate)
		{
			yield return new WaitForSeconds(1.3f);
		}

		if( mtCharacter != null && mtCharacter.FriendData != null ) CharacterManager.Instance.CreateMultiPlayerNexting(mtCharacter.FriendData, multi, tag);
	}

	/// <summary>
	/// 다른 사람의 모습 생성
	/// </summary>
	public void CreateMultiPlayerGO(MultiCharacter mtCharacter)
	{
		// Same spawn as CreateMultiPlayerEmptyGO, except that name and emoticon objects stay
		// visible and the detailed model is built at once in the same frame.
		if( mtCharacter.FriendData != null ) return;

		FriendData data;
		GameObject gameObjectR;

		CharacterManager.Instance.CreateMultiPlayer(out data,out gameObjectR,
											new Vector3(mtCharacter.fX, mtCharacter.fY, mtCharacter.fZ),
											Quaternion.LookRotation(Vector3.forward),MULTI_TAG, false);
		mtCharacter.FriendData = data;
		data.SettingBattleInfo(mtCharacter.CharBattleInfo);
		mtCharacter.mMulti.PlayerEmoticonStatus(mtCharacter.EnterType);

		if( OptionManager.Instance.TownGraphicMode >= OptionEnum.TownGraphicMode.MORE_BETTER )
		{
			CharacterManager.Instance.CreateMultiPlayerNext(data,gameObjectR,MULTI_TAG);
		}
	}

	/// <summary>
	/// 다른사람의 모습 해제
	/// </summary>
	public void DestroyMultiPlayerGOs()
	{
		// Destroys scene objects only. The records stay in the table until DestroyMultiPlayerAll
		// clears it.
		if(multiCharDatas == null || multiCharDatas.Count == 0)
		{
			return;
		}

		foreach( KeyValuePair<int, MultiCharacter> pair in multiCharDatas )
		{
			DestroyMultiPlayerGO(pair.Value);
		}
	}

	public void DestroyMultiPlayerGO(MultiCharacter mtCharacter)
	{
		// Records without a created object are skipped. The CharacterManager check covers
		// teardown, when that manager may already be gone.
		if( mtCharacter == null || mtCharacter.FriendData == null ) return;

		if(CharacterManager.Instance)
		{
			CharacterManager.Instance.DestroyMultiPlayer( mtCharacter.FriendData );
		}
	}

	private IEnumerator destroyMultiPlayerGO(FriendData data)
	{
		yield return new WaitForFixedUpdate();
		CharacterManager.Instance.DestroyMultiPlayer( data );
	}

	/// <summary>
	/// Objects are destroyed before the table is cleared, because clearing first would lose the
	/// references needed to destroy them.
	/// </summary>
	public void DestroyMultiPlayerAll()
	{
		DestroyMultiPlayerGOs();
		multiCharDatas.Clear();
	}

	//다른 캐릭터 이동

	public bool SendMoveDataShort(List<PlayerMulti.DMultiMoveData> moves)
	{
		// Returns false without sending when out of town, when disconnected or when there are no
		// moves. Returns true once a packet is sent.
		if(! IsPlayerBeTown || moves.Count == 0 || !IsConnected)
		{
			return false;
		}

		bool moveStop = false;
		// Each move takes three consecutive shorts, x then y then z, so two moves fill six
		// entries. The float to short cast drops the fraction toward zero, so 1234.9 becomes 1234.
		short[] mvs = new short[moves.Count*3];
		int k = 0;

		for(int j = 0; j < moves.Count; j ++ )
		{
			k = j*3;
			mvs[k] = (short)moves[j].movePosition[0];
			mvs[k+1] = (short)moves[j].movePosition[1];
			mvs[k+2] = (short)moves[j].movePosition[2];

			if(moves[j].IsMoveStop)
			{
				moveStop = true;
			}
		}
		
		//이동이 멈추면 0 패킷으로 초기화한다.
		if(moveStop)
		{
			// A stop anywhere in the batch makes the whole packet carry counter 0. The counter
			// then restarts from 1 on the next packet.
			moveCounter = 0;
		}
		
		SFSObject toSvSFSobject = SFSObject.NewInstance();
		toSvSFSobject.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
		toSvSFSobject.PutShortArray("2", mvs );
		toSvSFSobject.PutByte("3", moveCounter );
		
		++moveCounter;
		// The counter wraps 100 back to 1, so a receiver's last counter can be far above a new
		// one. For example, 100 is followed by 1.
		if( moveCounter > 100 ) moveCounter = 1;
		
		Protocol.REQUEST_TOWN_ROOM_MOVE_USER.Send( toSvSFSobject );
		
		return true;
	}

	private void onChannelRoomMoveUser(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		//{ "1" : 유저의 캐릭터 고유번호(Character.CID) , "2" : 이동 패킷 저장 배열} { "1":INT, "2":[...] }
		
		int cID = sfsobject.GetInt("1");
		
		// Moves for unknown cids, or for records whose PlayerMulti is not set, are dropped.
		MultiCharacter mux = GetMultiCharacterData( cID );
		if( mux == null ) return;
		
		if( mux.mMulti == null ) return;
		
		byte tcounter = sfsobject.GetByte("3");
		// A counter at or below the last received one is dropped only when it is above 1 and more
		// than 5 behind. For example, last 50 and new 40 is dropped, while last 50 and new 47 is
		// kept. After a wrap, 1 and then 2 pass because 2 is above the last value, 1. A 0 always
		// passes, since it is not above 1.
		if(tcounter <= mux.recMovePacketCounter && tcounter > 1 && Mathf.Abs(mux.recMovePacketCounter - tcounter) > 5 && tcounter > 1)
		{
			Constants.LogWarning("나중에 날아온 패킷 무시: ", tcounter);
			return;
		}
		
		mux.recMovePacketCounter = tcounter;
		
		short[] ms = sfsobject.GetShortArray("2");
		// Counter 0 means the sender stopped. Only the final move in the array carries the stop
		// flag.
		bool isMoveStop = (mux.recMovePacketCounter == 0);
		if( ms != null )
		{
			List<PlayerMulti.DMultiMoveData> dmtMoves = new List<PlayerMulti.DMultiMoveData>();
			// The array length must be a multiple of three. Each triple is divided by 1000, so
			// 1500 becomes 1.5. With length 6, i takes 0 and 3, and only i = 3 meets i + 2 ==
			// Length - 1, so the second move carries the stop flag.
			for(int i=0; i < ms.Length; i+=3)
			{
				dmtMoves.Add( new PlayerMulti.DMultiMoveData(new float[]{ ms[i] / 1000f, ms[i + 1] / 1000f, ms[i + 2] / 1000f }, (i+2 == ms.Length-1 ? isMoveStop : false)) );
			}
			
			mux.mMulti.SetMultiMoves(dmtMoves);
		}
	}
	
	/// <summary>
	/// 다른 캐릭터 액션 전송
	/// </summary>
	/// <param name="dirY"></param>
	/// <param name="duration"></param>
	/// <param name="speed"></param>
	/// <param name="delay"></param>
	public void SendDash(float dirY, float duration=.4f, float speed=9f, float delay=0f)
	{
		// Every client-to-client send below shares the same guard: nothing goes out unless in town
		// and connected. Key "1" is the sender's cid and key "2" is the command byte that
		// onChannelRoomAllSend switches on.
		if(!IsPlayerBeTown || !IsConnected)
		{
			return;
		}
		
		SFSObject obj = SFSObject.NewInstance();
		obj.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
		obj.PutByte("2", (byte)ClientRoomMessage.CLIENT2CLIENT_DASH);
		obj.PutFloat("3", dirY);
		obj.PutFloat("4", duration);
		obj.PutFloat("5", speed);
		obj.PutFloat("6", delay);

		Protocol.REQUEST_TOWN_ROOM_ALLSEND.Send( obj );
	}
	
	private void onChannelRoomDash(MultiCharacter data , SFSObject sfsobject)
	{
		if(data == null)
		{
			return;
		}
		
		float dirY = sfsobject.GetFloat("3");
		float duration = sfsobject.GetFloat("4");
		float speed = sfsobject.GetFloat("5");
		float delay = sfsobject.GetFloat("6");
		data.mMulti.OnDashEvent(dirY, duration, speed, delay);
	}
	
	/// <summary>
	/// Dispatches all-send packets by the command byte in key "2". Packets are ignored while out of
	/// town, and also for senders without a record or without a created FriendData object. Each
	/// handler then reads its own keys from "3" upward.
	/// </summary>
	private void onChannelRoomAllSend(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if(!IsPlayerBeTown)
		{
			return;
		}
		
		int cID = sfsobject.GetInt("1");
		byte cmd = sfsobject.GetByte("2");
		
		MultiCharacter data = GetMultiCharacterData(cID);
		if(data == null)
		{
			return;
		}
		
		FriendData charData = data.FriendData;
		
		if(charData == null)
		{
			return;
		}
		
		if(cmd == (byte)ClientRoomMessage.CLIENT2CLIENT_DASH)
		{
			onChannelRoomDash(data, sfsobject);
		}
		else if(cmd == (byte)ClientRoomMessage.CLIENT2CLIENT_CHARACTER_ENTERTYPE_INFO)
		{
			onChannelRoomCharacterEnterTypeInfo(data, sfsobject);
		}
		else if(cmd == (byte)ClientRoomMessage.CLIENT2CLIENT_SPECIAL_ACTION_SEQUENCCE_ATK)
		{
			onDungunRoomChainComboAttak(data, sfsobject);
		}
		else if(cmd == (byte)ClientRoomMessage.CLIENT2CLIENT_SPECIAL_ACTION_SKILL_ATK)
		{
			onDungunRoomSkillAttack(data, sfsobject);
		}
		else if(cmd == (byte)ClientRoomMessage.CLIENT2CLIENT_SPECIAL_ACTION_DASH_ATK)
		{
		}
		else if(cmd == (byte)ClientRoomMessage.CLIENT2CLIENT_CHARACTER_EMOTICON_INFO)
		{
			onChannelRoomCharacterEmoticon(data, sfsobject);
		}
	}
	
	/// <summary>
	/// Position is read from the local player's transform at send time and appended after the skill
	/// number under keys 5 to 7.
	/// </summary>
	public void SendSkillAttack(float dirY, int skillNumber)
	{
		if(!IsPlayerBeTown || !IsConnected)
		{
			return;
		}
		
		SFSObject obj = SFSObject.NewInstance();
		obj.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
		obj.PutByte("2", (byte)ClientRoomMessage.CLIENT2CLIENT_SPECIAL_ACTION_SKILL_ATK);
		obj.PutFloat("3", dirY);
		obj.PutInt("4", skillNumber);
		Vector3 pos = CharacterManager.Instance.PlayerTransform.localPosition;
		obj.PutFloat("5", pos.x);
		obj.PutFloat("6", pos.z);
		obj.PutFloat("7", pos.y);
		
		Protocol.REQUEST_TOWN_ROOM_ALLSEND.Send( obj );
	}
	
	/// <summary>
	/// Keys 3 to 6 hold direction and the combo bytes. The sender's position follows under keys 7
	/// to 9 in x, z, y order.
	/// </summary>
	public void SendChainComboAttack(float dirY, byte attackKey, byte ComboIndex, byte ComboNumber)
	{
		if(!IsPlayerBeTown || !IsConnected)
		{
			return;
		}
		
		SFSObject obj = SFSObject.NewInstance();
		obj.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
		obj.PutByte("2", (byte)ClientRoomMessage.CLIENT2CLIENT_SPECIAL_ACTION_SEQUENCCE_ATK);
		obj.PutFloat("3", dirY);
		obj.PutByte("4", attackKey);
		obj.PutByte("5", ComboIndex);
		obj.PutByte("6", ComboNumber);
		Vector3 pos = CharacterManager.Instance.PlayerTransform.localPosition;
		obj.PutFloat("7", pos.x);
		obj.PutFloat("8", pos.z);
		obj.PutFloat("9", pos.y);
		
		Protocol.REQUEST_TOWN_ROOM_ALLSEND.Send( obj );
	}
	
	private void onDungunRoomSkillAttack(MultiCharacter data, SFSObject sfsobject)
	{
		if(data == null)
		{
			return;
		}
		
		float dirY = sfsobject.GetFloat("3");
		int skillNumber = sfsobject.GetInt("4");
		float duration = sfsobject.GetFloat("5");
		float speed = sfsobject.GetFloat("6");
		// Keys 5 to 7 are where the attacker stood (x, z, y, as in the dungeon's attacks), read
		// here under the dash's names and handed on as the position.
		float delay = 0;
		
		delay = sfsobject.GetFloat("7");
		
		data.mMulti.OnSkillAttackEvent(dirY, duration, delay, speed, skillNumber);
	}
	
	private void onDungunRoomChainComboAttak(MultiCharacter data, SFSObject sfsobject)
	{
		if(data == null)
		{
			return;
		}
		
		float dirY = sfsobject.GetFloat("3");
		byte attackKey = sfsobject.GetByte("4");
		byte ComboIndex = sfsobject.GetByte("5");
		byte ComboNumber = sfsobject.GetByte("6");
		// Keys 7, 8 and 9 hold the sender's x, z and y. They are read into locals named duration,
		// speed and delay, so OnChainComboAttakEvent receives the position through those argument
		// slots.
		float duration = sfsobject.GetFloat("7");
		float speed = sfsobject.GetFloat("8");
		float delay = 0;
		
		delay = sfsobject.GetFloat("9");
		
		data.mMulti.OnChainComboAttakEvent(dirY, duration, delay, speed, attackKey, ComboIndex, ComboNumber);
	}
	
	/// <summary>
	/// {1:characterCID, 2:EventClientRoomMessCmd, 3:eEnterType }
	/// </summary>
	public void SendCharacterEnterTypeInfo(eEnterType type)
	{
		// Called from OnSceneChangeStart as the player leaves town for a chapter or the infinity
		// scene, so other players can show where this one went.
		if(!IsPlayerBeTown || !IsConnected)
		{
			return;
		}
		
		SFSObject obj = SFSObject.NewInstance();
		obj.PutInt("1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
		obj.PutByte("2", (byte)ClientRoomMessage.CLIENT2CLIENT_CHARACTER_ENTERTYPE_INFO);
		obj.PutInt("3", (int)type);
		
		Protocol.REQUEST_TOWN_ROOM_ALLSEND.Send( obj );
	}
	
	/// <summary>
	/// 다른 플레이어의 이모티콘 출력 여부
	/// </summary>
	public enum E_Emoticon
	{
		/// <summary>
		/// 안녕
		/// </summary>
		Hi = 1,
		/// <summary>
		/// 재밌어
		/// </summary>
		Fun = 2,
		/// <summary>
		/// 감사함
		/// </summary>
		Thankyou = 3,
		/// <summary>
		/// 고마워
		/// </summary>
		Love = 4,
		/// <summary>
		/// 대단해
		/// </summary>
		Awesome = 5,
		/// <summary>
		/// 이거 챙겨가세요!
		/// </summary>
		Potion = 6,	// 포션
		/// <summary>
		/// 왜이래
		/// </summary>
		Absurd = 7,
		/// <summary>
		/// 조심하세요!
		/// </summary>
		Warning = 8,
		/// <summary>
		/// 열심히 운동 중...
		/// </summary>
		Idle = 9,
		/// <summary>
		/// 슬퍼
		/// </summary>
		Sad = 10,
		/// <summary>
		/// 천사
		/// </summary>
		Angel = 11,
		/// <summary>
		/// 지침
		/// </summary>
		Exhaustion = 12,
		/// <summary>
		/// 놀라워
		/// </summary>
		Surprise = 13,
		/// <summary>
		/// 배서커
		/// </summary>
		Berserk = 14,
		/// <summary>
		/// GOGO
		/// </summary>
		Go = 15,
		/// <summary>
		/// 민노극 -_-;;
		/// </summary>
		Fury = 16,
		/// <summary>
		/// 하품
		/// </summary>
		Yawning = 17
	}
	/// <summary>
	/// The emoticon is sent as its enum int under key "3" and turned back into E_Emoticon on the
	/// receiving side. A value outside 1 to 17 still casts without error.
	/// </summary>
	public void SendCharacterEmotion(E_Emoticon emoticon)
	{
		if( !IsPlayerBeTown || !IsConnected )
			return;
		
		SFSObject obj = SFSObject.NewInstance();
		obj.PutInt( "1", SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID );
		obj.PutByte( "2",(byte) ClientRoomMessage.CLIENT2CLIENT_CHARACTER_EMOTICON_INFO );
		obj.PutInt( "3", (int) emoticon );
		
		Protocol.REQUEST_TOWN_ROOM_ALLSEND.Send( obj );
	}
	
	private void onChannelRoomCharacterEnterTypeInfo(MultiCharacter data, SFSObject sfsobject)
	{
		// The int is logged as an eEnterType but passed on raw, so values with no enum member
		// still reach PlayerEmoticonStatus.
		int type = sfsobject.GetInt("3");
		eEnterType eType = (eEnterType)type;
		Constants.Log("eEnterType : ", eType);
		
		if(data != null)
			data.mMulti.PlayerEmoticonStatus(type);
	}
	
	private void onChannelRoomCharacterEmoticon(MultiCharacter data, SFSObject sfsobject)
	{
		int type = sfsobject.GetInt("3");
		E_Emoticon eType = (E_Emoticon)type;
		Constants.Log("E_Emoticon : ", eType);
		
		if(data != null)
			data.mMulti.PlayerEmoticon(eType);
	}
	
	/// <summary>
	/// 이벤트 추가
	/// </summary>
	private void AddEvent()
	{
		// The room and town-room join and leave protocols share one handler each, so
		// OnJoinChannelRoom and onOutChannelRoom must cope with replies from either.
		Protocol.REQUEST_JOIN_ROOM.AddEvent( OnJoinChannelRoom );
		Protocol.REQUEST_OUT_ROOM.AddEvent( onOutChannelRoom );
		Protocol.REQUEST_JOIN_ROOM_USER.AddEvent( onJoinRoomUser );
		
		Protocol.REQUEST_JOIN_TOWN_ROOM.AddEvent( OnJoinChannelRoom );
		Protocol.REQUEST_OUT_TOWN_ROOM.AddEvent( onOutChannelRoom );
		Protocol.REQUEST_TOWN_ROOM_ALLSEND.AddEvent( onChannelRoomAllSend );
		
		Protocol.RESULT_ENTER_TYPE.AddEvent( OnEnterType );
		
		Protocol.REQUEST_TOWN_ROOM_ENTER.AddEvent( OnTownEnter );
		Protocol.RESULT_CHANGE_CHAR_EQUIP.AddEvent( onChangeCharEquip );
		
		Protocol.REQUEST_TOWN_ROOM_MOVE_USER.AddEvent( onChannelRoomMoveUser );
		Protocol.REQUEST_TOWN_ROOM_CHAT.AddEvent( onChannelRoomChat );
		Protocol.REQUEST_CHANGE_TOWN_ROOM.AddEvent( onChangeChannelRoom );
		Protocol.REQUEST_CHANGE_TOWN_ROOM_WITHNAME.AddEvent( onChangeChannelRoomWithName );
		Protocol.REQUEST_CHAR_LEVELUP_INFO.AddEvent( onCharLevelupInfo );
		
		// The disconnect hook is attached only if NetworkManager exists when Start runs.
		// RemoveEvent checks for it the same way.
		if( NetworkManager.Instance != null ) NetworkManager.Instance.EventDisconnect += OnEventDisconnect;
		LoadingManager.OnSceneChangeEnd += OnSceneChangeEnd;
		LoadingManager.OnSceneChangeStart += OnSceneChangeStart;
	}

	/// <summary>
	/// 이벤트 제거
	/// </summary>
	private void RemoveEvent()
	{
		Protocol.REQUEST_JOIN_ROOM.RemoveEvent( OnJoinChannelRoom );
		Protocol.REQUEST_OUT_ROOM.RemoveEvent( onOutChannelRoom );
		Protocol.REQUEST_JOIN_ROOM_USER.RemoveEvent( onJoinRoomUser );
		
		Protocol.REQUEST_JOIN_TOWN_ROOM.RemoveEvent( OnJoinChannelRoom );
		Protocol.REQUEST_OUT_TOWN_ROOM.RemoveEvent( onOutChannelRoom );
		Protocol.REQUEST_TOWN_ROOM_ALLSEND.RemoveEvent( onChannelRoomAllSend );
		
		Protocol.RESULT_ENTER_TYPE.RemoveEvent( OnEnterType );
		
		Protocol.REQUEST_TOWN_ROOM_ENTER.RemoveEvent( OnTownEnter );
		Protocol.RESULT_CHANGE_CHAR_EQUIP.RemoveEvent( onChangeCharEquip );
		
		Protocol.REQUEST_TOWN_ROOM_MOVE_USER.RemoveEvent( onChannelRoomMoveUser );
		Protocol.REQUEST_TOWN_ROOM_CHAT.RemoveEvent( onChannelRoomChat );
		Protocol.REQUEST_CHANGE_TOWN_ROOM.RemoveEvent( onChangeChannelRoom );
		Protocol.REQUEST_CHANGE_TOWN_ROOM_WITHNAME.RemoveEvent( onChangeChannelRoomWithName );
		Protocol.REQUEST_CHAR_LEVELUP_INFO.RemoveEvent( onCharLevelupInfo );
		
		if( NetworkManager.Instance != null ) NetworkManager.Instance.EventDisconnect -= OnEventDisconnect;
		LoadingManager.OnSceneChangeEnd -= OnSceneChangeEnd;
		LoadingManager.OnSceneChangeStart -= OnSceneChangeStart;
	}

	public void ResetData()
	{
	}

	/// <summary>
	/// Returns the manager to its "never joined" state. Recorded town positions are forgotten, so
	/// the next town load records fresh ones. Every multi character is destroyed and removed, which
	/// needs the table that Awake creates.
	/// </summary>
	public void Init()
	{
		IsConnected = false;
		isChannelConnecting = false;
		
		IsPlayerBeTown = false;					//마을에 있는지
		
		initTownMyPosition = Vector3.zero;						//처음 마을에 갈때 자신의 위치
		initTownDestroyedMyPosition  = Vector3.zero;				//처음 마을에 갈때 자신의 위치
		
		preTownMyPosition = Vector3.zero;						//마을에갈때 저장될 나의 포지션
		preTownMyRotation = Quaternion.identity;						//마을에갈때 저장될 나의 좌표
		
		DestroyMultiPlayerAll();
	}

	#region Unity

	private void Awake()
	{
		// Must run before Init, because Init ends in DestroyMultiPlayerAll, which clears this
		// table.
		multiCharDatas = new Dictionary<int, MultiCharacter>();
		
		Init();
	}

	private void Start()
	{
		// Handlers are registered in Start, after every Awake has run. Replies that arrive before
		// then are not seen by this class.
		AddEvent();
	}

	private void OnDestroy()
	{
		RemoveEvent();
	}


	#endregion
}

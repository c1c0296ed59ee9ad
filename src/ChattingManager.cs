/*
 * Turns chat traffic and game events into chat lines, formats them with NGUI color tags and hands
 * them to UI listeners through OnChannelMessage. Outgoing messages are sent as Protocol requests
 * whose SFSObject payloads use keys "1", "2" and "3", and the sent text is also shown locally at
 * once. Server replies arrive in the handlers that addEvent registers in Start and removeEvent
 * drops in OnDestroy. Each reply becomes a ChatData and passes through SetChatUIMessage. Joining a
 * channel is guarded by isChatConnecting and IsConnected, and is tried from
 * CheckSendJoinChannelChat by a 10-second coroutine and at the end of a town scene change.
 */
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using System;
using UnityEngine;
using Script.GameSystem.Manager;
using Script.UI.MessageBox;
using Multi.Object;
using Script.Data.Manager;
using Script.Data;
using Script.Data.Item;
using Script.Data.Enum;

public class ChattingManager : NonCreateSingleton<ChattingManager> 
{
	#region Struct & Enum

	/// <summary>
	/// Chooses how SetChatUIMessage colors and labels a line. The ChatData constructor also gives
	/// the WorldSystem, TownSystem, WhisperSystem and GuildSystem values a fixed localized title.
	/// </summary>
	public enum eChatVariety
	{
		Friend = 0,
		Event = 1,
		WorldSystem = 2,
		TownSystem = 3,
		WhisperSystem = 4,
		PartySystem = 5,
		GuildSystem = 6,
		Notice = 7,
		World = 8,
		Town = 9,
		Party = 10,
		Whisper = 11,
		Guild = 12,
		Alert = 13,
		MultiDungeonJoin = 14,
	}

	/// <summary>
	/// Holds one chat line. SetChatUIMessage rewrites title into a colored prefix, and charName
	/// keeps the title as it was before that formatting.
	/// </summary>
	public class ChatData
	{
		public eChatVariety eChatVar;

		public int cid;

		public string title;	
		public string message;

		public string charName;

		public ChatData( eChatVariety eVar, string message, string title = "", int cid = 0)
		{
			this.eChatVar = eVar;
			this.cid = cid;
			// For the four listed system kinds the passed title is discarded in favor of the A354
			// text. PartySystem is not in the list, so it keeps the title it was given, which
			// callers here pass as empty.
			this.title = ( eChatVar == eChatVariety.WorldSystem ||
				eChatVar == eChatVariety.TownSystem ||
				eChatVar == eChatVariety.WhisperSystem ||
				eChatVar == eChatVariety.GuildSystem ) ? ( LocalUtil.ToText(E_LocalizeKey.A354) ) : title;
			this.charName = this.title;
			this.message = message;
		}

		/// <summary>
		/// Leaves every field at its default. onResultChatWisperMSG uses it and fills the fields
		/// itself, so the system-title replacement above does not run.
		/// </summary>
		public ChatData()
		{
		}
	}

	/// <summary>
	/// Chat line that carries an item-get object beside its text, with an empty title.
	/// </summary>
	public class DCharItemLinkChatData : ChatData
	{
		public DCharItemGet m_DCharItemGet {get; protected set;}
		public DCharItemLinkChatData( eChatVariety eVar, string message, DCharItemGet dcharItemGet ) : base( eVar, message, string.Empty, 0 )
		{
			m_DCharItemGet = dcharItemGet;
		}
	}
	
	/// <summary>
	/// Chat line that carries the gift behind it. onResultRoulette sends one so the UI can resolve
	/// the [url=item] link in the message to this DGiftObject.
	/// </summary>
	public class DGiftObjectLinkChatData : ChatData
	{
		public DGiftObject m_DGiftObject {get; protected set;}
		public DGiftObjectLinkChatData( eChatVariety eVar, string message, DGiftObject dgiftObject ) : base( eVar, message, string.Empty, 0 )
		{
			m_DGiftObject = dgiftObject;
		}
	}
	
	/// <summary>
	/// Join line for a multi-dungeon match. It passes an empty message and title to the base,
	/// copies the match fields, then calls multiDungeonDataFind with the character name.
	/// mLimitLevel is a read-only view of iLevel.
	/// </summary>
	public class MultiDungeonJoinChatData : ChatData
	{
		public string ContentName {get ; private set;}
		

		public int MatchQueueKey;
		public int QuestID;
		public int SomVS;
		public int MatchType;
		public int LinkLength;
		public int TownIndex;
		public string AccountKey;
	
		private int iLevel;
		public int mLimitLevel
		{
			get
			{
				return iLevel;
			}
		}
	
		public MultiDungeonJoinChatData(eChatVariety eVar, int cid, string characterName, int matchQueueKey, int questID, int somVS, int matchType, int townIndex, string accountKey ) : base( eVar, string.Empty, string.Empty, cid)
		{
			MatchQueueKey = matchQueueKey;
			QuestID = questID;
			SomVS = somVS;
			MatchType = matchType;
			TownIndex = townIndex;
			AccountKey = accountKey;
			multiDungeonDataFind( characterName );
		}
		
		private void multiDungeonDataFind( string characterName )
		{
		}
	}

	#endregion

	#region Event

	[HideInInspector]
	public delegate void ChannelChatMessage( ChatData data );

	[HideInInspector]
	public delegate void ChannelChatNotice( string message );
	
	[HideInInspector]
	public delegate void ChatChacterInfo( int fuid, int fcid, string strImgURL, string name, int level, int job, byte leagueGrade, bool isFriend );

	[HideInInspector]
	public delegate void ChannelChatChange( int channelNo );
	
	/// <summary>
	/// Every raise below first checks for null, so having no subscribers simply drops the event.
	/// </summary>
	public event ChannelChatMessage OnChannelMessage;
	
	public event ChannelChatNotice OnChannelNotice;
	
	public event ChatChacterInfo OnChatChatacterInfo;

	public event ChannelChatChange OnChannelChatChange;
	
	#endregion

	#region Function

	/// <summary>
	/// Formats data in place, and only while NGUILocalization.instance exists; otherwise the line
	/// reaches listeners unformatted. Because the object is rewritten, each ChatData should go
	/// through here only once, or the tags would nest. Example: World with title "Bob" and message
	/// "hi" becomes title "[ffffff]" + A356 text + "Bob: [-]" and message "[ffffff]hi[-]".
	/// </summary>
	public void SetChatUIMessage( ChatData data)
	{
		// Resets charName on every call, so lines built with the parameterless constructor also
		// get a plain name.
		data.charName = data.title;
		if(NGUILocalization.instance != null)
		{
			switch( data.eChatVar)
			{
			case eChatVariety.Alert:
				data.title = string.Format("[{0}]{1}[-]", "18a1cf", LocalUtil.ToText(E_LocalizeKey.A353) );
				data.message = string.Format("[{0}]{1}[-]", "18a1cf", data.message);
				break;
			// GuildSystem is not listed here. It falls to the default case, so its A354 title from
			// the constructor is wrapped in white.
			case eChatVariety.WorldSystem:
			case eChatVariety.TownSystem:
			case eChatVariety.WhisperSystem:
			case eChatVariety.PartySystem:
				data.title = string.Format("[{0}]{1}[-]", "18a1cf", LocalUtil.ToText(E_LocalizeKey.A354) );
				data.message = string.Format("[{0}]{1}[-]", "18a1cf", data.message);
				break;
			
			case eChatVariety.Notice:
				data.title = string.Format("[{0}]{1}[-]", "ffba03", LocalUtil.ToText(E_LocalizeKey.A355));
				data.message = string.Format("[{0}]{1}[-]", "ffba03", data.message);
				break;
			case eChatVariety.World:
				data.title = string.Format("[{0}]{1}{2}: [-]", "ffffff", LocalUtil.ToText( E_LocalizeKey.A356 ), data.title );
				
				data.message = string.Format("[{0}]{1}[-]", "ffffff", data.message);
				break;
			case eChatVariety.Town:
				data.title = string.Format("[{0}]{1}{2}: [-]", "ffffff",LocalUtil.ToText( E_LocalizeKey.A357 ), data.title );
				
				data.message = string.Format("[{0}]{1}[-]", "ffffff", data.message);
				break;
		
			case eChatVariety.Party:
				data.title = string.Format("[{0}]{1}{2}: [-]", "3FD72E", LocalUtil.ToText( E_LocalizeKey.A358 ), data.title );
				
				data.message = string.Format("[{0}]{1}[-]", "3FD72E", data.message);
				break;
			
			case eChatVariety.Guild:
				data.title = string.Format("[{0}]{1}{2}: [-]", "24f2bf", LocalUtil.ToText( E_LocalizeKey.A359 ), data.title );
				
				data.message = string.Format("[{0}]{1}[-]", "24f2bf", data.message);
				break;
				
			case eChatVariety.Whisper:
				// SendChatWhisperMessage builds sent whispers with a "To." title, and the
				// substring test detects them. Any other title is treated as received and gets a
				// "From." prefix.
				bool isSend = data.title.Contains("To.");

				if(isSend == true)
				{
					data.title = string.Format("[{0}][{1}][-]", "ee467a", data.title );
				}
				else
				{
					data.title = string.Format("[{0}][From.{1}][-]", "ee467a", data.title );
				}
				data.message = string.Format("[{0}]{1}[-]", "ee467a", data.message);
				break;
				
			// Reached by Friend, Event, GuildSystem and MultiDungeonJoin. These keep their own
			// title text and are wrapped in white.
			default:
				data.title = string.Format("[{0}]{1}[-]", "ffffff", data.title);
				data.message = string.Format("[{0}]{1}[-]", "ffffff", data.message);
				break;
			}
		}
		
		// Listeners get the line only after formatting. This class keeps no list of lines, so a
		// line raised with no listeners is lost.
		if(OnChannelMessage != null )
		{
			OnChannelMessage( data );
		}
	}
	
	/// <summary>
	/// Sends the raw notice text to OnChannelNotice, then also adds it to the chat as a
	/// Notice-colored line, so a notice shows in both places.
	/// </summary>
	public void SetChatUINotice( string message )
	{
		// notice
		if(OnChannelNotice != null)
		{
			OnChannelNotice(message);
		}
		
		SetChatUIMessage( new ChatData(eChatVariety.Notice, message));
	}
	
	
	/// <summary>
	/// Shows a local WorldSystem line before sending: A360 for channel 0, or A361 formatted with
	/// the number. The request carries channelNo under key "1", and onJoinChannelChat handles the
	/// reply.
	/// </summary>
	public void SendJoinChannelChat( int channelNo = 0)
	{
		if( channelNo == 0 )
		{
			SetChatUIMessage(new ChatData( eChatVariety.WorldSystem, LocalUtil.ToText( E_LocalizeKey.A360 ), string.Empty));
		}
		else
		{
			SetChatUIMessage(new ChatData( eChatVariety.WorldSystem, string.Format( LocalUtil.ToText( E_LocalizeKey.A361 ), channelNo), string.Empty));
		}
		
		SFSObject SendObject = SFSObject.NewInstance();
		SendObject.PutInt("1", channelNo);
		Protocol.REQUEST_JOIN_CHANNEL_CHAT.Send(SendObject);

	}
	
	/// <summary>
	/// Sends the text, then shows it at once as a World line under the player's saved name and
	/// character id, without waiting for the server.
	/// </summary>
	public void SendChatMessage(string msg)
	{
		SFSObject SendObject = SFSObject.NewInstance();
		SendObject.PutUtfString("1", msg);
		Protocol.REQUEST_CHANNEL_CHAT_MSG.Send(SendObject);
		
		// 입력된 채팅을 넣어준다.
		SetChatUIMessage(new ChatData( eChatVariety.World, msg,  SaveDataManager.Instance.m_PlayerName, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID));
    }

    

    /// <summary>
    /// Same send-then-show pattern as SendChatMessage, but on the guild protocol and as a Guild
    /// line.
    /// </summary>
    public void SendGuildChatMessagee(string msg)
	{
		SFSObject SendObject = SFSObject.NewInstance();
		SendObject.PutUtfString("1", msg);
		Protocol.GUILD_CHAT_MSG.Send(SendObject);

		SetChatUIMessage(new ChatData( eChatVariety.Guild, msg, SaveDataManager.Instance.m_PlayerName, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID));
	}
	
	/// <summary>
	/// Key "2" is always 0 and key "3" names the target. The local line is titled "To." + name so
	/// that SetChatUIMessage's Whisper case formats it as sent.
	/// </summary>
	public void SendChatWhisperMessage(string message, string characterName)
	{
		SFSObject SendObject = SFSObject.NewInstance();
		SendObject.PutUtfString("1", message);
		SendObject.PutInt("2", 0);
		SendObject.PutUtfString("3", characterName);
		Protocol.REQUEST_CHAT_WHISPER_MSG.Send(SendObject);
		
		// 입력된 채팅을 넣어준다.
		SetChatUIMessage(new ChatData( eChatVariety.Whisper, message, "To." + characterName, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID));
	}

	/// <summary>
	/// onResultChatCharacterInfo receives the reply as this request's callback, not through
	/// addEvent.
	/// </summary>
	public void SendChatCharacterInfo( string charName )
	{
		SFSObject SendObject = SFSObject.NewInstance();
		SendObject.PutUtfString("1", charName);
		Protocol.REQUEST_NORMAL_CHAR_INFO.Send(SendObject, onResultChatCharacterInfo);
	}

	/// <summary>
	/// A failed reply shows the result message and raises no info event.
	/// </summary>
	private void onResultChatCharacterInfo( bool isSuccess , SFSObject sfsobject, ResultCode rCode )
	{
		if( !isSuccess )
		{
			MessageBoxUIManager.ShowOK(rCode.Message, null, null, null);
			return;
		}
		// Reads payload keys "1" to "8" in order. Key "8" counts as a friend only when its byte
		// equals 1. The event takes imgURL before name, which is why the call order differs from
		// the read order.
		int cuid = sfsobject.GetInt( "1" );
		int ccid = sfsobject.GetInt( "2" );
		string name = sfsobject.GetUtfString( "3" );
		string imgURL = sfsobject.GetUtfString( "4" );
		int level = sfsobject.GetInt( "5" );
		int job = sfsobject.GetInt( "6" );
		byte leagueGrade = sfsobject.GetByte( "7" );
		bool isFriend = sfsobject.GetByte( "8" ) == 1;

		if(OnChatChatacterInfo != null )
		{
			OnChatChatacterInfo(cuid, ccid, imgURL, name, level, job, leagueGrade, isFriend );
		}
	}
	
	/// <summary>
	/// Handles an incoming whisper: key "1" is the sender's character id, "2" the sender's name and
	/// "3" the text. The name has no "To.", so it is shown as received.
	/// </summary>
	private void onResultChatWisperMSG(bool isSuccess, SFSObject sfsobject, ResultCode rCode )
	{
		// 귓속말 도착.
		ChatData data = new ChatData();
		data.eChatVar = eChatVariety.Whisper;
		data.cid = sfsobject.GetInt( "1" );
		data.title = sfsobject.GetUtfString("2");
		data.message = sfsobject.GetUtfString("3");
		
		SetChatUIMessage( data );
	}
	
	/// <summary>
	/// Reply to a whisper this client sent. Success shows nothing, because the line was already
	/// shown when sending. Failure shows the server's message as a WhisperSystem line.
	/// </summary>
	private void onChatWisperMSG(bool isSuccess, SFSObject sfsobject, ResultCode rCode )
	{
		// 기본 메시지 출력
		if( !isSuccess )
		{
			SetChatUIMessage(new ChatData( eChatVariety.WhisperSystem, rCode.Message, string.Empty));
		}
	}
	
	/// <summary>
	/// A successful update shows a notice only when key "1" is present. A failure shows the result
	/// message as a WorldSystem line.
	/// </summary>
	private void onNoticeData(bool isSuccess, SFSObject sfsobject, ResultCode rCode )
	{
		if(isSuccess)
		{
			if(sfsobject.ContainsKey("1"))
			{
				string message = sfsobject.GetUtfString("1");
				// 메시지 출력
				SetChatUINotice(message);
			}
		}
		else
		{
			// 메시지 출력
			SetChatUIMessage(new ChatData( eChatVariety.WorldSystem, rCode.Message, string.Empty));
		}
	}
	
	/// <summary>
	/// A world message from the server: key "1" is the sender's character id, "2" the sender's name
	/// and "3" the text.
	/// </summary>
	private void onChannelChatMSG(bool isSuccess, SFSObject sfsobject, ResultCode rCode )
	{
		if( !isSuccess )
		{
			SetChatUIMessage(new ChatData( eChatVariety.WorldSystem, rCode.Message, string.Empty));
			return;
		}
		int cid = sfsobject.GetInt("1");
		string charName = sfsobject.GetUtfString("2");
		string msg = sfsobject.GetUtfString("3");
		
		// 전체 채팅 메시지
		ChatData msgdata = new ChatData(eChatVariety.World, msg, charName, cid);
		
		SetChatUIMessage(msgdata);
	}
	
	/// <summary>
	/// On failure, CHAR_GUILD_NOT_FOUND clears the local guild state (GuildID 0, position None) and
	/// prints A362 in chat. Every other failure opens a message box instead.
	/// </summary>
	private void onGuildChatMSG(bool isSuccess, SFSObject sfsobject, ResultCode rCode )
	{
		if(isSuccess)
		{
			int cid = sfsobject.GetInt("1");
			string charName = sfsobject.GetUtfString("2");
			string msg = sfsobject.GetUtfString("3");
			
			// 길드 채팅 메시지
			ChatData msgdata = new ChatData(eChatVariety.Guild, msg, charName, cid);
			
			SetChatUIMessage(msgdata);
		}
		else
		{
			if(rCode == ResultCode.CHAR_GUILD_NOT_FOUND)
			{
				NonCreateSingleton<ChattingManager>.Instance.SetChatUIMessage(new ChatData( eChatVariety.GuildSystem, LocalUtil.ToText(E_LocalizeKey.A362), string.Empty)); 
				NonCreateSingleton<GuildManager>.Instance.GuildID = 0;
				NonCreateSingleton<GuildManager>.Instance.GuildPosition = GuildManager.E_GuildPosition.None;
			}
			else
			{
				MessageBoxUIManager.ShowOK(rCode.Message, null, null, null);
			}
		}
	}
	
	/// <summary>
	/// A positive channel number marks the client connected, stores the number, raises
	/// OnChannelChatChange and prints A363. Zero or less resets channelNo to 0 and leaves
	/// IsConnected false, so the coroutine retries within 10 seconds. The notice from key "2" is
	/// shown in both cases.
	/// </summary>
	private void onJoinChannelChat(bool isSuccess, SFSObject sfsobject, ResultCode rCode )
	{
		if(isSuccess)
		{	
			int resultchannelNo = sfsobject.GetInt("1");
			if(resultchannelNo > 0)
			{
				channelNo = resultchannelNo;
				IsConnected = true;
				
				if(OnChannelChatChange != null )
				{
					OnChannelChatChange(channelNo);
				}
				SetChatUIMessage(new ChatData( eChatVariety.WorldSystem, string.Format( LocalUtil.ToText(E_LocalizeKey.A363), channelNo), string.Empty));
			}
			else
			{
				channelNo = 0;
				SetChatUIMessage(new ChatData( eChatVariety.WorldSystem, LocalUtil.ToText(E_LocalizeKey.A364), string.Empty));
			}
			
			string notice = sfsobject.GetUtfString("2");
			
			SetChatUINotice(notice);
		}
		else
		{
			SetChatUIMessage(new ChatData( eChatVariety.WorldSystem, rCode.Message, string.Empty));
		}
		
		// Cleared on success and on failure alike, so CheckSendJoinChannelChat can send again. If
		// no reply ever arrives, only Init clears it.
		isChatConnecting = false;
	}
	
	/// <summary>
	/// Looks up roulette data by the byte in key "2". A line appears only when effect_type is
	/// nonzero and the gift type is ITEM, and any other gift type is silent. The message passes the
	/// player name, the item's grade color and a [url=item] link around the item name to A860.
	/// </summary>
	private void onResultRoulette( bool isSuccess, SFSObject sfsObject, ResultCode rCode )
	{
		if(isSuccess)
		{
			string charName = sfsObject.GetUtfString("1");
			byte rouletteNo = sfsObject.GetByte("2");
			Script.Data.DNData.RouletteData rouletteData = RouletteDataManager.Instance.GetRouletteData(rouletteNo);
			if(rouletteData.effect_type != 0)
			{
				DGiftObject dGiftObject = new DGiftObject(false, rouletteData.gift_type, rouletteData.gift, rouletteData.gift_option, rouletteData.item_count );
	
				string messageString = string.Empty;
				switch(Constants.ToEnum<E_GiftType>(dGiftObject.gift_type))
				{
				case E_GiftType.ITEM: Item item =ItemDataManager.Instance.GetItem(dGiftObject.gift);
					messageString = LocalUtil.ToText(E_LocalizeKey.A860, charName, item.GradeColorText, "[url=item]"+item.Name+"[/url]" );
					SetChatUIMessage(new DGiftObjectLinkChatData(eChatVariety.Alert, messageString, dGiftObject));
					break;
				}
			}
			
		}else
		{
			SetChatUIMessage(new ChatData(eChatVariety.Alert, rCode.Message, string.Empty));
		}
	}

	#endregion

	#region SmartFox Event

	/// <summary>
	/// Has no body. It exists only as the handler that addEvent and removeEvent attach and detach.
	/// </summary>
	void OnSceneChangeStart()
	{
	}

	/// <summary>
	/// Joins chat after a scene change only while IsActive is set and the loaded level is a town.
	/// </summary>
	void OnSceneChangeEnd()
	{
		if(IsActive == false)
		{
			return;
		}
		
		if(LoadingManager.LevelIsTown)
		{
			CheckSendJoinChannelChat();
		}
	}
	
	/// <summary>
	/// The condition reduces to isChatConnecting || IsConnected, so a join is sent only when
	/// neither is set. The flag is set before sending so that repeated calls while waiting for the
	/// reply return early.
	/// </summary>
	public void CheckSendJoinChannelChat()
	{
		if( isChatConnecting || 
			(isChatConnecting == false && IsConnected == true ))
		{
			return;
		}
		
		isChatConnecting = true;
		SendJoinChannelChat(0);
	}
	
	/// <summary>
	/// Skipped while the application is quitting. Init clears the flags so that a later coroutine
	/// pass or scene change can join again after reconnecting.
	/// </summary>
	private void OnEventDisconnect()
	{
		if(NonCreateSingleton<ChattingManager>.isApplicationIsQuitting == false)
		{
			Init();
			SetChatUIMessage(new ChatData( eChatVariety.WorldSystem, LocalUtil.ToText(E_LocalizeKey.A91), string.Empty));
		}
	}
	
	/// <summary>
	/// Announces this player leaving a dungeon room, with a separate text for each dungeon type and
	/// A368 for the rest.
	/// </summary>
	private void onDungeonRoomOut(MultiDungeonManager.DungeonType dgType)
	{
		switch(dgType)
		{
		case MultiDungeonManager.DungeonType.Event:
			SetChatUIMessage(new ChatData(eChatVariety.PartySystem, LocalUtil.ToText(E_LocalizeKey.A365), string.Empty));
			break;
		case MultiDungeonManager.DungeonType.Mission:
			SetChatUIMessage(new ChatData(eChatVariety.PartySystem, LocalUtil.ToText(E_LocalizeKey.A366), string.Empty));
			break;
		case MultiDungeonManager.DungeonType.PvP:
			SetChatUIMessage(new ChatData(eChatVariety.PartySystem, LocalUtil.ToText(E_LocalizeKey.A367), string.Empty));
			break;
		default:
			SetChatUIMessage(new ChatData(eChatVariety.PartySystem, LocalUtil.ToText(E_LocalizeKey.A368), string.Empty));
			break;
		}
	}
	
	/// <summary>
	/// Announces another user leaving, using that character's battle name. PvP rooms print nothing.
	/// </summary>
	private void onOutDungeonRoom(MultiCharacter multiChar, MultiDungeonManager.DungeonType dgType)
	{
		switch(dgType)
		{
		case MultiDungeonManager.DungeonType.Event:
			SetChatUIMessage(new ChatData(eChatVariety.PartySystem, string.Format(LocalUtil.ToText(E_LocalizeKey.A369), multiChar.CharBattleInfo.name), string.Empty));
			break;
		case MultiDungeonManager.DungeonType.Mission:
			SetChatUIMessage(new ChatData(eChatVariety.PartySystem, string.Format(LocalUtil.ToText(E_LocalizeKey.A370), multiChar.CharBattleInfo.name), string.Empty));
			break;
		case MultiDungeonManager.DungeonType.PvP:
			break;
		default:
			SetChatUIMessage(new ChatData(eChatVariety.PartySystem, string.Format(LocalUtil.ToText(E_LocalizeKey.A371), multiChar.CharBattleInfo.name), string.Empty));
			break;		
		}
	}
	
	private void onMatchDungeonDaily(ResultCode mResultCode, int queueNumber)
	{
	}
	
	/// <summary>
	/// On success, only Event (round 1 via A372) and PvP (A373) print a line. OTHER_LOAD_WAIT shows
	/// that code's message, and every other code prints nothing.
	/// </summary>
	private void onDungeonLoadComplete(ResultCode mResultCode)
	{
		if(mResultCode == ResultCode.SUCCESS)
		{
			if(NonCreateSingleton<MultiDungeonManager>.Instance.DGType == MultiDungeonManager.DungeonType.Event)
			{
				SetChatUIMessage(new ChatData(eChatVariety.PartySystem, string.Format(LocalUtil.ToText(E_LocalizeKey.A372), 1), string.Empty));
			}
			else if(NonCreateSingleton<MultiDungeonManager>.Instance.DGType == MultiDungeonManager.DungeonType.PvP)
			{
				SetChatUIMessage(new ChatData(eChatVariety.PartySystem, LocalUtil.ToText(E_LocalizeKey.A373), string.Empty));
			}
		}
		else if(mResultCode == ResultCode.OTHER_LOAD_WAIT)
		{
			SetChatUIMessage(new ChatData(eChatVariety.PartySystem, mResultCode.Message, string.Empty));
		}
	}
	
	/// <summary>
	/// Shows round + 1, so round 0 appears as 1, the same number that an Event load completion
	/// prints with A372.
	/// </summary>
	private void onDungeonStageRoundChange(int round)
	{
		SetChatUIMessage(new ChatData(eChatVariety.PartySystem, string.Format(LocalUtil.ToText(E_LocalizeKey.A372), round + 1), string.Empty));
	}
	
	#endregion

		
	/// <summary>
	/// Called once from Start. The NetworkManager and MultiDungeonManager hooks are attached only
	/// if those instances exist at that moment, and this class never retries them.
	/// </summary>
	private void addEvent()
	{
		Protocol.REQUEST_JOIN_CHANNEL_CHAT.AddEvent(onJoinChannelChat);
		Protocol.REQUEST_CHANNEL_CHAT_MSG.AddEvent(onChannelChatMSG);
		Protocol.GUILD_CHAT_MSG.AddEvent(onGuildChatMSG);
		Protocol.RESULT_CHAT_NOTICE_UPDATE.AddEvent(onNoticeData);
		Protocol.REQUEST_CHAT_WHISPER_MSG.AddEvent(onChatWisperMSG);
		Protocol.RESULT_CHAT_WISPER_MSG.AddEvent(onResultChatWisperMSG);
		Protocol.RESULT_ROULETTE.AddEvent(onResultRoulette);

		if(NonCreateSingleton<NetworkManager>.Instance != null)
		{
			NonCreateSingleton<NetworkManager>.Instance.EventDisconnect += OnEventDisconnect;
		}
		
		LoadingManager.OnSceneChangeEnd += OnSceneChangeEnd;
		LoadingManager.OnSceneChangeStart += OnSceneChangeStart;
		
		if(NonCreateSingleton<MultiDungeonManager>.Instance != null)
		{
			NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonRoomOutEvent += onDungeonRoomOut;
			NonCreateSingleton<MultiDungeonManager>.Instance.OnOutDungeonUserEvent += onOutDungeonRoom;
			NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonLoadCompleteEvent += onDungeonLoadComplete;
			NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonStageRoundChangeEvent += onDungeonStageRoundChange;
		}
	}
	
	/// <summary>
	/// Mirrors addEvent from OnDestroy. Each handler is detached with the same delegate it was
	/// attached with.
	/// </summary>
	private void removeEvent()
	{
		Protocol.REQUEST_JOIN_CHANNEL_CHAT.RemoveEvent(onJoinChannelChat);
		Protocol.REQUEST_CHANNEL_CHAT_MSG.RemoveEvent(onChannelChatMSG);
		Protocol.GUILD_CHAT_MSG.RemoveEvent(onGuildChatMSG);
		Protocol.RESULT_CHAT_NOTICE_UPDATE.RemoveEvent(onNoticeData);
		Protocol.REQUEST_CHAT_WHISPER_MSG.RemoveEvent(onChatWisperMSG);
		Protocol.RESULT_CHAT_WISPER_MSG.RemoveEvent(onResultChatWisperMSG);
		Protocol.RESULT_ROULETTE.RemoveEvent(onResultRoulette);
		
		if(NonCreateSingleton<NetworkManager>.Instance != null)
		{
			NonCreateSingleton<NetworkManager>.Instance.EventDisconnect -= OnEventDisconnect;
		}
		
		LoadingManager.OnSceneChangeEnd -= OnSceneChangeEnd;
		LoadingManager.OnSceneChangeStart -= OnSceneChangeStart;
		
		if(NonCreateSingleton<MultiDungeonManager>.Instance != null)
		{
			NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonRoomOutEvent -= onDungeonRoomOut;
			NonCreateSingleton<MultiDungeonManager>.Instance.OnOutDungeonUserEvent -= onOutDungeonRoom;
			NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonLoadCompleteEvent -= onDungeonLoadComplete;
			NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonStageRoundChangeEvent -= onDungeonStageRoundChange;
		}
	}
	
	/// <summary>
	/// Channel from the last successful join, or 0 when the reply gave no channel.
	/// </summary>
	public int channelNo;
	
	/// <summary>
	/// True from the moment a join request is sent until its reply is handled in onJoinChannelChat
	/// or Init runs.
	/// </summary>
	bool isChatConnecting;
	
	[HideInInspector]
	public bool IsConnected;
	/// <summary>
	/// Gates both the coroutine and the scene-change join. When the coroutine finds it false, the
	/// coroutine ends, and Start is the only place here that starts it.
	/// </summary>
	public bool IsActive;

	private FilterUtil mFilterUtil;
	
	public int ChatListMaxCount = 20;
	
	/// <summary>
	/// Resets only the two connection flags. channelNo keeps its last value.
	/// </summary>
	public void Init()
	{
		isChatConnecting = false;
		IsConnected = false;
	}
	
	/// <summary>
	/// Replaces filtered text with '♥'. All three filter helpers use mFilterUtil, which Awake
	/// creates.
	/// </summary>
	public string ReplaceFilterChat( string text )
	{
		return mFilterUtil.ReplaceFilterChat(text, '♥');
	}
	
	public bool IsContainFilterCharacterName( string text )
	{
		return mFilterUtil.IsContainFilterCharacterName( text );
	}
	
	public bool IsContainFilterChat( string text )
	{
		return mFilterUtil.IsContainFilterChat( text );
	}
	
	#region MonobehaviourMethods
	// Use this for initialization
	void Awake () 
	{
		// Awake runs before Start, so the flags are clear and the filter exists before any handler
		// is registered or the coroutine runs.
		Init();
		mFilterUtil = new FilterUtil();
	}
	
	// Use this for initialization
	void Start () 
	{
		addEvent();
		// Started by name, so this string must match the coroutine method's name exactly.
		StartCoroutine( "ChatConnectStateCoroutine" );
	}
	
	void OnDestroy () 
	{
		removeEvent();
	}
	
	/// <summary>
	/// Every 10 seconds while IsActive holds, resets the flags if the network is down. Otherwise,
	/// when not connected, it tries a join, but only in the Enter or TownEnter login states, with
	/// player data loaded and outside the "Char_Create" scene. A reset and a join attempt can
	/// happen in the same pass.
	/// </summary>
	IEnumerator ChatConnectStateCoroutine(  )
	{
        while (true)
        {
            if (IsActive)
            {
                if (!NonCreateSingleton<NetworkManager>.Instance.IsConnected)
                {
                    // 네트워크 매니저가 연결되어 있지 않으면 연결 괸련된 상대 값들을 초기화 한다.
                    Init();
                }


                if (!IsConnected)
                {
                    if (NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.E_ServerState.Enter ||
                        NonCreateSingleton<NetworkManager>.Instance.mLoginState == NetworkManager.E_ServerState.TownEnter)
                    {
                        if (SaveDataManager.Instance.m_PlayerData != null &&
                            LoadingManager.loadedLevelName != "Char_Create")
                        {
                            CheckSendJoinChannelChat();
                        }
                    }
                }
            }
            else
            {
                yield break;
            }

		  	yield return new WaitForSeconds(10); 
        }
        
	}

    #endregion
}

/*
 * Registers the device for GCM push and queues incoming push payloads. Once a token exists, it
 * sends the token, encrypted, to the game server. It also turns server events into chat alerts and
 * notice flags. Start wires the GCM callbacks and network handlers, and OnDestroy removes those
 * handlers. PushCheck waits in a coroutine for a token or a registration error, then registers
 * with the server once if the push option is on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Protocol;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using Script.UI.MessageBox;
using UnityEngine;

public class PushNotification : NonCreateSingleton<PushNotification>
{
    private string pushToken = string.Empty;
	/// <summary>
	/// Set by the GCM error callback, so pushCheck stops waiting when no token will arrive.
	/// </summary>
	private bool tokenSentError = false;
    private bool tokenSented = false;

	private string[] SENDER_IDS = { "YOUR_GCM_SENDER_ID" };


	public int          token = 0;
    public string       PushToken { get { return pushToken; } }

    public enum E_UserNoice : byte
	{
		NONE				= 0,				
		Gift				= 1 << 0,
		empty1				= 1 << 1,
		empty2				= 1 << 2,
		empty3				= 1 << 3,
		empty4				= 1 << 4,
		empty5				= 1 << 5,
		empty6				= 1 << 6,
		empty7				= 1 << 7,
	}

	/// <summary>
	/// These bit flags match the byte the server sends under key "2", so one value can carry
	/// several notices: 5 is Letter plus FriendRequest.
	/// </summary>
	public enum E_CharNotice : byte
	{
		NONE				= 0,
		Letter				= 1 << 0,
		FriendList			= 1 << 1,
		FriendRequest		= 1 << 2,
		empty1				= 1 << 3,
		empty2				= 1 << 4,
		empty3				= 1 << 5,
		empty4				= 1 << 6,
		SkillLearn			= 1 << 7,
	}

	public E_UserNoice	UserNotice	{ get; set; }
	public E_CharNotice CharNotice  { get; set; }

	public delegate void onUpdateNotice(E_UserNoice userNotice, E_CharNotice charNotice);
	public onUpdateNotice OnUpdateNotice;

	private bool isFirst = true;

	private Queue<Dictionary<string, object>> messageQueue = new Queue<Dictionary<string, object>>();
	
	private void Start()
	{
		GCM.Initialize();
		
		GCM.SetErrorCallback((errorId) =>
		{
			this.tokenSentError = true;
			Constants.LogError("Register Push Error: " + errorId);
		});
		
		GCM.SetMessageCallback((table) =>
		{
			this.messageQueue.Enqueue(table);
		});
		
		GCM.SetRegisteredCallback((registrationId) =>
		{
			this.pushToken = registrationId;
			Constants.Log("Register: " + registrationId);
		});
		
		GCM.SetUnregisteredCallback((registrationId) =>
		{
			Constants.Log("Unregister: " + registrationId);
		});
		
		GCM.SetDeleteMessagesCallback((total) =>
		{
			Constants.Log("DeleteMessage: " + total);
		});
		
		// The callbacks are set before Register, so its registration id or error reaches the
		// handlers above.
		GCM.Register(SENDER_IDS);

		PUBLIC_MESSAGE.AddEvent(ReceivePublicMessage);
		RESULT_USER_CHAR_NEW.AddEvent(onReceiveUserNew );
		RESULT_ITEM_GET.AddEvent(onReceiveItemGet);
	}
	private void OnDestroy()
	{
		PUBLIC_MESSAGE.RemoveEvent(ReceivePublicMessage);
		RESULT_USER_CHAR_NEW.RemoveEvent(onReceiveUserNew);
		RESULT_ITEM_GET.RemoveEvent(onReceiveItemGet);
	}

	private void ReceivePublicMessage(bool isSuccess, SFSObject sfsobject, ResultCode rCode)
	{
		if (isSuccess)
		{
			if (sfsobject.ContainsKey("1"))
			{
				string message = sfsobject.GetUtfString("1");
				NonCreateSingleton<ChattingManager>.Instance.SetChatUIMessage(new ChattingManager.ChatData(ChattingManager.eChatVariety.Alert, message, string.Empty));
			}
		}
		else
		{
			MessageBoxUIManager.ShowOK(rCode.Message);
		}
	}

	public void PushCheck() { StartCoroutine("pushCheck"); }
	
	IEnumerator pushCheck()
	{
		// Waits one frame per pass until a token arrives or registration fails. On failure the
		// token stays empty and RegisterGameServer sends nothing.
		while( string.IsNullOrEmpty(PushToken) && !tokenSentError )
			yield return null;
		
		// isFirst limits server registration to one time per component, even if PushCheck is
		// called again.
		if(NonCreateSingleton<OptionManager>.Instance.PushAlarm && isFirst)
		{
			isFirst = false;
			RegisterGameServer();
		}
	}

	public void RegisterGameServer()
    {
        if(!string.IsNullOrEmpty(PushToken))
        {
			Constants.Log("PushTocken = " + pushToken);
			// The token goes out only in encrypted form. If encryption returns null, no request is
			// sent.
			ByteArray replyByte = NetworkManager.Instance.GetEncrypterWithKeyIv(pushToken);

			if(replyByte != null)
			{
				SFSObject request = SFSObject.NewInstance();
				// Key "1" carries the platform: 0 on Android, 1 on every other platform.
				request.PutByte("1", (byte) ((Application.platform == RuntimePlatform.Android) ? 0 : 1));
				request.PutByteArray("2", replyByte);
				PUSH_REGISTERED.Send(request, (isSuccess, sfsObject, rCode) =>
				{
					if (!isSuccess)
						MessageBoxUIManager.ShowOK(rCode.Message);
				});
			}
        }
    }

    public void UnRegisterGameServer()
    {
        PUSH_UNREGISTERED.Send((isSuccess, sfsobject, rCode) =>
	    {
		    if (!isSuccess)
				MessageBoxUIManager.ShowOK(rCode.Message);
	    });
    }

    void onReceiveUserNew( bool isSuccess, SFSObject sfsObject, ResultCode rCode )
    {
        if (isSuccess)
        {
			// Only a value of 1 sets Gift. Any other value leaves the previous UserNotice as it
			// was.
			if((sfsObject.GetByte("1") == 1))
				UserNotice = E_UserNoice.Gift;

			// The raw byte is cast straight to the flag enum, so several character notices can
			// arrive together.
			CharNotice =  (E_CharNotice)sfsObject.GetByte("2");

            if (OnUpdateNotice != null)
                OnUpdateNotice(UserNotice, CharNotice);
        }
        else
        {
            MessageBoxUIManager.ShowOK(rCode.Message);
        }
    }

	void onReceiveItemGet( bool isSuccess, SFSObject sfsObject, ResultCode rCode )
	{
		if(isSuccess)
		{
			// Key "3" is parsed with the player's gender. Below, the item name is wrapped in a url
			// tag so the chat line links to the item.
			var type		= sfsObject.GetByte("1").ToEnum<E_ItemGetType>();
			var sendName	= sfsObject.GetUtfString("2");
			var itemGetData	= new DCharItemGet(sfsObject.GetSFSObject("3"), SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gender);

			var sb = new System.Text.StringBuilder();
			// A type other than the three handled, or a missing item, leaves the builder empty.
			// The alert is still posted, with empty text.
			switch(type)
			{
				case E_ItemGetType.GENERAL:
					if( itemGetData.mItem != null )
						sb.Append(LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A860, sendName, itemGetData.mItem.GradeColorText, "[url=item]" + itemGetData.mItem.Name + "[/url]"));
					break;
				case E_ItemGetType.UPGRADE:
					if( itemGetData.mItem != null )
						sb.Append(LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A861, sendName, itemGetData.mItem.GradeColorText, "[url=item]+" + itemGetData.upgrade + " " + itemGetData.mItem.Name + "[/url]"));
					break;
				case E_ItemGetType.COSTUME_COMBINE:
					if( itemGetData.mItem != null )
						sb.Append(LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A1162, sendName, itemGetData.mItem.GradeColorText, "[url=item]" + itemGetData.mItem.Name + "[/url]"));
					break;
				default:
					Constants.LogError("정의되지 않은 아이템 획득 형식입니다.");
					break;
			}

			NonCreateSingleton<ChattingManager>.Instance.SetChatUIMessage(new ChattingManager.DCharItemLinkChatData(ChattingManager.eChatVariety.Alert, sb.ToString(), itemGetData));
		}else
		{
			MessageBoxUIManager.ShowOK(rCode.Message);
		}
	}


	private enum PushProtocol
	{
		AP_FULL_ALERT  =0,
		FRIEND_ALERT   =1,
		LETTER_ALERT   =2, 
		NOTIFY_ALERT   =3
	}
	
	//캐릭터 방어력 변화 체크
	void OnLevelWasLoaded(int level)
	{
		if(tokenSented)
			return;

		tokenSented = true;
		if(CharacterManager.Instance != null && CharacterManager.Instance.m_CharacterStatus != null)
		{
			// The final defence is truncated to int. When it is above token, it is sent as the
			// text "b," plus the value through the session ping protocol. token itself is not
			// updated here.
			int newToken = (int)CharacterManager.Instance.m_CharacterStatus.FinalStatus.Defence;
			if(newToken > token)
			{
				SFSObject request = SFSObject.NewInstance();
				request.PutUtfString("1", "b," + newToken);
				string ProtocolCode = PLAYER_SESSION_PING.Key;
				NetworkManager.Instance.Send(ProtocolCode.ToString(), request);
			}
		}
	}
}

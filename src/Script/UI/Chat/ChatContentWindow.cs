/*
 * Keeps a rolling history of incoming chat messages for each chat tab and shows the selected tab's
 * history in a wrapped scroll list. Messages arrive through ChattingManager.OnChannelMessage,
 * which init subscribes to and destroy unsubscribes from. onReceiveChatMessage routes each message
 * into one or more tab lists by its variety, then redraws the list and scrolls. Whenever the
 * current tab's list gains a message, the last three messages are pushed to OnReciveCurrentChat.
 * Town and party messages are also shown as speech bubbles over the sending character.
 */
using System;
using System.Collections.Generic;
using Multi.Object;
using Script.GameSystem.Manager;
using Script.UI.Base;

namespace Script.UI.Chat
{
    public class ChatContentWindow : WindowObject
    {
        /// <summary>
        /// This is the cap for each tab: once a list holds 100 messages, the oldest one is dropped
        /// for each new one.
        /// </summary>
        private const int maxChatCount = 100;

        /// <summary>
        /// Receives the fixed three-slot buffer from UpdateRecentChat, ordered oldest first.
        /// </summary>
        public Action<ChattingManager.ChatData[]> OnReciveCurrentChat;

        public E_ChatMode CurChatMode { get; private set; }

        private PlayerMulti myPlayerMulti;
        /// <summary>
        /// init fills this with one empty list per E_ChatMode value. The capacity of 2 is only an
        /// initial size.
        /// </summary>
        private Dictionary<E_ChatMode, List<ChattingManager.ChatData>> chatDataListDic = new Dictionary<E_ChatMode, List<ChattingManager.ChatData>>(2);
        private UIWrapContentTwoHelper<ChatContent, ChattingManager.ChatData> content;
        /// <summary>
        /// A reused buffer whose slots are overwritten in place, so listeners receive the same
        /// array every time.
        /// </summary>
        private ChattingManager.ChatData[] arrChatData = new ChattingManager.ChatData[] { new ChattingManager.ChatData(), new ChattingManager.ChatData(), new ChattingManager.ChatData() };
        
        protected override void init()
        {
	        // 컨텐츠 세팅
	        this.content = UIWrapContentTwoHelper<ChatContent, ChattingManager.ChatData>.NewInstance(this.GetUIContainer.Get<UIWrapContentAdvancedTwo>("ChatListWrapContent"));

	        // 이벤트 세팅
	        if (NonCreateSingleton<ChattingManager>.Instance != null)
	        {
		        NonCreateSingleton<ChattingManager>.Instance.OnChannelMessage += this.onReceiveChatMessage;
	        }

	        // Every mode needs a list before a message is routed, because addChatData indexes the
	        // dictionary without checking.
	        foreach (E_ChatMode e in Enum.GetValues(typeof(E_ChatMode)))
	        {
		        this.chatDataListDic.Add(e, new List<ChattingManager.ChatData>());
	        }

	        this.content.ResetPosition();
        }

        protected override void destroy()
        {
	        if (NonCreateSingleton<ChattingManager>.Instance != null)
	        {
		        NonCreateSingleton<ChattingManager>.Instance.OnChannelMessage -= this.onReceiveChatMessage;
	        }
        }

        protected override void overrideShowWindow(bool show) { }

        protected override void onLocalize() { }

        private void onReceiveChatMessage(ChattingManager.ChatData data)
        {
	        // The world tab collects every variety, while the other tabs receive only their own
	        // kind. Notice and Alert go to all five tabs, and MultiDungeonJoin goes to the world
	        // and town tabs.
	        switch (data.eChatVar)
	        {
		        case ChattingManager.eChatVariety.Friend:
		        case ChattingManager.eChatVariety.Event:
		        case ChattingManager.eChatVariety.WorldSystem:
		        case ChattingManager.eChatVariety.World:
			        this.addChatData(E_ChatMode.WorldChat, data);
			        break;
		        case ChattingManager.eChatVariety.TownSystem:
		        case ChattingManager.eChatVariety.Town:
			        this.addChatData(E_ChatMode.TownChat, data);
			        this.addChatData(E_ChatMode.WorldChat, data);
			        break;
		        case ChattingManager.eChatVariety.WhisperSystem:
		        case ChattingManager.eChatVariety.Whisper:
			        this.addChatData(E_ChatMode.WhisperChat, data);
			        this.addChatData(E_ChatMode.WorldChat, data);
			        break;
		        case ChattingManager.eChatVariety.PartySystem:
		        case ChattingManager.eChatVariety.Party:
			        this.addChatData(E_ChatMode.PartyChat, data);
			        this.addChatData(E_ChatMode.WorldChat, data);
			        break;
		        case ChattingManager.eChatVariety.GuildSystem:
		        case ChattingManager.eChatVariety.Guild:
			        this.addChatData(E_ChatMode.GuildChat, data);
			        this.addChatData(E_ChatMode.WorldChat, data);
			        break;
		        case ChattingManager.eChatVariety.Notice:
		        case ChattingManager.eChatVariety.Alert:
			        this.addChatData(E_ChatMode.WorldChat, data);
			        this.addChatData(E_ChatMode.TownChat, data);
			        this.addChatData(E_ChatMode.WhisperChat, data);
			        this.addChatData(E_ChatMode.PartyChat, data);
			        this.addChatData(E_ChatMode.GuildChat, data);
			        break;
		        case ChattingManager.eChatVariety.MultiDungeonJoin:
			        this.addChatData(E_ChatMode.WorldChat, data);
			        this.addChatData(E_ChatMode.TownChat, data);
			        break;
		        default:
			        this.addChatData(E_ChatMode.WorldChat, data);
			        break;
	        }

	        this.UpdateChatList();
	        // A scroll is forced when the sender's character ID matches the local character.
	        // Otherwise false is passed and the list helper decides.
	        this.AutoScroll(SaveDataManager.IsPlayerData && data.cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
        }

        private void addChatData(E_ChatMode mode, ChattingManager.ChatData data)
        {
	        // Example: with 100 entries, adding a 101st first removes index 0, so the list stays
	        // at 100.
	        if (this.chatDataListDic[mode].Count >= maxChatCount)
	        {
		        this.chatDataListDic[mode].RemoveAt(0);
	        }

	        this.chatDataListDic[mode].Add(data);

	        // Only the current tab's list feeds the three-line recent preview.
	        if (mode == this.CurChatMode)
	        {
		        this.UpdateRecentChat();
	        }

	        // Speech bubbles are shown for Town messages only while a town level is loaded. Party
	        // messages are bubbled only on their PartyChat insertion, not on the WorldChat copy.
	        if ((data.eChatVar == ChattingManager.eChatVariety.Town && LoadingManager.LevelIsTown) ||
	            (mode == E_ChatMode.PartyChat && data.eChatVar == ChattingManager.eChatVariety.Party))
	        {
		        MultiCharacter multiCharData;

		        // Characters are looked up in the dungeon manager while a dungeon is playing, and
		        // in the town manager otherwise.
		        if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
		        {
			        multiCharData = NonCreateSingleton<MultiDungeonManager>.Instance.GetMultiCharacterData(data.cid);
		        }
		        else
		        {
			        multiCharData = NonCreateSingleton<MultiTownManager>.Instance.GetMultiCharacterData(data.cid);
		        }

		        if (multiCharData != null)
		        {
			        if (multiCharData.mMulti != null)
			        {
				        multiCharData.mMulti.SetChatBox(data.message);
			        }
		        }
		        else if(SaveDataManager.Instance.m_PlayerData != null && data.cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
		        {
			        if (this.myPlayerMulti == null)
			        {
				        this.myPlayerMulti = UnityEngine.GameObject.FindWithTag("Player").GetComponent<PlayerMulti>();
			        }

			        this.myPlayerMulti.SetChatBox(data.message);
		        }
	        }
        }

        private void UpdateChatList()
        {
	        this.content.SetData(this.chatDataListDic[this.CurChatMode], false, false);
	        this.ResizeColliderWindow();
        }

        public void UpdateRecentChat()
        {
	        // Example: with 5 messages, slots 2, 1 and 0 get indices 4, 3 and 2, so slot 0 is the
	        // oldest. With 1 message, slot 2 gets index 0 and slots 0 and 1 get empty ChatData.
	        int chatCount = this.chatDataListDic[this.CurChatMode].Count;

	        // With no messages, the buffer is sent as it stands and its old slots are not cleared.
	        if (chatCount == 0)
	        {
		        CustomUtils.Execute(this.OnReciveCurrentChat, this.arrChatData);
		        return;
	        }

	        for (int i = 1; i <= 3; i++)
	        {
		        if (chatCount - i >= 0)
		        {
			        this.arrChatData[3 - i] = this.chatDataListDic[this.CurChatMode][chatCount - i];
		        }
		        else
		        {
			        this.arrChatData[3 - i] = new ChattingManager.ChatData();
		        }
	        }

	        CustomUtils.Execute(this.OnReciveCurrentChat, this.arrChatData);
        }

        public void SetChatMode(E_ChatMode chatMode)
        {
	        // Selecting the same mode returns before any redraw or scroll.
	        if (chatMode == CurChatMode)
	        {
		        return;
	        }

	        CurChatMode = chatMode;

	        UpdateChatList();

	        // After the data swap, the list is re-sorted for its scroll position and then forced
	        // to scroll.
	        this.content.SortBasedOnScrollMovement();
	        this.AutoScroll(true);
        }

        public void AutoScroll(bool mustScroll = false)
        {
	        this.content.AutoScroll(mustScroll);
	        this.ResizeColliderWindow();
        }

        public enum E_ChatMode
        {
	        WorldChat,
	        TownChat,
	        PartyChat,
	        GuildChat,
	        WhisperChat,
        }
    }
}

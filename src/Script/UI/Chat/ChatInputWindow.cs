/*
 * Sends the text typed into the chat input, routed by the content window's current tab and by
 * whether a target character name is filled in. On submit, the text passes through the chat
 * manager's filter, and blank results show a notice. A non-empty name turns the message into a
 * whisper to that name, but naming the player's own character shows a notice and sends nothing.
 * Without a name, world and guild messages go through ChattingManager, town through
 * MultiTownManager and party through MultiDungeonManager, while the whisper tab requires a name.
 * The message field is cleared only after a send call.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Notice;

namespace Script.UI.Chat
{
    public class ChatInputWindow : WindowObject
    {
        private UIInput inputText;
        private UIInput inputCharName;
        
        protected override void init()
        {
            this.inputText = this.GetUIContainer.Get<UIInput>("InputText");
            this.inputCharName = this.GetUIContainer.Get<UIInput>("InputCharName");

            // Only the message field submits. The name field is read at submit time and is not
            // cleared after sending.
            EventDelegate.Add(this.inputText.onSubmit, this.onSubmitInputText);
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
            this.inputText.defaultText = LocalUtil.ToText(E_LocalizeKey.A452);
            this.inputCharName.defaultText = LocalUtil.ToText(E_LocalizeKey.A453);
        }

        private void onSubmitInputText()
        {
	        // UIInput.current is the input that raised onSubmit. The blank check runs on the
	        // filtered text.
	        string text = NonCreateSingleton<ChattingManager>.Instance.ReplaceFilterChat(UIInput.current.value);

	        if (text.Trim().Length == 0)
	        {
		        LocalUtil.ShowNotice(E_LocalizeKey.A525);
		        return;
	        }

	        // Example: in TownChat with an empty name field, the text goes to the town channel;
	        // with a name filled in, it is whispered through ChattingManager.
	        switch (UIManagerSingleton<ChatUIManager>.Instance.GetWindow<ChatContentWindow>().CurChatMode)
	        {
		        case ChatContentWindow.E_ChatMode.WorldChat:
			        if (string.IsNullOrEmpty(this.inputCharName.value))
			        {
				        NonCreateSingleton<ChattingManager>.Instance.SendChatMessage(text);
			        }
			        else
			        {
				        // The == operator does an exact ordinal comparison with the stored player
				        // name.
				        if (this.inputCharName.value == SaveDataManager.Instance.m_PlayerName)
				        {
					        NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A383), true);
					        return;
				        }

				        NonCreateSingleton<ChattingManager>.Instance.SendChatWhisperMessage(text, this.inputCharName.value);
			        }
			        break;
		        case ChatContentWindow.E_ChatMode.TownChat:
			        if (string.IsNullOrEmpty(this.inputCharName.value))
			        {
				        NonCreateSingleton<MultiTownManager>.Instance.SendChannelChatMessage(text);
			        }
			        else
			        {
				        if (this.inputCharName.value == SaveDataManager.Instance.m_PlayerName)
				        {
					        NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A383), true);
					        return;
				        }

				        NonCreateSingleton<ChattingManager>.Instance.SendChatWhisperMessage(text, this.inputCharName.value);
			        }
			        break;
		        case ChatContentWindow.E_ChatMode.PartyChat:
			        if (string.IsNullOrEmpty(this.inputCharName.value))
			        {
				        NonCreateSingleton<MultiDungeonManager>.Instance.SendChatMessage(text);
			        }
			        else
			        {
				        if (this.inputCharName.value == SaveDataManager.Instance.m_PlayerName)
				        {
					        NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A383), true);
					        return;
				        }

				        NonCreateSingleton<ChattingManager>.Instance.SendChatWhisperMessage(text, this.inputCharName.value);
			        }
			        break;
		        case ChatContentWindow.E_ChatMode.GuildChat:
			        if (string.IsNullOrEmpty(this.inputCharName.value))
			        {
				        NonCreateSingleton<ChattingManager>.Instance.SendGuildChatMessagee(text);
			        }
			        else
			        {
				        if (this.inputCharName.value == SaveDataManager.Instance.m_PlayerName)
				        {
					        NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A383), true);
					        return;
				        }

				        NonCreateSingleton<ChattingManager>.Instance.SendChatWhisperMessage(text, this.inputCharName.value);
			        }
			        break;
		        case ChatContentWindow.E_ChatMode.WhisperChat:
			        // The whisper tab has no broadcast target, so an empty name shows a notice and
			        // keeps the typed text.
			        if (string.IsNullOrEmpty(this.inputCharName.value))
			        {
				        NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A382), true);
				        return;
			        }

			        if (this.inputCharName.value == SaveDataManager.Instance.m_PlayerName)
			        {
				        NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A383), true);
				        return;
			        }

			        NonCreateSingleton<ChattingManager>.Instance.SendChatWhisperMessage(text, this.inputCharName.value);
			        break;
	        }

	        UIInput.current.value = string.Empty;
        }

        /// <summary>
        /// A name set here makes later messages on every tab go as whispers until the field is
        /// emptied.
        /// </summary>
        public void SetCharName(string charName)
        {
	        this.inputCharName.value = charName;
        }
    }
}

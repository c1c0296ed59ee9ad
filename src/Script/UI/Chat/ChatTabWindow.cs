/*
 * Drives the chat tab bar. Five toggles set the chat mode on the content window, a close button
 * hides the chat UI, and a change button lets the player switch the world channel number or the
 * town room name. init caches the content window and subscribes to the chat manager's
 * channel-number change and the town manager's room-join event, and destroy removes both
 * subscriptions. Each toggle handler acts only when its toggle turns on: it calls SetChatMode,
 * then changeChatMode updates the change button's label and enabled state. The channel and room
 * labels are rebuilt on localize and whenever their events fire.
 */
using System;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.MessageBox;

namespace Script.UI.Chat
{
    public class ChatTabWindow : WindowObject
    {
	    /// <summary>
	    /// Appended to the channel label. init copies it from ChattingManager and each
	    /// OnChannelChatChange overwrites it.
	    /// </summary>
	    private int channelNo = 1;

        private ChatContentWindow contentWindow;

        private UIToggleHelper toggleChannel;
        private UIToggleHelper toggleTown;
        private UIToggleHelper toggleWhisper;
        private UIToggleHelper toggleParty;
        private UIToggleHelper toggleGuild;
        private UIButtonAdvanced btnChange;
        
        protected override void init()
        {
	        this.toggleChannel = this.GetUIContainer.Get<UIToggleHelper>("ToggleChannel");
	        this.toggleTown = this.GetUIContainer.Get<UIToggleHelper>("ToggleTown");
	        this.toggleWhisper = this.GetUIContainer.Get<UIToggleHelper>("ToggleWhisper");
	        this.toggleParty = this.GetUIContainer.Get<UIToggleHelper>("ToggleParty");
	        this.toggleGuild = this.GetUIContainer.Get<UIToggleHelper>("ToggleGuild");
	        this.btnChange = this.GetUIContainer.Get<UIButtonAdvanced>("ChangeButton");

	        EventDelegate.Add(this.GetUIContainer.Get<UIButton>("BtnClose").onClick, this.onClickedClose);
	        EventDelegate.Add(toggleChannel.onChange, this.onChangeToggleChannel);
	        EventDelegate.Add(toggleTown.onChange, this.onChangeToggleTown);
	        EventDelegate.Add(toggleWhisper.onChange, this.onChangeToggleWhisper);
	        EventDelegate.Add(toggleParty.onChange, this.onChangeToggleParty);
	        EventDelegate.Add(toggleGuild.onChange, this.onChangeToggleGuild);
	        EventDelegate.Add(this.btnChange.onClick, this.onClickedBtnChange);

	        // Every toggle handler and the change button use contentWindow without a null check.
	        this.contentWindow = UIManagerSingleton<ChatUIManager>.Instance.GetWindow<ChatContentWindow>();

	        NonCreateSingleton<ChattingManager>.Instance.OnChannelChatChange += this.onReceiveChannelNo;

	        NonCreateSingleton<MultiTownManager>.Instance.OnJoinChannelRoomEvent += this.onChangeChannelRoom;

	        this.channelNo = NonCreateSingleton<ChattingManager>.Instance.channelNo;
        }

        protected override void destroy()
        {
	        NonCreateSingleton<ChattingManager>.Instance.OnChannelChatChange -= this.onReceiveChannelNo;
	        NonCreateSingleton<MultiTownManager>.Instance.OnJoinChannelRoomEvent -= this.onChangeChannelRoom;
        }

        protected override void overrideShowWindow(bool show) { }

        protected override void onLocalize()
        {
	        // Example: with channel 7, the label reads the A384 text, a space, then 7.
	        this.toggleChannel.DefaultText = LocalUtil.ToText(E_LocalizeKey.A384) + " " + this.channelNo;
	        // The town label is the room name followed by the A320 text, which onChangeChannelRoom
	        // rebuilds the same way.
	        this.toggleTown.DefaultText = NonCreateSingleton<MultiTownManager>.Instance.ChannelName + LocalUtil.ToText(E_LocalizeKey.A320);
	        this.toggleWhisper.LocalKey = E_LocalizeKey.A379;
	        this.toggleParty.LocalKey = E_LocalizeKey.A385;
	        this.toggleGuild.LocalKey = E_LocalizeKey.A386;
	        // Also refreshes the change button, whose label is localized per mode.
	        this.changeChatMode();
        }

        private void onClickedClose()
        {
	        SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
	        UIManagerSingleton<ChatUIManager>.Instance.SetVisible(false);
        }

        private void onChangeToggleGuild()
        {
	        // NGUI raises onChange when a toggle turns off as well as on. Checking
	        // UIToggle.current.value limits the switch to the toggle being turned on.
	        if (UIToggle.current.value)
	        {
		        this.contentWindow.SetChatMode(ChatContentWindow.E_ChatMode.GuildChat);
		        this.changeChatMode();
	        }
        }

        private void onChangeToggleParty()
        {
	        if (UIToggle.current.value)
	        {
		        this.contentWindow.SetChatMode(ChatContentWindow.E_ChatMode.PartyChat);
		        this.changeChatMode();
	        }
        }

        private void onChangeToggleWhisper()
        {
	        if (UIToggle.current.value)
	        {
		        this.contentWindow.SetChatMode(ChatContentWindow.E_ChatMode.WhisperChat);
		        this.changeChatMode();
	        }
        }

        private void onChangeToggleTown()
        {
	        if (UIToggle.current.value)
	        {
		        this.contentWindow.SetChatMode(ChatContentWindow.E_ChatMode.TownChat);
		        this.changeChatMode();
	        }
        }

        private void onChangeToggleChannel()
        {
	        if (UIToggle.current.value)
	        {
		        this.contentWindow.SetChatMode(ChatContentWindow.E_ChatMode.WorldChat);
		        this.changeChatMode();
	        }
        }

        private void onClickedBtnChange()
        {
	        // Changes are refused with a notice during a raid dungeon. A missing dungeon manager
	        // counts as not being in a raid.
	        var raid = NonCreateSingleton<MultiDungeonManager>.Instance != null &&
	                   NonCreateSingleton<MultiDungeonManager>.Instance.DGType == MultiDungeonManager.DungeonType.Raid;

	        if (raid)
	        {
		        LocalUtil.ShowNotice(E_LocalizeKey.A919);
		        return;
	        }

	        // Only the world and town tabs open a dialog, matching changeChatMode, which disables
	        // the button for the other modes.
	        switch (this.contentWindow.CurChatMode)
	        {
		        case ChatContentWindow.E_ChatMode.WorldChat:
			        MessageBoxUIManager.ShowInput(LocalUtil.ToText(E_LocalizeKey.A759), null, null, (input, btnOK) =>
			        {
				        input.defaultText = LocalUtil.ToText(E_LocalizeKey.A757);
				        // Integer validation, the number pad and a three-character limit shape the
				        // channel entry. OK is enabled only while CustomUtils.IsNumber accepts the
				        // text.
				        input.validation = UIInput.Validation.Integer;
				        input.keyboardType = UIInput.KeyboardType.NumberPad;
				        input.characterLimit = 3;

				        EventDelegate.Add(input.onChange, () => { btnOK.isEnabled = CustomUtils.IsNumber(input.value); });
				        EventDelegate.Add(btnOK.onClick, () => {
					        // The input is parsed at click time and the number is sent as the
					        // channel to join.
					        NonCreateSingleton<ChattingManager>.Instance.SendJoinChannelChat(int.Parse(input.value));
				        });
			        });
			        break;
		        case ChatContentWindow.E_ChatMode.TownChat:
			        {
				        MessageBoxUIManager.ShowInput(LocalUtil.ToText(E_LocalizeKey.A758), null, null, (input, btnOK) =>
				        {
					        input.defaultText = LocalUtil.ToText(E_LocalizeKey.A756);
					        // Room names are capped at five characters, OK needs a non-blank name,
					        // and the trimmed name is what gets sent.
					        input.characterLimit = 5;
					        
					        EventDelegate.Add(input.onChange, () => { btnOK.isEnabled = input.value.Trim().Length > 0; });
					        EventDelegate.Add(btnOK.onClick, () =>
					        {
						        NonCreateSingleton<NetworkManager>.Instance.ConnectChangeChannelRoomName(input.value.Trim());
					        });
				        });
				        break;
			        }
	        }
        }

        /// <summary>
        /// The world and town tabs enable the button with their own label. Every other tab shows
        /// the world label but disables the button.
        /// </summary>
        private void changeChatMode()
        {
	        switch (this.contentWindow.CurChatMode)
	        {
		        case ChatContentWindow.E_ChatMode.WorldChat:
			        this.btnChange.EnableLabelText = LocalUtil.ToText(E_LocalizeKey.A754);
			        this.btnChange.isEnabled = true;
			        break;
		        case ChatContentWindow.E_ChatMode.TownChat:
			        this.btnChange.EnableLabelText = LocalUtil.ToText(E_LocalizeKey.A755);
			        this.btnChange.isEnabled = true;
			        break;
		        default:
			        this.btnChange.EnableLabelText = LocalUtil.ToText(E_LocalizeKey.A754);
			        this.btnChange.isEnabled = false;
			        break;
	        }
        }

        /// <summary>
        /// Runs when a town room is joined. It updates only the town label and leaves the selected
        /// mode unchanged.
        /// </summary>
        private void onChangeChannelRoom()
        {
	        this.toggleTown.DefaultText = NonCreateSingleton<MultiTownManager>.Instance.ChannelName + LocalUtil.ToText(E_LocalizeKey.A320);
        }

        /// <summary>
        /// The number is stored so a later onLocalize rebuilds the label with it.
        /// </summary>
        private void onReceiveChannelNo(int _channelNo)
        {
	        this.channelNo = _channelNo;
	        this.toggleChannel.DefaultText = LocalUtil.ToText(E_LocalizeKey.A384) + " " + _channelNo;
        }
    }
}

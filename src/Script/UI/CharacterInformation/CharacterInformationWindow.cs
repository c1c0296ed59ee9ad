/*
 * Displays another player's character from an IUserinfo: a 3D copy made by CharacterManager under
 * PlayerPosition, the name and guild lines, the simple status, and the equipment and costume
 * slots. init looks up the parts, sets up a render texture for the character camera shown on
 * CharacterView, and wires the buttons once. ShowWindow(IUserinfo) stores the user, rebuilds the
 * copy and fills each part from the FriendData that CreatePlayer returns. The status, both slots,
 * the item popup and onShowDetail all share that FriendData, and onLocalize redraws the text lines
 * from the stored user.
 */
using System;
using System.Text;
using UnityEngine;

using Script.Data.Enum;
using Script.GameSystem.Job;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.Inventory;

namespace Script.UI.CharacterInformation
{
	/// <summary>
	/// Another player's character: a copy of the character in its equipment, the name line, the
	/// main status and the equipped items. Tapping an item shows it; the detail button asks for
	/// the full status.
	/// </summary>
	public class CharacterInformationWindow : WindowObject
	{
		private UILabel labelBasicCharInfo;
		private UILabel labelGuildName;
		private UITexture profileIcon;
		private UIButtonHelper btnDetail;
		private UIButton btnClose;
		private SimpleStatusInfo simpleStatusInfo;
		private EquipSlotHelper equipSlot;
		private EquipSlotHelper costumeSlot;

		private UITexture characterView;
		private Camera characterCamera;
		private RenderTexture renderTexture;
		private Transform playerPosition;

		private IUserinfo userInfo;
		/// <summary>
		/// Returned by CreatePlayer for the current copy and handed to the status, both slots, the
		/// item popup and onShowDetail.
		/// </summary>
		private FriendData fd;

		/// <summary>
		/// The detail button was pressed for the shown character.
		/// </summary>
		public Action<FriendData> onShowDetail { get; set; }

		protected override void init()
		{
			labelBasicCharInfo = GetUIContainer.Get<UILabel>("LabelBasicCharInfo");
			labelGuildName = GetUIContainer.Get<UILabel>("labelGuildName");
			profileIcon = GetUIContainer.Get<UITexture>("ProfileIcon");
			btnDetail = GetUIContainer.Get<UIButtonHelper>("btnDetail");
			btnClose = GetUIContainer.Get<UIButton>("btnClose");
			simpleStatusInfo = GetUIContainer.Get<SimpleStatusInfo>("SimpleStatus");
			equipSlot = GetUIContainer.Get<EquipSlotHelper>("slotBag");
			costumeSlot = GetUIContainer.Get<EquipSlotHelper>("slotCostume");
			characterView = GetUIContainer.Get<UITexture>("CharacterView");
			characterCamera = GetUIContainer.Get<Camera>("CharacterCamera");
			playerPosition = GetUIContainer.Get<Transform>("PlayerPosition");

			// Both parts are needed; without either one no render texture is made, and destroy has
			// nothing to free.
			if (characterCamera != null && characterView != null)
			{
				renderTexture = RenderTextureManager.RenderTexture(characterCamera, 1024, 1024);
				characterView.mainTexture = renderTexture;
			}

			if (btnDetail != null)
				EventDelegate.Add(btnDetail.onClick, onClickedBtnDetail);
			if (btnClose != null)
			{
				EventDelegate.Add(btnClose.onClick, () =>
				{
					SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
					UIManagerSingleton<CharacterInformationUIManager>.DestroyUI();
				});
			}

			if (equipSlot != null)
			{
				// MyItem is false because these slots show someone else's items; taps on them go
				// to onClickedItemInfo.
				equipSlot.MyItem = false;
				equipSlot.onClickedItemInfo = onClickedItemInfo;
			}
			if (costumeSlot != null)
			{
				costumeSlot.MyItem = false;
				costumeSlot.onClickedItemInfo = onClickedItemInfo;
			}
		}

		protected override void destroy()
		{
			// Frees the render texture made in init; Unity does not release it together with the
			// window.
			if (renderTexture != null)
				UnityEngine.Object.Destroy(renderTexture);
		}

		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			if (btnDetail != null)
				btnDetail.LocalKey = E_LocalizeKey.A181;
			// Redraws the name and guild lines too, since they use a localized job name and
			// localized fallback text.
			updateInfo();
		}

		/// <summary>
		/// Shows a character; nothing opens for null.
		/// </summary>
		public void ShowWindow(IUserinfo userInfo)
		{
			if (userInfo == null)
				return;

			this.userInfo = userInfo;

			// The previous character's copy goes before the new one is made.
			if (playerPosition != null)
			{
				// Counts down from the last child. Unity's Destroy takes effect at the end of the
				// frame, so for that frame the old copy still sits beside the new one.
				for (int i = playerPosition.childCount - 1; i >= 0; i--)
					UnityEngine.Object.Destroy(playerPosition.GetChild(i).gameObject);

				fd = CharacterManager.Instance.CreatePlayer(PlayerType.UIPlayer, userInfo, playerPosition.gameObject);
				// The holder is turned 180 degrees about the vertical axis after each copy is
				// made.
				playerPosition.eulerAngles = new Vector3(0f, 180f, 0f);
			}

			ShowWindow(true);

			if (simpleStatusInfo != null && fd != null)
				simpleStatusInfo.SetData(fd);

			if (equipSlot != null)
			{
				equipSlot.FriendData = fd;
				equipSlot.SetActive(true);
			}
			if (costumeSlot != null)
			{
				costumeSlot.FriendData = fd;
				costumeSlot.SetActive(true);
			}

			if (profileIcon != null)
			{
				// The placeholder is set first and stays when the profile URL is empty; otherwise
				// the URL and the same texture are handed to the image downloader.
				UICustomUtils.SetTexture(profileIcon, "Public/Texture/Basic/JobIcon/No Image", false);
				if (!string.IsNullOrEmpty(userInfo.ProfileURL))
					Singleton<ImageDownloadManager>.Instance.ImageFromURL(userInfo.ProfileURL, profileIcon, false, false);
			}

			updateInfo();
		}

		/// <summary>
		/// The name line: "Lv.12 job" in colour, then the name.
		/// </summary>
		private void updateInfo()
		{
			if (userInfo == null)
				return;

			StringBuilder sb = new StringBuilder();
			// The hex tag opens an NGUI colour and [-] closes it, so only the level and job are
			// coloured and the name keeps the label's own colour.
			sb.Append("[fe8713]Lv.").Append(userInfo.CharacterLevel).Append(" ");
			sb.Append(JobUtil.GetJobName(userInfo.CharacterJob));
			sb.Append("[-] ").Append(userInfo.CharacterName);
			UICustomUtils.SetText(labelBasicCharInfo, sb.ToString());

			// Only a DCharBattleInfo carries a guild name; any other user type, or an empty name,
			// shows the localized fallback text.
			DCharBattleInfo battleInfo = userInfo as DCharBattleInfo;
			string guildName = battleInfo != null ? battleInfo.GuildName : null;
			UICustomUtils.SetText(labelGuildName, !string.IsNullOrEmpty(guildName) ? guildName : LocalUtil.ToText(E_LocalizeKey.A561));
		}

		private void onClickedBtnDetail()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			// Nothing happens until a character has been shown and a listener has been set.
			if (fd != null && onShowDetail != null)
				onShowDetail(fd);
		}

		private void onClickedItemInfo(DCharItem itemInfo)
		{
			// A null item is ignored before the click sound plays.
			if (itemInfo == null)
				return;

			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			// The owner's FriendData goes along with the item into the EquipItemInfoWindow of the
			// same UI manager.
			UIManagerSingleton<CharacterInformationUIManager>.Instance.GetWindow<EquipItemInfoWindow>().ShowWindow(itemInfo, fd);
		}
	}
}

/*
 * Shows the local player's character: a model rendered by its own camera into a 1024x1024 render
 * texture shown on a UITexture, a header with level, job and name, the guild name, a status
 * summary and two equip-slot panels. Only the slot panel that matches the current inventory mode
 * is active, and UpdateWindow applies this only while the window is shown. Level changes reach
 * updateLevel through a SaveDataManager subscription made in init and removed in destroy.
 * UpdateCharacter rebuilds the model after equipment changes.
 */
using Script.Data.Enum;
using Script.GameSystem.Job;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.CharacterInformation;
using System;
using System.Text;
using Script.GameSystem.Manager;

namespace Script.UI.Inventory
{
	using Character;
	using Data.Manager;

	public class CharacterInfoWindow : WindowObject
	{
		private UIButtonHelper btnDetail;
		private UILabel labelGuildName;
		private UILabel labelBasicCharInfo;
		private UITexture guildIcon;
		private EquipSlotHelper mEquipSlotBag;
		private EquipSlotHelper mEquipSlotCostume;
		private SimpleStatusInfo simpleStatusInfo;

		private UITexture characterView;

		private UnityEngine.Camera characterCamera;
		private UnityEngine.RenderTexture renderTexture;
		private UnityEngine.Transform playerPosition;
		private UnityEngine.GameObject playerPositionGO;

		private E_InvenMode invenMode;

		private FriendData fd;

		public CharacterInfoWindow()
		{
		}

		/// <summary>
		/// Adds the callback to the button's onClick list instead of replacing the existing
		/// handlers.
		/// </summary>
		public EventDelegate.Callback onClickedBtnDetail
		{
			set => EventDelegate.Add(btnDetail.onClick, value);
		}

		/// <summary>
		/// The same handler goes to both slot panels, so clicks from bag and costume slots arrive
		/// at one place.
		/// </summary>
		public Action<DCharItem> onClickedItemInfo
		{
			set
			{
				mEquipSlotBag.onClickedItemInfo = value;
				mEquipSlotCostume.onClickedItemInfo = value;
			}
		}

		/// <summary>
		/// Setting the same mode again returns early and skips UpdateWindow.
		/// </summary>
		public E_InvenMode mInvenMode
		{
			set
			{
				if (invenMode == value)
					return;

				invenMode = value;
				UpdateWindow();
			}
		}

		protected override void init()
		{
			btnDetail = GetUIContainer.Get<UIButtonHelper>("btnDetail");
			labelBasicCharInfo = GetUIContainer.Get<UILabel>("LabelBasicCharInfo");
			labelGuildName = GetUIContainer.Get<UILabel>("labelGuildName");
			simpleStatusInfo = GetUIContainer.Get<SimpleStatusInfo>("SimpleStatus");
			guildIcon = GetUIContainer.Get<UITexture>("guildIcon");
			mEquipSlotBag = GetUIContainer.Get<EquipSlotHelper>("slotBag");
			mEquipSlotCostume = GetUIContainer.Get<EquipSlotHelper>("slotCostume");

			characterView = GetUIContainer.Get<UITexture>("CharacterView");

			characterCamera = GetUIContainer.Get<UnityEngine.Camera>("CharacterCamera");
			playerPosition = GetUIContainer.Get<UnityEngine.Transform>("PlayerPosition");
			playerPositionGO = playerPosition.gameObject;

			// The window owns this render texture and destroys it in destroy.
			renderTexture = RenderTextureManager.RenderTexture(characterCamera, 1024, 1024);
			characterView.mainTexture = renderTexture;

			// The model is created as a child of PlayerPosition. UpdateCharacter relies on it
			// being the first child.
			CharacterManager.Instance.CreatePlayer(PlayerType.UIPlayer, DCharBattleInfo.NewInstanceWithMyChar(), playerPositionGO);

			// Falls back to level 0 when there is no player data yet.
			updateLevel(SaveDataManager.IsPlayerData ? SaveDataManager.Instance.m_PlayerLevel : 0);

			// Paired with the unsubscribe in destroy, and both are guarded by the same IsManager
			// check.
			if(SaveDataManager.IsManager == true)
				SaveDataManager.Instance.OnUpdateLevel += updateLevel;
		}

		protected override void destroy()
		{
			if (SaveDataManager.IsManager == true)
				SaveDataManager.Instance.OnUpdateLevel -= updateLevel;

			UnityEngine.Object.Destroy(renderTexture);
		}


		protected override void overrideShowWindow(bool show)
		{
			if (show)
			{
				var userInfo = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData;

				SetBasicCharInfo(userInfo.Level, userInfo.Job, userInfo.UserName);

				var guildName = GuildManager.Instance == null ? string.Empty : GuildManager.Instance.GuildName;
				// An empty or missing guild name, including the case with no GuildManager, shows
				// localised fallback text instead.
				labelGuildName.text = !string.IsNullOrEmpty(guildName) ? guildName : LocalUtil.ToText(E_LocalizeKey.A561);
				simpleStatusInfo.SetData(CharacterManager.Instance.m_FriendData);
				UICustomUtils.SetTexture(guildIcon, string.Empty);
				// The model's rotation is reset to 180 degrees about Y every time the window is
				// shown.
				playerPosition.eulerAngles = new UnityEngine.Vector3(0, 180f, 0);
				// Called after the window becomes visible, so the IsShow guard in UpdateWindow
				// lets the current mode apply.
				UpdateWindow();
			}
		}


		protected override void onLocalize()
		{
			btnDetail.LocalKey = E_LocalizeKey.A181;
		}

		private void updateLevel(int level)
		{
			var userInfo = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData;

			SetBasicCharInfo(level, userInfo.Job, userInfo.UserName);
		}

		/// <summary>
		/// For example, level 12 gives "[fe8713]Lv.12 &lt;job name&gt;[-] &lt;name&gt;", where the
		/// colour tags wrap only the level and job.
		/// </summary>
		public void SetBasicCharInfo(int level, BaseJob.E_Job job, string charName)
		{
			var sb = new StringBuilder();

			sb.Append("[fe8713]");
			sb.Append("Lv.");
			sb.Append(level);
			sb.Append(" ");
			sb.Append(JobUtil.GetJobName(job));
			sb.Append("[-] ");
			sb.Append(charName);
			this.labelBasicCharInfo.text = sb.ToString();
		}

		// 캐릭터 정보 셋
		public void SetData(FriendData fd)
		{
			// Stored even when null. A null value then returns without showing the window.
			this.fd = fd;

			if (fd == null)
				return;

			ShowWindow(true);
		}


		public void UpdateWindow()
		{
			// A hidden window is skipped here. overrideShowWindow calls this again when the window
			// is shown.
			if (IsShow == false)
				return;

			mEquipSlotBag.SetActive(this.invenMode == E_InvenMode.Bag);
			mEquipSlotCostume.SetActive(this.invenMode == E_InvenMode.Costume);
		}

		public void UpdateCharacter()
		{
			// Removes the previous model before creating a new one. Object.Destroy is deferred to
			// the end of the frame, so both models exist briefly.
			if (playerPosition.childCount > 0)
				UnityEngine.Object.Destroy(playerPosition.GetChild(0).gameObject);

			CharacterManager.Instance.CreatePlayer(PlayerType.UIPlayer, DCharBattleInfo.NewInstanceWithMyChar(), playerPositionGO);
			simpleStatusInfo.SetData(CharacterManager.Instance.m_FriendData);
		}
	}
}

/*
 * Drives the battle settings panel. Three toggles (camera view, auto attack, auto potion) write
 * straight into OptionManager flags, and a settings button either offers to leave a raid or opens
 * the pause window. init only looks up children and subscribes handlers. The owner must call
 * InitSettingWindow to decide which toggles appear and what they show, based on dungeon type, VIP
 * permissions and stored options. A raid exit prompt is kept in messageBox so that CloseMessageBox
 * can destroy it from outside.
 */
using MessageBoxUIManager = Script.UI.MessageBox.MessageBoxUIManager;

namespace Script.UI.Battle
{
    using Data.Enum;
    using Data.Manager;
    using GameSystem.Manager;
    using UI;
    using Script.UI.Common;
    using static Protocol;
    using Sfs2X.Entities.Data;
    using Script.UI.Base;
    using UnityEngine;

    public class BattleSettingWindow : WindowObject
    {
		private UIToggleHelper toggleCamera;
		private UIToggleHelper toggleAutoAttack;
        private UIToggleHelper toggleAutoPotion;
		private UIButton btnSetting;
		private UIGrid grid;
		private GameObject goChatBar;
		private MessageBoxUIManager messageBox;

		/// <summary>
		/// Looks up each control by its container name and subscribes the handlers once; the
		/// handlers read UIToggle.current, which NGUI sets to the toggle raising the event.
		/// </summary>
		protected override void init()
		{
			toggleCamera = GetUIContainer.Get<UIToggleHelper>("toggleCamera");
			toggleAutoAttack = GetUIContainer.Get<UIToggleHelper>("toggleAutoAttack");
            toggleAutoPotion = GetUIContainer.Get<UIToggleHelper>("toggleAutoPotion");
			btnSetting = GetUIContainer.Get<UIButton>("btnSetting");
			grid = GetUIContainer.Get<UIGrid>("container");
			goChatBar = GetUIContainer.Get<Transform>("chatBar").gameObject;

			EventDelegate.Add(toggleCamera.onChange, onChangedCameraView);
			EventDelegate.Add(toggleAutoAttack.onChange, onChangedAutoAttack);
            EventDelegate.Add(toggleAutoPotion.onChange, onChangedAutoPotion);
			EventDelegate.Add(btnSetting.onClick, OnClickedBtnSetting);
		}

		protected override void destroy()
		{

		}

		protected override void overrideShowWindow(bool show)
		{

		}

		protected override void onLocalize()
		{

		}

		private void onChangedCameraView()
		{
			if (OptionManager.Instance == null)
				return;

			// The camera toggle is inverted: checked means quarter view is off. InitSettingWindow
			// uses the same mapping when it sets the toggle.
			OptionManager.Instance.IsQuarterView = !UIToggle.current.value;
		}

		private void onChangedAutoAttack()
		{
			if (OptionManager.Instance == null)
				return;

            // This writes IsMissionAutoAttack, not IsAutoAttack, which InitSettingWindow clears.
            OptionManager.Instance.IsMissionAutoAttack = UIToggle.current.value;
		}

        private void onChangedAutoPotion()
        {
            if (OptionManager.Instance == null)
                return;

            OptionManager.Instance.IsAutoPotion = UIToggle.current.value;
        }

		public void OnClickedBtnSetting()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

			//인트로 게임 예외처리
			var isIntro = TutorialManager.Instance == null ? false : TutorialManager.Instance.NowTutorial == E_TutorialType.Intro;
			if (isIntro)
			{
				Constants.LogError("인트로일 경우에는 버튼이 눌리지 않습니다");
				return;
			}

			// In a raid, Yes sends the leave request and loads the town only when the server
			// reports success, while No does nothing. The created box is handed back through the
			// instance callback and kept for CloseMessageBox.
			if (MultiDungeonManager.Instance.DGType == MultiDungeonManager.DungeonType.Raid)
			{
				MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A315),
				() =>
				{
					MultiDungeonManager.Instance.SendOutDungeonDaily((isSuccess, data, rCode) =>
					{
						if (isSuccess)
							LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeInOut, isUseLoadingScene: true);
					});
				},
				() => { },
				LocalUtil.ToText(E_LocalizeKey.A296),
				null,
				(_instance) => { messageBox = _instance; },
				true);
			}
			else
			{
				// Outside raids the button just opens the pause window of the battle UI manager.
				UIManagerSingleton<Script.UI.Battle.BattleUIManager>.Instance.GetWindow<BattlePauseWindow>().ShowWindow(true);
			}
		}

		public void InitSettingWindow(QuestDungeonType dungeonType, bool isAutoAttack, bool isAutoPotion, bool isToggleCamera, bool isQuaterView)
		{
			// League dungeons hide both the settings button and the chat bar; every other type
			// shows them.
			CustomUtils.SetActive(btnSetting.gameObject, dungeonType != QuestDungeonType.LEAGUE);
			CustomUtils.SetActive(goChatBar, dungeonType != QuestDungeonType.LEAGUE);

			// A requested auto attack survives only if a VIPManager exists and allows it. A
			// request of false also forces OptionManager.IsAutoAttack off.
			if (isAutoAttack)
				isAutoAttack = VIPManager.Instance == null ? false : VIPManager.Instance.UseableAutoAttack;
			else
                OptionManager.Instance.IsAutoAttack = false;

            // Auto potion is downgraded the same way, but a false request leaves the stored option
            // untouched.
            if (isAutoPotion)
            {
                isAutoPotion = VIPManager.Instance == null ? false : VIPManager.Instance.UsableAutoPotion;
            }

			// When the camera toggle will be hidden, the caller's isQuaterView is forced into the
			// option, since the player cannot change it.
			if (!isToggleCamera)
				OptionManager.Instance.IsQuarterView = isQuaterView;

			// Without an OptionManager the camera toggle defaults to checked (not quarter view)
			// and auto potion to off.
			var cameraView = OptionManager.Instance == null ? true : !OptionManager.Instance.IsQuarterView;
			var useAutoPotion = OptionManager.Instance == null ? false : OptionManager.Instance.IsAutoPotion;
			var useAutoAttack = OptionManager.Instance != null || VIPManager.Instance.UseableAutoAttack ? OptionManager.Instance.IsMissionAutoAttack : false;

		    // Each check needs both the permission and the stored option. For example,
		    // isAutoPotion true with IsAutoPotion false shows the potion toggle but unchecked.
		    toggleCamera.value      = cameraView;
		    toggleAutoPotion.value  = isAutoPotion && useAutoPotion;
		    toggleAutoAttack.value  = isAutoAttack && useAutoAttack;
		    toggleAutoAttack.SetActive(isAutoAttack);
		    toggleAutoPotion.SetActive(isAutoPotion);
		    toggleCamera.SetActive(isToggleCamera);
		    // Repositioning after the SetActive calls packs the remaining visible toggles in the
		    // grid without gaps.
		    grid.Reposition();
		}

		/// <summary>
		/// Only destroys a box created by the raid branch; messageBox is not cleared afterwards.
		/// </summary>
		public void CloseMessageBox()
		{
			if (messageBox != null)
				messageBox.DestroyUI();
		}
	}
}

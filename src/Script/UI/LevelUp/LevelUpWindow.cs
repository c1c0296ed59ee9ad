/*
 * Level-up popup: init points a camera at a 1024 by 1024 render texture shown in the window, adds
 * a character model and subscribes to a Line timeline event, which destroy undoes. Showing the
 * window plays the character's finish animation and hides the share button in Line guest mode.
 * Closing shows the quest end notice outside town, updates skill levels to the saved player level
 * and calls onClose; sharing asks first and then posts the level to the Line timeline, after which
 * the event disables the share button.
 */
using System;

using UnityEngine;

using Sfs2X.Entities.Data;

using Script.UI;
using Script.UI.Base;
using Script.UI.Common;
using Script.Data.Enum;
using Script.Login.Line;
using Script.GameSystem.Manager;

namespace Script.UI.LevelUp
{
	public class LevelUpWindow : WindowObject
	{
		private UIGrid grid;
		private UIButtonHelper btnClose;
		private UIButtonHelper btnShare;

		private RenderTexture renderTexture;
		private GameObject goPlayer;
		private bool isShowPlayer = false;

		/// <summary>
		/// Set by LevelUpUIManager to destroy the UI; run through CustomUtils.Execute as the last
		/// step of closing.
		/// </summary>
		public Action onClose
		{
			get;
			set;
		}

		protected override void init()
		{
			var tex = GetUIContainer.Get<UITexture>("texture");
			var cmera = GetUIContainer.Get<Camera>("camera");
			var playerPosition = GetUIContainer.Get<Transform>("playerPosition");

			grid = GetUIContainer.Get<UIGrid>("grid");

			btnClose = GetUIContainer.Get<UIButtonHelper>("btnClose");
			btnShare = GetUIContainer.Get<UIButtonHelper>("btnShare");

			var spriteLevelUp = GetUIContainer.Get<Transform>("tf_SpriteLevelUp");
			// IsShowPlayer returns true, so the render texture and character model are set up.
			isShowPlayer = IsShowPlayer();
			if (isShowPlayer)
			{
				renderTexture = RenderTextureManager.RenderTexture(cmera, 1024, 1024);
				tex.mainTexture = renderTexture;
			}
			else
			{
				//on, off 위치 다르게
				spriteLevelUp.localPosition = new Vector3(0f, 0f, -0.01f);
			}

			EventDelegate.Add(btnClose.onClick, onClickedBtnClose);
			EventDelegate.Add(btnShare.onClick, onClickedBtnShare);

			if (LineGameManager.Instance != null)
				LineGameManager.Instance.OnDSLineTimeLineSend += onLineTimeLineSend;

			if (isShowPlayer && CharacterManager.Instance != null)
			{
				goPlayer = PlayerType.UIFriendPlayer.GetNewPlayer(playerPosition);
				CharacterManager.Instance.CreatePlayer(PlayerType.UIFriendPlayer, DCharBattleInfo.NewInstanceWithMyChar(), goPlayer);
			}
		}

		protected override void destroy()
		{
			if(LineGameManager.Instance != null)
				LineGameManager.Instance.OnDSLineTimeLineSend -= onLineTimeLineSend;

			// The render texture created in init is destroyed with the window.
			if(renderTexture != null)
				GameObject.Destroy(renderTexture);
		}

		protected override void overrideShowWindow (bool show)
		{
			if (show)
			{
				playAnimation();

				bool isLine = (NetworkManager.Instance != null) ? LoginManager.Instance.IsLineGuestMode : false;
				// Line guest mode hides and disables share; grid.Reposition then lays out the
				// buttons that remain.
				btnShare.SetActive(!isLine);
				btnShare.isEnabled = !isLine;
				grid.Reposition();
			}
		}

		protected override void onLocalize()
		{
			btnClose.ButtonText = LocalUtil.ToText(E_LocalizeKey.A94);
			btnShare.ButtonText = LocalUtil.ToText(E_LocalizeKey.A887);
		}

		//* 버튼이벤트 ----------------------------------------

		private void onClickedBtnClose()
		{
			_playEffect(E_SoundPath.BtnSelect01);

			//battle: stage over UI
			//town, stageresult: stageresult UI
			if (Script.GameSystem.Manager.LoadingManager.LevelIsTown)
			{
				//방어
			}
			else
			{
				// Outside town, the stage result UI shows its quest end notice if that UI exists.
				if (Script.UI.Base.UIManagerSingleton<Script.UI.StageResult.StageResultUIManager>.Instance != null)
					Script.UI.Base.UIManagerSingleton<Script.UI.StageResult.StageResultUIManager>.Instance.ShowQuestEndNotice();
			}

			//skill update
			if (SkillManager.Instance != null)
			{
				// Falls back to level 1 when no player save data is loaded.
				var level = SaveDataManager.IsPlayerData ? SaveDataManager.Instance.m_PlayerLevel : 1;
				SkillManager.Instance.UpdateSkillLevel(level);
			}

			// onClose runs after the notice and the skill update.
			CustomUtils.Execute(onClose);
		}

		private void onClickedBtnShare()
		{
			MessageBox.MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A914),
													 delegate
													 {
														 var level = SaveDataManager.IsPlayerData ? SaveDataManager.Instance.m_PlayerLevel : 1;
														 if (LineGameManager.Instance != null)
															LineGameManager.Instance.SendLineTimelineShare(E_LineTimeLineType.CHARACTER_LEVEL_UP, level.ToString());
													 });
		}
		private void onLineTimeLineSend() 
		{
			// Raised by LineGameManager after a timeline send, so the share button stays disabled
			// for the rest of this window's life.
			btnShare.isEnabled = false;
		}
		//* 버튼이벤트 ----------------------------------------

		private void playAnimation()
		{
			// Without a player object or a PlayerAnimation component, neither the animation nor
			// its sound plays.
			if (goPlayer == null)
				return;

			var anim = goPlayer.GetComponent<PlayerAnimation>();
			if (anim == null)
				return;

			anim.PlayFinishAnimation();
			_playEffect(E_SoundPath.S8);
		}

		private bool IsShowPlayer()
		{
			return true;
		}
	}
}

/*
 * Singleton that owns the control window and a VIP badge. Init finds the badge, shows the window
 * but hides the whole UI, then subscribes to scene-change, VIP-level and boss cut scene events;
 * destroy removes the same subscriptions where the managers exist. Afterwards a title scene hides
 * the UI, a town shows it, and a boss cut scene hides it until it ends.
 */
using UnityEngine;
using Script.UI.Base;
using Script.GameSystem.Job;
using Script.GameSystem.Manager;

namespace Script.UI.Control
{
	public class ControlUIManager : UIManagerSingleton<ControlUIManager>
	{
		#region members
		ControlWindow mControlWindow;
		UISprite spVIPNumber;
		GameObject goVIPNumber;
		#endregion


		#region accessable property
		/// <summary>
		/// Both accessors read the window set in init, so init must have run first.
		/// </summary>
		public UIJoystick GetJoystick { get { return mControlWindow.mJoystick; } }
		public GameObject GetAttackButton { get { return mControlWindow.mBtnA; } }
		#endregion


		#region override & virtual method
		protected override void init()
		{
			spVIPNumber = GetUIContainer.Get<UISprite>("VIPNum");
			goVIPNumber = spVIPNumber.gameObject;

			mControlWindow = GetWindow<ControlWindow>();
			mControlWindow.ShowWindow(true);

			SetVisible(false);

			LoadingManager.OnSceneChangeEnd += onSceneChangeEnd;
			if (VIPManager.Instance != null)
			{
				VIPManager.Instance.onUpdateVIPLevel += onUpdateVIPLevel;
			}
			// With no VIP manager the level counts as 0, which hides the badge.
			int level = (VIPManager.Instance == null) ? 0 : VIPManager.Instance.VIPLevel;
			onUpdateVIPLevel(level);

			if (StageManager.Instance != null)
			{
				StageManager.Instance.onBossCutScene += onBossCutScene;
			}
		}
		protected override void destroy()
		{
			LoadingManager.OnSceneChangeEnd -= onSceneChangeEnd;
			if (VIPManager.Instance != null)
			{
				VIPManager.Instance.onUpdateVIPLevel -= onUpdateVIPLevel;
			}

			if (StageManager.Instance != null)
			{
				StageManager.Instance.onBossCutScene -= onBossCutScene;
			}
		}
		protected override void __setVisible(bool visible)
		{
		}
		#endregion


		#region public method
		public void UpdateWindow(int level, BaseJob.E_Job e_class)
		{
			mControlWindow.UpdateWindow(level, e_class);
		}
		#endregion


		#region public level event callback
		public void onUpdateVIPLevel(int level)
		{
			// Level 3, for example, shows the sprite named VIP3; zero or a negative level hides
			// the badge.
			if (level > 0)
			{
				CustomUtils.SetActive(goVIPNumber, true);
				spVIPNumber.spriteName = "VIP" + level;
			}
			else
			{
				CustomUtils.SetActive(goVIPNumber, false);
			}
		}
		#endregion


		#region event callback
		private void onSceneChangeEnd()
		{
			// Scenes that are neither title nor town leave visibility as it was.
			if (LoadingManager.LevelIsTitle)
			{
				SetVisible(false);
			}
			else if (LoadingManager.LevelIsTown)
			{
				SetVisible(true);
			}
		}
		private void onBossCutScene(bool isBossCutScene)
		{
			bool visible = !isBossCutScene;
			SetVisible(visible);
		}
		#endregion
	}
}

/*
 * Manages the hidden dungeon entry popup. init wires the popup's callbacks and hides the control
 * and town UIs. SetHiddenDungeonKey stores the quest ID and starts a coroutine that waits out the
 * loading screen before showing the popup. Closing restores the other UIs and destroys this
 * manager; entering does the same and then starts the stored mission.
 */
namespace Script.UI.HiddenDungeon
{
	using Script.Data.Enum;
	using Script.UI.Control;
	using Script.UI.Base;
	using Script.UI.Town;
	using Script.GameSystem.Manager;

	using System.Collections;

	public class HiddenDungeonUIManager : UIManagerSingleton<HiddenDungeonUIManager>
	{
		AppearanceWindow mAppearanceWindow;

		int hiddenQuestID;

		protected override void init()
		{
			mAppearanceWindow = GetWindow<AppearanceWindow>();
			mAppearanceWindow.onClose = onClose;
			mAppearanceWindow.onEnter = onEnter;

			setVisibleOtherUI(false);
		}

		protected override void destroy()
		{
		}

		protected override void __setVisible(bool visible)
		{
		}

		public void SetHiddenDungeonKey(int hiddenQuestID)
		{
			this.hiddenQuestID = hiddenQuestID;
			StartCoroutine("showWindow");
		}

		void onClose()
		{
			setVisibleOtherUI(true);
			DestroyUI();
		}

		void onEnter()
		{
			// Runs the close path first, so the other UIs are visible again before the mission
			// starts.
			onClose();
			
			if (StageManager.Instance != null)
			{
				_playEffect(E_SoundPath.S27);
				StageManager.Instance.StartMission(hiddenQuestID, E_StageBuffType.None);
			}
		}

		void setVisibleOtherUI(bool isVisible)
		{
			if (ControlUIManager.Instance != null)
			{
				ControlUIManager.Instance.SetVisible(isVisible);
			}

			if (TownUIManager.Instance != null)
			{
				TownUIManager.Instance.SetVisible(isVisible);
			}
		}

		/// <summary>
		/// 로딩 완료 후 윈도우 출력
		/// </summary>
		IEnumerator showWindow()
		{
			while (LoadingManager.IsVisible)
			{
				yield return null;
			}

			mAppearanceWindow.ShowWindow();
		}
	}
}

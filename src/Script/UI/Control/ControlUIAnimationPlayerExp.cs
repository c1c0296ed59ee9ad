/*
 * Drives an experience slider from save data. Each non-title level load subscribes setValue to the
 * save manager's experience event once, then seeds it with the current and maximum experience. A
 * title load or destruction unsubscribes and clears the flag, so the next load subscribes again.
 */
using UnityEngine;
using Script.UI.Base;
using Script.GameSystem.Manager;

namespace Script.UI.Control
{
	public class ControlUIAnimationPlayerExp : UIIncreaseAnimationBase
	{
		#region properties
		[SerializeField] UISlider sliderMain;
		#endregion

		#region members
		private bool isAddEvent = false;
		#endregion



		#region unity events
		void OnLevelWasLoaded(int level)
		{
			if (LoadingManager.LevelIsTitle)
			{
				OnDestroy();
				return;
			}
			// The flag keeps repeated level loads from adding setValue to the event a second time.
			if (isAddEvent) return;

			isAddEvent = true;

			addEvent();
			init();
		}
		void OnDestroy()
		{
			isAddEvent = false;

			removeEvent();
		}
		#endregion



		#region protected method
		protected void addEvent()
		{
			if (SaveDataManager.Instance == null) return;

			SaveDataManager.Instance.OnUpdateExp += setValue;
		}
		protected void init()
		{
			if (SaveDataManager.Instance == null || SaveDataManager.Instance.m_PlayerData == null) return;

			int cur = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp;
			int max = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.MaxExp;
			setValue(cur, max);
		}
		protected void removeEvent()
		{
			if (SaveDataManager.Instance == null) return;

			SaveDataManager.Instance.OnUpdateExp -= setValue;
		}
		#endregion



		#region private overrid method
		protected override void setValue(int cur, int max)
		{
			base.setValue(cur, max);
			// Both animation directions pass only the single main slider.
			switch (_aniState)
			{
				case E_Animate.Increase:
					_AnimationAfterStop(sliderMain);
					break;
				case E_Animate.Decrease:
					_AnimationAfterStop(sliderMain);
					break;
			}
		}
		protected override void onEnd()
		{
			
		}
		#endregion
	}
}

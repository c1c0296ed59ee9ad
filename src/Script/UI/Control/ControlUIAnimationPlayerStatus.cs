/*
 * Drives an HP or MP slider pair from the player's health component, picked by sliderType. A level
 * load subscribes setValue to the matching change event and seeds it with the current and maximum
 * values cast to int. A title load or destruction runs the same switch to unsubscribe. The health
 * component is fetched lazily and cached, so these steps do nothing until one exists.
 */
using UnityEngine;
using Script.UI.Base;
using Script.GameSystem.Manager;

namespace Script.UI.Control
{
	public class ControlUIAnimationPlayerStatus : UIIncreaseAnimationBase
	{
		#region enum
		public enum E_SliderType
		{
			HP,
			MP
		}
		#endregion

		#region serialize field
		public E_SliderType sliderType = E_SliderType.HP;

		[SerializeField] UISlider sliderMain;
		[SerializeField] UISlider sliderBack;
		#endregion

		#region members
		private bool isAddEvent = false;
		PlayerHealth playerHealth = null;
		#endregion

		#region accessible property
		/// <summary>
		/// Returns the cached component, and asks the character manager only while the cache is
		/// still null; once found it is reused.
		/// </summary>
		PlayerHealth mPlayerHealth
		{
			get
			{
				if (playerHealth == null && CharacterManager.Instance != null)
				{
					playerHealth = CharacterManager.Instance.m_PlayerHealth;
				}
				return playerHealth;
			}
		}
		#endregion

		#region unity events
		/// <summary>
		/// Title scenes unsubscribe and clear the flag; other scenes subscribe once a player health
		/// exists, and then only once until the next title.
		/// </summary>
		void OnLevelWasLoaded(int level)
		{
			if (LoadingManager.LevelIsTitle)
			{
				OnDestroy();
				return;
			}
			if (isAddEvent) return;

			// With no health component yet the flag stays false, so the next non-title load tries
			// again; addEvent and init return early in that case.
			isAddEvent = mPlayerHealth != null;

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
			if (mPlayerHealth == null) return;
			switch (sliderType)
			{
				case E_SliderType.HP:
					mPlayerHealth.onChangedHP += setValue;
					break;
				case E_SliderType.MP:
					mPlayerHealth.onChangedMP += setValue;
					break;
			}
		}
		protected void init()
		{
			if (mPlayerHealth == null) return;
			switch (sliderType)
			{
				case E_SliderType.HP:
					setValue((int)mPlayerHealth.CurHealth, (int)mPlayerHealth.MaxHealth);
					break;
				case E_SliderType.MP:
					setValue((int)mPlayerHealth.CurMana, (int)mPlayerHealth.MaxMana);
					break;
			}
		}
		protected void removeEvent()
		{
			if (mPlayerHealth == null) return;
			switch (sliderType)
			{
				case E_SliderType.HP:
					mPlayerHealth.onChangedHP -= setValue;
					break;
				case E_SliderType.MP:
					mPlayerHealth.onChangedMP -= setValue;
					break;
			}
		}
		#endregion

		#region private overrid method
		protected override void setValue(int cur, int max)
		{
			base.setValue(cur, max);
			// The sliders swap places between directions: increase passes main then back, decrease
			// passes back then main.
			switch (_aniState)
			{
				case E_Animate.Increase:
					_AnimationAfterStop(sliderMain, sliderBack);
					break;
				case E_Animate.Decrease:
					_AnimationAfterStop(sliderBack, sliderMain);
					break;
			}
		}
		protected override void onEnd()
		{

		}
		#endregion
	}
}

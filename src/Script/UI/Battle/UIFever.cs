/*
 * Shows the fever gauge and button. StageManager events drive the slider value, disable the button
 * while fever runs, and swap the icon, thumb and effect when fever becomes ready. A click starts
 * fever only when the cached ready flag is set. While enabled, a coroutine scrolls the wave
 * texture in an endless loop. The component starts hidden and not ready, and the owner reveals it
 * through SetActive.
 */
using D = Script.Data.Enum;
namespace Script.UI.Battle
{
    using Script.UI.Common;
	using Script.GameSystem.Manager;
	using System.Collections;
    using UnityEngine;

	public class UIFever : FindComponent
    {
		private const string PATH_OF_FEVER_WAVE = "Public/Texture/Mission/Etc/fever_wave";
		private const float TIME_OF_ANI_WAVE = 1.5f;

		[SerializeField]
		private UIButtonHelper btnFever;
		[SerializeField]
		private UISlider slider;
		[SerializeField]
		private UITexture textureWave;
		[SerializeField]
		private GameObject goIconNormal;
		[SerializeField]
		private GameObject goIconFever;
		[SerializeField]
		private GameObject goThumb;
		[SerializeField]
		private GameObject goEffect;

		/// <summary>
		/// Cached in Awake so that SetActive can hide the object from the very first call.
		/// </summary>
		private GameObject myGameObject;
		private bool isFeverReady;

		private void Awake()
		{
			this.myGameObject = this.gameObject;
			this.slider.value = 0;

			UICustomUtils.SetTexture(textureWave, PATH_OF_FEVER_WAVE);

			this.SetActive(false);
			this.onFeverReady(false);

			EventDelegate.Add(btnFever.onClick, onClickedBtnFever);

			// Events are subscribed only if StageManager exists at Awake; a manager created later
			// is never subscribed.
			if (StageManager.Instance != null)
			{
				StageManager.Instance.onFever += onFever;
				StageManager.Instance.onFeverStart += onFeverStart;
				StageManager.Instance.onFeverReady += onFeverReady;
				StageManager.Instance.onFeverMode += onFeverMode;
			}
		}

		private void OnDestroy()
		{
			if (StageManager.Instance != null)
			{
				StageManager.Instance.onFever -= onFever;
				StageManager.Instance.onFeverStart -= onFeverStart;
				StageManager.Instance.onFeverReady -= onFeverReady;
				StageManager.Instance.onFeverMode -= onFeverMode;
			}
		}

		private void OnEnable()
		{
			// Stopping the named coroutine first ensures only one wave loop runs each time the
			// object is re-enabled.
			StopCoroutine("wave");
			StartCoroutine("wave", TIME_OF_ANI_WAVE);
		}

		private void onClickedBtnFever()
		{
			if (isFeverReady)
			{
				if (StageManager.Instance != null)
				{
					StageManager.Instance.StartFever();
				}
			}
			else
			{
				Constants.LogError("아직 Fever가 활성화 되지 않았습니다");
			}
		}

		private void onFever(float value)
		{
			this.slider.value = value;
		}

		/// <summary>
		/// The button is disabled for as long as fever is running and enabled again when it ends.
		/// </summary>
		private void onFeverStart(bool isFeverStart)
		{
			var bState = !isFeverStart;
			btnFever.isEnabled = bState;
		}

		/// <summary>
		/// The stored flag is what onClickedBtnFever checks; the normal and fever visuals are
		/// always opposite.
		/// </summary>
		private void onFeverReady(bool isFeverReady)
		{
			this.isFeverReady = isFeverReady;

			CustomUtils.SetActive(goIconNormal, !isFeverReady);
            CustomUtils.SetActive(goIconFever, isFeverReady);
            CustomUtils.SetActive(goThumb, !isFeverReady);
            CustomUtils.SetActive(goEffect, isFeverReady);
		}

		private void onFeverMode(bool isFeverMode)
		{
		}

		public void SetActive(bool isEnable)
		{
			CustomUtils.SetActive(this.myGameObject, isEnable);
		}

		private IEnumerator wave(float aniTime)
		{
			if (textureWave == null)
				yield break;

			// Real time is used, so the wave keeps moving when Time.timeScale is 0.
			float lastRealTime = Time.realtimeSinceStartup;
			float runningTime = 0;
			float percentage = 0;

			float timeRate = 1f / aniTime;
			float start = 0f;
			float end = -1f;
			Rect rect = this.textureWave.uvRect;

			while (true)
			{
				runningTime = Time.realtimeSinceStartup - lastRealTime;
				// With aniTime 1.5, timeRate is about 0.667, so after 0.75 s percentage is 0.5 and
				// uvRect.x is -0.5. Mathf.Lerp clamps above 1 to -1, and then the start time
				// resets so the next frame scrolls from about 0 again.
				percentage = runningTime * timeRate;

				rect.x = Mathf.Lerp(start, end, percentage);
				this.textureWave.uvRect = rect;

				if (percentage >= 1)
				{
					lastRealTime = Time.realtimeSinceStartup;
				}

				yield return null;
			}
		}

		public override void Find()
		{
			// The fever button is this object's own component, and the slider is the Gage child.
			this.btnFever = this.GetComponent<UIButtonHelper>();
			this.slider = this.FindByName<UISlider>("Gage");

			FindComponentUtil.FindField<UITexture>(this);

			this.goIconNormal = FindByName("Border/IconNormal");
			this.goIconFever = FindByName("Border/IconFever");
			this.goThumb = FindByName("Gage/Thumb");
			this.goEffect = FindByName("EF_FeverCharge");
		}
	}
}

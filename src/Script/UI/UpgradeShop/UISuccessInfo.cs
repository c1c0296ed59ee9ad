/*
 * Animates an upgrade result panel showing a level plus progress within that level. mValue holds
 * the actual state and drives barBefore; mVirtualValue holds the previewed result and drives
 * barAfter. Each holds an integer level and a 0–1 bar fraction, with TotalValue as their sum.
 * SetProgress sets the actual value and starts playVirtualBar, which eases the preview toward the
 * result. PlayResult then eases the actual value up to the preview and raises onEndResultAni. The
 * higher of the two levels is displayed, and reaching maxValue starts a blinking "Max". Awake must
 * wire the wrapper callbacks before any data is set.
 */
namespace Script.UI.UpgradeShop
{
	using UnityEngine;
	using System.Collections;
	using Script.UI.Common;
	using Script.Data.Enum;

	/// <summary>
	/// 결과창 체크
	/// </summary>
	public class UISuccessInfo : FindComponent
	{
		[SerializeField]
		private UIProgressBar barBefore;
		[SerializeField]
		private UIProgressBar barAfter;
		[SerializeField]
		private UILabel labelSuccessStatus;
		[SerializeField]
		private UILabel labelSuccessRate;
		[SerializeField]
		private UILabel labelIncreaseStatus;

		private Transform myTransform;
		private GameObject myGameObject;
		private GameObject goBarBefore;
		private GameObject goBarAfter;
		private string optionType;
		private string optionValue;
		private string frontConcat;
		private DCharItem itemInfo;
		private float resultValue;
		private int showValue;
		/// <summary>
		/// Duration in seconds of PlayResult's ease; timeRate is its inverse, so 0.5 finishes in
		/// half a second.
		/// </summary>
		public float AniTimeOfResult = 0.5f;
		public float AniTimeOfVirtual = 1f;
		public iTween.EaseType EaseType = iTween.EaseType.linear;
		public iTween.EaseType EaseTypeVirtual = iTween.EaseType.easeOutQuart;
		private EaseUtil mEase = new EaseUtil ();

		/// <summary>
		/// True when the preview is exactly one level above the actual value. barBefore's
		/// visibility then follows whether the preview bar is full.
		/// </summary>
		private bool isCheckHideBar;
		/// <summary>
		/// Level at which updateStatus starts the Max blink.
		/// </summary>
		private int maxValue;

		private WrapperValue mValue = new WrapperValue();
		private WrapperValue mVirtualValue = new WrapperValue();

		/// <summary>
		/// 결과창 애니메이션이 끝난뒤 호출됩니다.
		/// </summary>
		public System.Action onEndResultAni { get; set;}

		/// <summary>
		/// 보여지는 값
		/// </summary>
		/// <value>The p show value.</value>
		private int pShowValue
		{
			get
			{
				return showValue;
			}
			set
			{
				// Unchanged values are ignored, so the status text only refreshes on real level
				// changes.
				if(showValue == value) return;
				showValue = value;

				updateStatus();
			}
		}

		/// <summary>
		/// 시작시 변수 초기화
		/// </summary>
		private void Awake()
		{
			myGameObject = this.gameObject;
			myTransform = this.transform;
			goBarBefore = barBefore.gameObject;
			goBarAfter = barAfter.gameObject;

			// Both wrappers share onChangeValue for level changes, but each drives its own bar.
			this.mValue.onChangeValue = onChangeValue;
			this.mValue.onChangeBarValue = onChangeBarValue;
			this.mVirtualValue.onChangeValue = onChangeValue;
			this.mVirtualValue.onChangeBarValue = onChangeVirtualBarValue;
		}

		private void onChangeValue()
		{
			int value = mValue.pValue;
			int virtualValue = mVirtualValue.pValue;
			// Example: actual 3 and preview 4 shows 4 and sets isCheckHideBar. Actual 4 and
			// preview 6 shows 6 and hides barBefore, since 6 <= 4 is false.
			pShowValue = value <= virtualValue ? virtualValue : value;
			isCheckHideBar = virtualValue - value == 1;
			if(!isCheckHideBar)
				CustomUtils.SetActive(goBarBefore, virtualValue <= value);
		}

		private void onChangeBarValue(float barValue)
		{
			barBefore.value = barValue;
		}

		private void onChangeVirtualBarValue(float barValue)
		{
			// A zero bar while the preview level exceeds the actual one means the preview landed
			// exactly on a new level. It is drawn as a full bar; for example, preview 5.0 against
			// actual 4 gives barAfter 1.
			if(barValue == 0f && mValue.pValue < mVirtualValue.pValue)
				barValue = 1f;

			barAfter.value = barValue;
			if(isCheckHideBar)
				CustomUtils.SetActive(goBarBefore, barValue == 1f);
		}

		public void Reset()
		{
			SetBigSuccessRate (0);
			SetData (null);
		}

		public void SetData(DCharItem itemInfo)
		{
			this.itemInfo = itemInfo;
			// Set directly to -1 so the next pShowValue assignment differs and triggers
			// updateStatus.
			this.showValue = -1;

			this.mValue.Reset();
			this.mVirtualValue.Reset();
			setActive(itemInfo != null);

			if (itemInfo == null) {
				this.frontConcat = null;

				this.optionType = null;
				this.optionValue = null;
			} else {
				this.frontConcat = itemInfo.item_pos.IsPetGroup ? "Lv" : "+";
				this.optionType = itemInfo.GetTextMainOptionType();
				this.optionValue = itemInfo.GetTextMainOptionValue();
			}
		}

		public void SetMaxValue(int maxValue)
		{
			this.maxValue = maxValue;
		}

		public void SetProgress(int value, int cur, int max, int resultValue, int resultCur, int resultMax)
		{
			// Both guards prevent division by zero in the cur/max and resultCur/resultMax
			// fractions.
			if(max == 0) {
				Constants.LogError("max is Zero");
				return;
			}
			if(resultMax == 0) {
				Constants.LogError("resultMax is Zero");
				return;
			}

			setActive(true);
			// result
			this.mValue.SetData (value, cur, max);
			// after
			this.resultValue = (float)resultValue + (float)resultCur / (float)resultMax;
			// Compared to two decimals by truncation, so 5.3 and 5.301 count as equal and the
			// preview bar is hidden.
			if (((int)(mValue.TotalValue * 100f)) == ((int)(this.resultValue * 100f))) {
				goBarBefore.SetActive (true);
				CustomUtils.SetActive (goBarAfter, false);
			} else {
				CustomUtils.SetActive (goBarAfter, true);
			}
			this.updateStatus ();
			// Stopping by name first keeps only one preview animation running.
			StopCoroutine ("playVirtualBar");
			StartCoroutine ("playVirtualBar");
		}

		public void SetBigSuccessRate(int bigSuccessRate)
		{
			string text = LocalUtil.ToText (E_LocalizeKey.A475, bigSuccessRate);
			SetLabelSuccessRate (text);
		}

		public void PlayResult()
		{
			StopCoroutine("playResult");
			StartCoroutine ("playResult");
		}

		public void SetPosition (Vector3 vec)
		{
			myTransform.localPosition = vec;
		}

		public void SetLabelSuccessRate (string textRate)
		{
			UICustomUtils.SetText (labelSuccessRate, textRate);
		}

		private void setActive(bool isEnable)
		{
			CustomUtils.SetActive (myGameObject, isEnable);
		}

		private void updateStatus()
		{
			if (labelIncreaseStatus != null) {
				labelIncreaseStatus.alpha = 1;
			}
			// frontConcat is "Lv" for pet-group items and "+" otherwise, giving text such as "+7".
			UICustomUtils.SetText (labelIncreaseStatus, frontConcat + pShowValue);
			// At the actual level only the current option value is shown in green. Above it, the
			// current value is followed by an arrow and the value at the shown level.
			if (mValue.pValue == pShowValue) {
				setStatusText (optionType + " [00ff00]" + this.optionValue);
			} else {
				string exceedValue = this.itemInfo != null ? this.itemInfo.GetTextMainOptionValue(pShowValue) : null;
				setStatusText (optionType + " " + optionValue + " [00ff00]▶ " + exceedValue);
			}

			// Every update stops the blink; it restarts only when the shown level equals maxValue.
			StopCoroutine ("showMax");
			if(pShowValue == maxValue)
				StartCoroutine ("showMax", 0.8f);
		}

		private void setStatusText(string text)
		{
			UICustomUtils.SetText (labelSuccessStatus, text);
		}

		private IEnumerator playVirtualBar()
		{
			float start = mVirtualValue.TotalValue;
			float end = resultValue;

			// With barAfter hidden, no easing runs and the preview jumps straight to the result.
			if (goBarAfter.activeSelf) {
				if (start == end) {
					yield break;
				}

				// Uses real time, so the animation is unaffected by Time.timeScale.
				float lastRealTime = Time.realtimeSinceStartup;
				float runningTime = 0;
				float percentage = 0;
				float timeRate = 1 / AniTimeOfVirtual;

				while (percentage < 1) {
					runningTime = Time.realtimeSinceStartup - lastRealTime;
					percentage = runningTime * timeRate;
					mVirtualValue.SetData (mEase.EaseFunc(EaseTypeVirtual)(start, end, percentage));
					yield return null;
				}
			}
			mVirtualValue.SetData (end);
		}

		private IEnumerator playResult()
		{
			// If barBefore is hidden, the actual value first jumps to the preview's whole level.
			// Example: preview 6.4 gives mValue 6.0, so only the 0.4 fraction animates.
			if(!goBarBefore.activeSelf)
				mValue.SetData (mVirtualValue.TotalValue - mVirtualValue.pBarValue);

			float start = mValue.TotalValue;
			float end = mVirtualValue.TotalValue;

			float lastRealTime = Time.realtimeSinceStartup;
			float runningTime = 0;
			float percentage = 0;
			float timeRate = 1 / AniTimeOfResult;

			while (percentage < 1) {
				runningTime = Time.realtimeSinceStartup - lastRealTime;
				percentage = runningTime * timeRate;
				mValue.SetData (mEase.EaseFunc(EaseType)(start, end, percentage));
				yield return null;
			}
			// Raised only after the ease loop ends.
			CustomUtils.Execute (onEndResultAni);
		}

		private IEnumerator showMax(float AniTime)
		{
			if (labelIncreaseStatus == null) {
				yield break;
			}
			string originalText = labelIncreaseStatus.text;
			string maxText = "Max";

			float lastRealTime = Time.realtimeSinceStartup;
			float runningTime = 0;
			float percentage = 0;
			float timeRate = 1f / AniTime;
			float start = 1;
			float end = 0;
			float alpha = start;
			bool isReverse = false;
			bool isShowMax = false;
			int tempIndex = 1;

			// Runs until StopCoroutine("showMax") in updateStatus, which then restores alpha to 1.
			// Alpha fades 1→0 over AniTime, then 0→1, and so on. tempIndex starts at 1, so the
			// text switches to "Max" at the end of the first fade-out. After that it toggles at
			// every later fade-out, so the text only changes while invisible.
			while (true) {
				runningTime = Time.realtimeSinceStartup - lastRealTime;
				percentage = runningTime * timeRate;
				if (isReverse) {
					alpha = mEase.EaseFunc(iTween.EaseType.easeOutCirc)(end, start, percentage);
				} else {
					alpha = mEase.EaseFunc(iTween.EaseType.easeInCirc)(start, end, percentage);
				}
				labelIncreaseStatus.alpha = alpha;
				if(percentage >= 1f) {
					lastRealTime = Time.realtimeSinceStartup;
					isReverse = !isReverse;
					tempIndex++;
				}
				if (tempIndex == 2) {
					tempIndex = 0;
					isShowMax = !isShowMax;
					labelIncreaseStatus.text = isShowMax ? maxText : originalText;
				}

				yield return null;
			}
		}

		public override void Find()
		{
			FindComponentUtil.FindField<UILabel> (this);
			FindComponentUtil.FindField<UIProgressBar> (this);
		}

		/// <summary>
		/// Splits a value into an integer level and a fractional bar, invoking the callbacks only
		/// when either part changes.
		/// </summary>
		class WrapperValue
		{
			private int value;
			public int pValue
			{
				get
				{
					return value;
				}
				private set
				{
					if(this.value == value)
						return;
					
					this.value = value;
					CustomUtils.Execute(onChangeValue);
				}
			}

			private float barValue;
			public float pBarValue
			{
				get
				{
					return barValue;
				}
				private set
				{
					if(barValue == value)
						return;

					barValue = value;
					CustomUtils.Execute(onChangeBarValue, barValue);
				}
			}

			public float TotalValue
			{
				get;
				private set;
			}

			public System.Action onChangeValue{ get; set; }

			public System.Action<float> onChangeBarValue{ get; set; }

			public void Reset()
			{
				// The level is written directly without a callback, but the bar goes through its
				// setter, so onChangeBarValue may fire with -1.
				this.value = -1;
				this.pBarValue = -1;
				this.TotalValue = 0;
				
			}

			public void SetData(int value, int cur, int max)
			{
				// Example: SetData(3, 25, 100) gives pValue 3, bar 0.25 and TotalValue 3.25. The
				// level callback fires before the bar is updated.
				this.pValue = value;
				this.pBarValue = (float) cur / max;
				this.TotalValue = value + barValue;
			}

			public void SetData(float totalValue)
			{
				// Example: 4.7 gives pValue 4 and bar of about 0.7, with TotalValue kept as 4.7.
				this.pValue = (int) totalValue;
				this.pBarValue = totalValue - value;
				this.TotalValue = totalValue;
			}
		}
	}
}

/*
 * Animates an item's enhancement progress with two bars: barBefore shows the current level and
 * barAfter shows the predicted result. Each value is a level plus a fraction, so level 3 at 1 of 4
 * is 3.25. SetData resets both values and caches the option text; SetProgress sets the current
 * value and target and starts playVirtualBar, which eases the virtual value toward the target;
 * PlayResult then eases the real value up to the virtual one and calls onEndResultAni. Whenever
 * either level changes, onChangeValue shows the higher of the two and refreshes the status text,
 * which blinks "Max" at maxValue.
 */
using Script.Data.Enum;
using Script.UI.Common;
using System;
using System.Collections;
using UnityEngine;


namespace Script.UI.GoldShop
{
	public class UISuccessInfo : FindComponent
	{


		Transform myTransform;

		GameObject myGameObject;

		[SerializeField] private UIProgressBar barBefore;
		[SerializeField] private UIProgressBar barAfter;

		[SerializeField] private UILabel labelSuccessStatus;
		[SerializeField] private UILabel labelSuccessRate;
		[SerializeField] private UILabel labelIncreaseStatus;


		GameObject goBarBefore;
		GameObject goBarAfter;

		string optionType;
		string optionValue;

		string frontConcat;

		DCharItem itemInfo;

		float resultValue;

		int showValue;

		bool isCheckHideBar;

		int maxValue;

		public Action onEndResultAni {get;set;}


		public float AniTimeOfResult = 0.5f;
		public float AniTimeOfVirtual = 1f;
		public iTween.EaseType EaseType = iTween.EaseType.linear;
		public iTween.EaseType EaseTypeVirtual = iTween.EaseType.easeOutQuart;

		EaseUtil mEase = new EaseUtil();


		/// <summary>
		/// mValue drives barBefore and mVirtualValue drives barAfter; both share onChangeValue.
		/// </summary>
		WrapperValue mValue = new WrapperValue();
		WrapperValue mVirtualValue = new WrapperValue();


		int pShowValue{
			get{
				return showValue;
			}
			set{
				if(showValue == value){
					return;
				}

				showValue = value;
				updateStatus();
			}
		}

		void Awake(){
			myGameObject = gameObject;
			myTransform = transform;

			this.goBarBefore = this.barBefore.gameObject;
			this.goBarAfter = this.barAfter.gameObject;

			// 기본바
			mValue.onChangeValue = onChangeValue;
			mValue.onChangeBarValue = onChangeBarValue;

			mVirtualValue.onChangeValue = onChangeValue;
			mVirtualValue.onChangeBarValue = onChangeVirtualBarValue;
		}
			
		#region set value

		void onChangeValue(){
			int valueA = this.mValue.pValue;
			int valueB = this.mVirtualValue.pValue;

			// The label shows whichever level is higher, real or virtual.
			pShowValue = valueA <= valueB ? valueB : valueA;

			// When the virtual level is exactly one ahead, barBefore visibility is left to
			// onChangeVirtualBarValue; otherwise barBefore shows only while the virtual level is
			// not above the real one.
			this.isCheckHideBar = valueB - valueA == 1;
			if(!isCheckHideBar){
				CustomUtils.SetActive(this.goBarBefore, (valueB <= valueA));
			}
		}

		void onChangeBarValue(float barValue){
			barBefore.value = barValue;
		}

		void onChangeVirtualBarValue(float barValue){

			// 0일때, 닿았을 때 체크 시킨다.

			if(barValue == 0 && mValue.pValue < mVirtualValue.pValue){
				// 0일때, N 증가 시 체크시킨다.
				barValue = 1f;
			}

			barAfter.value = barValue;

			if( isCheckHideBar ){
				
				// In the one-level-ahead case barBefore reappears only while barAfter is full.
				CustomUtils.SetActive(this.goBarBefore, barValue == 1f);
			}
		}


		public void Reset(){
			SetData(null);
		}

		public void SetData(DCharItem itemInfo){
			this.itemInfo = itemInfo;
			// Written to the field so the pShowValue setter is bypassed and the next real value
			// always triggers updateStatus.
			this.showValue = -1;

			this.mValue.Reset();
			this.mVirtualValue.Reset();

			setActive(itemInfo != null);

			if(itemInfo == null){
				frontConcat = null;
				optionType = null;
				optionValue = null;
			}else{

				frontConcat = !itemInfo.item_pos.IsPetGroup ? "+" : "Lv";
				optionType = itemInfo.GetTextMainOptionType();
				optionValue = itemInfo.GetTextMainOptionValue();
			}

		}

		public void SetMaxValue(int maxValue){
			this.maxValue = maxValue;
		}

		public void SetProgress(int value, int cur, int max
			, int resultValue, int resultCur, int resultMax){

			// Zero maxima are rejected before the divisions they would feed.
			if(max == 0){
				Constants.LogError("max is Zero");
				return;
			}
				
			if(resultMax == 0){
				Constants.LogError("resultMax is Zero");
				return;
			}

			setActive(true);

			mValue.SetData(value, cur, max);
			this.resultValue = resultValue + ((float)resultCur / resultMax);

			// Compared in hundredths: 3.254 and 3.256 both give 325, so only barBefore is shown
			// and barAfter is hidden.
			if((int)(mValue.TotalValue*100) == (int)(this.resultValue*100)){
				this.goBarBefore.SetActive(true);
				CustomUtils.SetActive(this.goBarAfter, false);
			}
			else{

				CustomUtils.SetActive(this.goBarAfter, true);

			}

			updateStatus();

			// Restarting stops any earlier run so two coroutines never write mVirtualValue at
			// once.
			StopCoroutine("playVirtualBar");
			StartCoroutine("playVirtualBar");
		}

		public void SetBigSuccessRate(int bigSuccessRate){
			string textRate = LocalUtil.ToText(E_LocalizeKey.A475, bigSuccessRate);

			SetLabelSuccessRate(textRate);
		}

		public void PlayResult(){
			
			StopCoroutine("playResult");
			StartCoroutine("playResult");



		}

		public void SetPosition(Vector3 vec){
			myTransform.localPosition = vec;
		}

		public void SetLabelSuccessRate(string textRate){
			
			UICustomUtils.SetText(labelSuccessRate, textRate);

		}

		#endregion

		#region Local

		void setActive(bool isEnable){
			CustomUtils.SetActive(myGameObject, isEnable);
		}

		// 증가식 + 감소식 처리
		void updateStatus(){
			if(this.labelIncreaseStatus != null){
				this.labelIncreaseStatus.alpha = 1f;
			}

			// "+" is used for items outside the pet group and "Lv" for pet-group items.
			UICustomUtils.SetText(this.labelIncreaseStatus, string.Concat(this.frontConcat, this.pShowValue));


			if(this.mValue.pValue == pShowValue){
				setStatusText(this.optionType + " [00ff00]" + this.optionValue);
			}
			else{
				string showValue = itemInfo != null ? itemInfo.GetTextMainOptionValue(pShowValue) : null;
				setStatusText(this.optionType + " [00ff00]" + this.optionValue + " ▶ " + showValue);
			}

			// Stopped on every refresh and restarted only when the displayed value equals
			// maxValue.
			StopCoroutine("showMax");
			if(pShowValue == this.maxValue){
				StartCoroutine("showMax", 0.8f);
			}

		}

		void setStatusText(string text){
			UICustomUtils.SetText(this.labelSuccessStatus, text);
		}

		IEnumerator playVirtualBar(){
			float start = mVirtualValue.TotalValue;
			float end = resultValue;

			// Eases over AniTimeOfVirtual seconds of real time, so it runs regardless of time
			// scale; with barAfter hidden the value jumps straight to the target.
			if(goBarAfter.activeSelf){

				if(start == end){
					yield break;
				}

				bool isIncrease = start > end;

				float lastRealTime = Time.realtimeSinceStartup;
				float runningTime = 0F;
				float percentage = 0F;
				float timeRate = 1F/this.AniTimeOfVirtual;

				while (percentage < 1f)
				{
					runningTime = Time.realtimeSinceStartup - lastRealTime;
					percentage = runningTime * timeRate;

					mVirtualValue.SetData(this.mEase.EaseFunc(EaseTypeVirtual)(start, end, percentage));
					yield return null;
				}
			}


			// Sets the exact target, since the last eased step lands wherever the frame's
			// percentage falls.
			mVirtualValue.SetData(end);
		}

		IEnumerator playResult(){
			// With barBefore hidden, the real value first jumps to the start of the virtual level:
			// virtual 4.6 sets real to 4.0, then it eases to 4.6.
			if(!goBarBefore.activeSelf){
				mValue.SetData(mVirtualValue.TotalValue - mVirtualValue.pBarValue);
			}

			float start = mValue.TotalValue;
			float end = mVirtualValue.TotalValue;

			float lastRealTime = Time.realtimeSinceStartup;
			float runningTime = 0F;
			float percentage = 0F;
			float timeRate = 1F/this.AniTimeOfResult;

			while (percentage < 1f)
			{
				runningTime = Time.realtimeSinceStartup - lastRealTime;
				percentage = runningTime * timeRate;

				mValue.SetData(this.mEase.EaseFunc(EaseType)(start, end, percentage));
				yield return null;
			}


			CustomUtils.Execute(this.onEndResultAni);

		}



		IEnumerator showMax(float AniTime){
			if(labelIncreaseStatus == null){
				yield break;
			}

			string originalText = this.labelIncreaseStatus.text;
			string maxText = "Max";

			float lastRealTime = Time.realtimeSinceStartup;
			float runningTime = 0F;
			float percentage = 0F;
			float timeRate = 1F/AniTime;

			float start = 1f;
			float end = 0f;
			float alpha = start;

			bool isReverse = false;

			bool isShowMax = false;


			int tempIndex = 1;

			// Runs until stopped. Each AniTime phase fades alpha 1 to 0 or back; tempIndex starts
			// at 1, so the text swaps after the first fade-out and then every second phase, always
			// while the label is transparent.
			while (true)
			{
				runningTime = Time.realtimeSinceStartup - lastRealTime;
				percentage = runningTime * timeRate;

				if(isReverse){
					alpha = this.mEase.EaseFunc(iTween.EaseType.easeOutCirc)(end, start, percentage);
				}
				else{
					alpha = this.mEase.EaseFunc(iTween.EaseType.easeInCirc)(start, end, percentage);
				}
				labelIncreaseStatus.alpha = alpha;

				if(percentage >= 1f){
					lastRealTime = Time.realtimeSinceStartup;
					isReverse = !isReverse;
					tempIndex ++;
				}

				if(tempIndex == 2){
					tempIndex = 0;
					isShowMax = !isShowMax;

					labelIncreaseStatus.text = isShowMax ? maxText : originalText;
				}

				yield return null;
			}
		}
		#endregion

		public override void Find ()
		{
			FindComponentUtil.FindField<UILabel>(this);

			FindComponentUtil.FindField<UIProgressBar>(this);
		}

		/// <summary>
		/// Holds a level and its bar fraction and fires callbacks only when either one actually
		/// changes.
		/// </summary>
		private class WrapperValue{

			int value;
			float barValue;

			public Action onChangeValue {get;set;}
			public Action<float> onChangeBarValue {get;set;}


			public int pValue{
				get{
					return value;
				}
				private set{

					if(this.value == value){
						return;
					}

					this.value = value;
					CustomUtils.Execute(this.onChangeValue);

				}
			}

			public float pBarValue{
				get{
					return barValue;
				}
				private set{
					if(barValue == value){
						return;
					}

					barValue = value;
					CustomUtils.Execute(this.onChangeBarValue, barValue);

				}
			}

			public float TotalValue{get;private set;}

			public void Reset(){
				// The level is written directly, so resetting it fires no onChangeValue.
				value = -1;
				pBarValue = -1f;
				TotalValue = 0f;
			}

			/// <summary>
			/// SetData(3, 1, 4) gives level 3, fraction 0.25 and TotalValue 3.25.
			/// </summary>
			public void SetData(int value, int cur, int max){
				pValue = value;
				pBarValue = (float)cur/max;

				TotalValue = value + barValue;
			}
			/// <summary>
			/// SetData(4.6f) gives level 4 with about 0.6 left as the bar fraction.
			/// </summary>
			public void SetData(float totalValue){
				pValue = (int)totalValue;
				pBarValue = totalValue - this.value;

				TotalValue = totalValue;
			}
		}
	}

}

/*
 * Shows a soul enchant panel: the current value against the grant's maximum, the cost on the
 * button, and whether the button can be pressed. Reset sets the mode first; in enchant mode a
 * click reports needSoul through onClickedSoul, and in option-change mode it reports the grant
 * description through onClickedOption. SetSoulCount and SetNeedGold enable the button by comparing
 * funds with the cost, and onLocalize picks the button text from the mode and from value against
 * maximum.
 */
using UnityEngine;
using Script.Data.DNData;
using Script.Data.Enum;
using System;
using Script.UI.Common;


namespace Script.UI.GoldShop
{
	
	public class UISoulEnchantor : BaseLocalizeLabel
	{
		[SerializeField] private UILabel labelEnchantStatus;
		[SerializeField] private UILabel labelValue;
		[SerializeField] private UILabel labelMax;
		[SerializeField] private UILabelChangeAnimation labelChangeValue;
		[SerializeField] private UICostButtonHelper btnEnchant;
	

		GameObject go;

		/// <summary>
		/// Starting at -1 lets the 0 written by Reset differ, so the equality check in the setters
		/// still updates the labels.
		/// </summary>
		short maxValue = -1;
		short value = -1;
		/// <summary>
		/// Value from the previous SetData; after a click, a stored 3 and a new value of 5 animate
		/// a change of 2.
		/// </summary>
		int savedValue = 0;
		short needSoul;
		DNItemOptionGrantData grantData;

		bool isClicked;
		bool isOptionChange;

		public Action<short> onClickedSoul { get; set; }
		public Action<string> onClickedOption { get; set; }

		GameObject myGameObject{
			get{
				if (go == null) {
					go = gameObject;
				}
				return go;
			}
		}

		short mMaxValue{
			get{
				return maxValue;
			}
			set{
				if(maxValue == value){
					return;
				}

				maxValue = value;
				this.labelMax.text = "Max " + maxValue;
			}
		}

		public short mValue{
			get{
				return value;
			}
			private set{
				if(this.value == value){
					return;
				}

				this.value = value;
				this.labelValue.text = value.ToString();
			}
		}

		public bool IsBtnEnable{
			set{
				btnEnchant.isEnabled = value;
			}
		}

		protected override void Awake ()
		{
			base.Awake ();

			EventDelegate.Add(btnEnchant.onClick, onClickedBtn);
		}

		public void Reset(bool isOptionChange){
			this.isOptionChange = isOptionChange;

			setActive(true);
			IsBtnEnable = false;
			this.labelEnchantStatus.text = LocalUtil.ToText(E_LocalizeKey.A598);
			this.mValue = 0;
			this.mMaxValue = 0;
			this.grantData = null;
			this.btnEnchant.HideCost();
			this.labelChangeValue.Init();

			onLocalize();
		}

		//등급업 소울 부여
		public void SetData(DNItemOptionGrantData grantData ,short value, bool isShowChangeValue, string iconName){
			this.grantData = grantData;

			setActive(grantData != null);
			if(grantData == null){
				return;
			}
			mValue				= value;
			mMaxValue			= grantData.soul_value;

			labelEnchantStatus.text = grantData.GetSimpleDesc(false);

			// The change is animated only when this call follows a button click, and isClicked is
			// cleared so later refreshes do not repeat it.
			if(this.isClicked){
				if(isShowChangeValue){
					labelChangeValue.SetValue(value - savedValue);
				}
			}

			isClicked = false;
			savedValue = value;


			// At the maximum the cost is hidden, needSoul keeps its earlier value and onLocalize
			// labels the button "MAX".
			if(mValue == mMaxValue){
				btnEnchant.HideCost();
			}
			else{
				needSoul 			= grantData.soul_count;

				btnEnchant.Cost 	 	= needSoul;
				btnEnchant.IconImage 	= iconName;
			}
				
			onLocalize();

			IsBtnEnable = mValue < mMaxValue;
		}

		/// <summary>
		/// Ignored while the panel is hidden or already at maximum.
		/// </summary>
		public void SetSoulCount(int SoulCount){
			if(!myGameObject.activeSelf){
				return;
			}

			if(mValue == mMaxValue){
				return;
			}

			IsBtnEnable = SoulCount >= this.needSoul;
		}

		//고유 옵션 부여
		public void SetData(DNItemOptionGrantData grantData ,short value, string iconName){
			this.grantData = grantData;

			setActive(grantData != null);
			if(grantData == null){
				return;
			}
			mValue				= value;
			mMaxValue			= grantData.soul_value;

			labelEnchantStatus.text = grantData.GetSimpleDesc(false);

			btnEnchant.HideCost();
			btnEnchant.IconImage 	= iconName;

			onLocalize();
		}

		public void SetNeedGold(int needGold, int gold){
			if(!myGameObject.activeSelf){
				return;
			}

			// A cost of 0 or less hides the cost and disables the button.
			if(needGold > 0){
				btnEnchant.ButtonText = null;
				btnEnchant.Cost 	 = needGold;

				IsBtnEnable = gold >= needGold;
			}
			else{
				btnEnchant.HideCost();
				onLocalize();

				IsBtnEnable 		 = false;
			}
		}	

		void onClickedBtn(){
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01, 0f);

			if(isOptionChange){
				CustomUtils.Execute(onClickedOption, grantData.GetSimpleDesc(true));
				return;
			}
				
			isClicked = true;
			CustomUtils.Execute(onClickedSoul, needSoul);
		}


		//-----------------------------------------------------
		// Local
		//-----------------------------------------------------
		void setActive(bool isEnable){
			CustomUtils.SetActive(myGameObject, isEnable);
		}

		protected override void onLocalize ()
		{
			if(isOptionChange){
				btnEnchant.LocalKey = E_LocalizeKey.A641;
			}else{
				// A maximum of 0, as left by Reset, gets its own localized text and skips the MAX
				// check.
				if(mMaxValue == 0){
					btnEnchant.LocalKey = E_LocalizeKey.A283;
					return;
				}

				if(mValue == mMaxValue){
					btnEnchant.ButtonText = "MAX";
				}else{
					btnEnchant.ButtonText = null;
				}
			}

		}

		public override void Find ()
		{
			FindComponentUtil.FindField<UILabel>(this);
			FindComponentUtil.FindField<UILabelChangeAnimation>(this);
			FindComponentUtil.FindField<UICostButtonHelper>(this);

		}
	}
}

/*
 * Drives one inventory grid slot. It shows a DCharItem through an inner UIItem, or a locked state
 * with an optional countdown, and it carries a UIToggle used as a checkbox in select mode. Clicks
 * are routed by mode: in select mode only the sound and tutorial step run, when locked the click
 * goes to onUnLock, and otherwise it goes to onClickedItemInfo. Toggle changes are reported
 * through onItemChecked, and onSetToggleData can preset the checkbox whenever data is set.
 */
using System;
using System.Collections;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Tutorial;
using UnityEngine;

namespace Script.UI.Common
{
	public class UIItemSlot : FindComponent, IWrapContent< DCharItem >
	{

		#region MemeberProperty

		public Transform myTransform { get; private set; }

		public DCharItem ItemInfo{ get{ return uiItem.CharItem ; } }

		/// <summary>
		/// Reads float.MaxValue when no InventoryManager exists, so the countdown never finishes
		/// and a locked click outside storage passes true to onUnLock.
		/// </summary>
		private float remainTime{ get{ return (InventoryManager.Instance == null) ? float.MaxValue : InventoryManager.Instance.InventoryRemainTime ; } }

		public ItemCheckEvent   onItemChecked     {get;set;}
		public ItemClickEvent   onClickedItemInfo {get;set;}
		public SetToggleData	onSetToggleData   {get;set;}
		public Action<bool>     onUnLock          {get;set;}
		public Action           onAddInven        {get;set;}

		public delegate void ItemCheckEvent ( DCharItem itemInfo, bool isCheck );
		public delegate bool SetToggleData  ( DCharItem itemInfo                );
		public delegate void ItemClickEvent ( DCharItem itemInfo                );

		public bool IsStorage { get; set; }

		#endregion

		#region MemberVariable

		[SerializeField] private UIItem    uiItem     ;
		[SerializeField] private UILabel   labelTime  ;
		[SerializeField] private UISprite  spriteLock ;
		[SerializeField] private GameObject goLock    ;
		[SerializeField] private UIToggle  check      ;

		private GameObject myGameObject ;
		private bool isSelect ;
		private bool isSelectByInven ;
		private bool isSelectLock ;
		/// <summary>
		/// Toggle group captured in Awake, so UseGroup can restore it after setting the group to 0.
		/// </summary>
		private int savedToggleGroup ;
		private const float checkTime = 1.0f ;
        private bool isLock = false ;

		#endregion


		#region UnityCallbacks

		protected virtual void Awake()
		{
			myGameObject = gameObject ;
			myTransform = transform ;

			if( check != null ){
				savedToggleGroup = check.group ;
			}
		}

		private void Start()
		{
			if( check != null )
			{
				// SetSelectMode applies any select state set before Start, so that check.enabled
				// matches isSelect.
				EventDelegate.Add( check.onChange, new EventDelegate.Callback(onChengedToggleCheck) ) ;
				SetSelectMode( isSelect ) ;
			}
		}

		/// <summary>
		/// The sound and tutorial step run on every click before the mode checks. In storage,
		/// onUnLock always receives false. Otherwise it receives whether lock time remains.
		/// </summary>
		private void OnClick()
		{
			SoundManager.Instance.PlayEffect(Script.Data.Enum.E_SoundPath.BtnSelect01);

			nextTutorial() ;

			if( isSelect )
			{
				return ;
			}

			if( isLock == true )
			{
				if( IsStorage == true )
				{
					CustomUtils.Execute<bool>(onUnLock, false);
				}
				else
				{
					CustomUtils.Execute<bool>(onUnLock, remainTime > 0f);
				}
			}
			else if( onClickedItemInfo != null )
			{
				onClickedItemInfo( ItemInfo ) ;
				uiItem.NewDeactive( ) ;
			}
		}

		private void onChengedToggleCheck()
		{
			if( onItemChecked != null ) {
                onItemChecked( ItemInfo, UIToggle.current.value ) ;
            }
		}

		#endregion


		#region PublicMethod

		public void SetData( DCharItem iteminfo )
		{
			SetActive( true ) ;
			isLock = false;
			// Stops any countdown still running from a previous lock state.
			StopCoroutine( "timeProccess" ) ;
			uiItem.SetData( iteminfo ) ;
			CustomUtils.SetActive( goLock, false ) ;
			if( onSetToggleData != null )
			{
				UpdateToggle( onSetToggleData( iteminfo ) ) ;
			}

			if( isSelectByInven )
			{
				// In inventory select mode, only items that sell for gold become selectable.
				SetSelectMode( iteminfo != null && ItemInfo.SellGold > 0 ) ;
			}
		}

		public void SetActive( bool isEnable )
		{
			// Hiding a slot that is in select mode unchecks it first.
			if( check != null && isEnable == false && isSelect == true )
			{
				check.Set( false ) ;
			}
			CustomUtils.SetActive( myGameObject, isEnable ) ;
		}

		public void SetSelectModeInven( bool isSelect )
		{
			isSelectByInven = isSelect ;
			if( ItemInfo == null )
			{
				return ;
			}

			if( ItemInfo.SellGold == 0 )
			{
				return;
			}

			SetSelectMode( isSelectByInven ) ;
		}

		/// <summary>
		/// Turning select on with no item leaves the toggle's enabled state as it was. Turning
		/// select off enables the toggle just long enough to uncheck it, then disables it.
		/// </summary>
		public void SetSelectMode( bool isSelect )
		{
			if( check == null )
			{
				return ;
			}

			this.isSelect = isSelect ;

			if( isSelect )
			{
				if( ItemInfo == null )
				{
					return ;
				}
			}
			else
			{
				check.enabled = true ;
				check.Set( false ) ;
			}

			check.enabled = isSelect ;
		}

		public void UseGroup( bool use )
		{
			if( check == null )
			{
				return ;
			}
			check.group = ( use == false ) ? 0 : savedToggleGroup ;
		}

		public void UpdateToggle( bool isSelect )
		{
			if( check == null ){
				return ;
			}

			// Checking a select-locked slot lifts the lock first, which re-enables selection
			// before the check is set.
			if( isSelect && this.isSelectLock ){
				SelectLockMode( false );
			}

			if( isSelect ){
				check.value = true ;
			}else{
				check.Set( false ) ;
			}
		}

		/// <summary>
		/// Records the lock state. For unchecked slots it then disables selection when locking or
		/// enables it when unlocking, while checked slots keep their state.
		/// </summary>
		public void SelectLockMode( bool isSelectLock )
		{
			if( check == null ){
				return ;
			}

			this.isSelectLock = isSelectLock;

			if( check.value )
			{
				return;
			}

			SetSelectMode( !isSelectLock ) ;
		}

		/// <summary>
		/// Enables the toggle only to check it, then disables it again, leaving it checked but not
		/// toggleable.
		/// </summary>
		public void AutoSelect( )
		{
			if( check == null ){
				return ;
			}

			check.enabled = true;
			check.Set( true );
			check.enabled = false;
		}

		/// <summary>
		/// Clears the inner item and shows the lock sprite. The countdown is restarted only when
		/// isTimeProcess is true.
		/// </summary>
		public void SetLockMode( bool isTimeProcess = false )
		{
			SetActive( true ) ;
			isLock = true;

			uiItem.SetData( ( DCharItemBase )null ) ;
			CustomUtils.SetActive( goLock, true ) ;
			UICustomUtils.SetSprite( spriteLock, "ButtonIcon Lock3", true ) ;
			UICustomUtils.SetText( labelTime, string.Empty ) ;
			StopCoroutine( "timeProccess" ) ;

			if( isTimeProcess )
			{
				StartCoroutine( "timeProccess" ) ;
			}

			if(isSelectByInven)
			{
				SetSelectMode( false );
			}
		}

		private void SetLockOpenableMode()
		{
			UICustomUtils.SetText( labelTime, string.Empty ) ;
			UICustomUtils.SetSprite( spriteLock, "ButtonIcon Plus", true ) ;
		}

		#endregion

		#region PrivateMethod

		private void nextTutorial()
		{
            if( UIManagerSingleton<TutorialUIManager>.Instance == null )
            {
                return;
            }
			UIManagerSingleton<TutorialUIManager>.Instance.NextStepByButton() ;
		}

		#endregion

		#region Coroutines

		/// <summary>
		/// With 125.7 seconds left the label shows "02m 05s". Once the time reaches zero, the lock
		/// sprite switches to the plus icon.
		/// </summary>
		private IEnumerator timeProccess()
		{
			while( remainTime > 0f )
			{
				int minutes = ( int )( remainTime / 60f ) ;
				int seconds = ( int )( remainTime % 60f ) ;
				UICustomUtils.SetText( labelTime, string.Format( "{0:D2}m {1:D2}s", minutes, seconds ) ) ;
				yield return new WaitForSeconds( checkTime ) ;
			}
			SetLockOpenableMode() ;
		}

		#endregion

		#region Callbacks

		public override void Find()
		{
			FindComponentUtil.FindField<UILabel>( this ) ;
			uiItem     = FindByName<UIItem    >( "Item"    ) ;
			spriteLock = FindByName<UISprite  >( "Lock"    ) ;
			goLock     = FindByName( "Lock"    ) ;
			check      = GetComponent<UIToggle>(          ) ;
		}

		#endregion

	}
}

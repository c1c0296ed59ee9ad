/*
 * Wraps a UIItem with a selection highlight and its own count label, stores a DCharItem and a
 * size, and reports clicks to onClickedSelector. Setting mItemInfo pushes the item into the inner
 * UIItem, and setting mSize updates the label. For that reason SetData and Reset assign these
 * properties rather than the fields.
 */
using UnityEngine;
using System;

namespace Script.UI.Common
{
	public class UIItemSelector : FindComponent
	{
		#region MemberVariable

		private GameObject go ;
		[SerializeField] private UIItem item ;
		[SerializeField] private GameObject goSelect ;
		[SerializeField] private UILabel labelCount ;

		private DCharItem itemInfo ;
		private int size ;

		#endregion

		#region Property

		public GameObject myGameObject
		{
			get
			{
				if( go == null )
				{
					go = gameObject ;
				}

				return go ;
			}
		}

		public Vector3 InitVec
        {
            get;
            private set;
        }

		public Action<DCharItem> onClickedSelector { get; set; }

		public DCharItem mItemInfo
		{
			get{ return itemInfo ; }
			private set
			{
				itemInfo = value ;
				if( item != null ){
					item.SetData( value ) ;
				}
			}
		}

		public int mSize
		{
			get{ return size ; }
			private set
			{
				size = value ;
				// Sizes of 1 or less clear the label, while a size of 5 shows "5".
				UICustomUtils.SetText( labelCount, ( size <= 1 ) ? null : size.ToString() ) ;
			}
		}

		#endregion


		#region UnityCallbacks
		private void Start()
        {
			InitVec = transform.localPosition;
        }

		private void OnClick()
		{
			CustomUtils.Execute<DCharItem>(onClickedSelector, itemInfo);

			SoundManager.Instance.PlayEffect(Script.Data.Enum.E_SoundPath.BtnSelect01);
		}

		#endregion

		#region PublicMethod

		public void Reset()
		{
			mItemInfo = null ;
            mSize = 0 ;

			SelectorShow( false ) ;
		}

		public void SetData( DCharItem itemInfo )
		{
			mItemInfo = itemInfo ;

			if( itemInfo == null )
			{
				mSize = 0 ;
			}
			else
			{
				mSize = itemInfo.size ;
			}
		}
		/// <summary>
		/// A size of 0 resets the selector whatever itemInfo is, which clears the item and hides
		/// the highlight.
		/// </summary>
		public void SetData( DCharItem itemInfo, int size )
		{
            if( size == 0 )
            {
				Reset();
            }
            else
            {
			    mItemInfo = itemInfo ;
                mSize = size ;
            }
		}

		public void SelectorShow( bool isEnable )
		{
			CustomUtils.SetActive( goSelect, isEnable ) ;
		}

		#endregion


		#region Callbacks

		/// <summary>
		/// Paths are relative to this component, and the highlight and count label sit under the
		/// Item/Select child.
		/// </summary>
		public override void Find()
		{
			base.Find() ;
			item = FindByName<UIItem  >( "Item" ) ;
			goSelect = FindByName( "Item/Select/Select" ) ;
			labelCount = FindByName<UILabel>( "Item/Select/LabelCount" ) ;
		}

		#endregion
	}
}

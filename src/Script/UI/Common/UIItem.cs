/*
 * Renders one item icon cell from several sources: an owned character item, a shop item, a raw
 * item code, a gift entry or a raid box type. Each public SetData overload first hides the cell on
 * null input, then switches the overlay icons (compare, equipped, unusable, seal, new) on or off.
 * It then calls a private setData overload that fills the texture, grade frame, count label and
 * option label. The order of these calls matters, because setSeal hides widgets that earlier steps
 * may have shown, and setData is skipped for sealed items. Find wires the serialized references
 * from a child named "Scale" and sets their scale and draw depth.
 */
using UnityEngine;
using System;
using System.Text;

using Script.Data;
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.GameSystem.Job;

namespace Script.UI.Common
{
	public class UIItem : FindComponent
	{

		#region MemberProperty
		/// <summary>
		/// Set only by SetData(DCharItemBase). It is null when the given item is not a DCharItem,
		/// and then the equipped and new icons stay off.
		/// </summary>
		public DCharItem CharItem { get ; private set; }
		public ShopItem ShopItem { get ; private set; }
		public DGiftObject GiftObject { get ; private set; }
		/// <summary>
		/// When true, setOptionValue hides the option label instead of writing to it.
		/// </summary>
		public bool UnUsedOptionValue { get ; set; }
		/// <summary>
		/// When true, setCount shows the count label for any size. Otherwise the label is shown
		/// only when the size is above 1.
		/// </summary>
		public bool viewCountZero { get; set; }
		/// <summary>
		/// When true, amounts for currency-like gifts get a "+" prefix, so 50 becomes "+50".
		/// </summary>
		public bool viewCountIcon { get; set; }
		#endregion


		#region MemberVariable

		/// <summary>
		/// Root object shown and hidden by SetActive. Find sets it to this component's own
		/// GameObject.
		/// </summary>
		[SerializeField] private GameObject myGameObject ;
		[SerializeField] private UISprite iconGrade ;
		[SerializeField] private UITexture ItemTexture ;
		[SerializeField] private UILabel labelOptionValue ;
		[SerializeField] private UILabel labelCount ;
		[SerializeField] private UISprite IconCompare ;
		[SerializeField] private GameObject goIconCompare ;
		[SerializeField] private GameObject goIconEquipped ;
		[SerializeField] private GameObject goIconUnusable ;
		[SerializeField] private GameObject goIconSeal ;
		[SerializeField] private GameObject goIconNew ;

		#endregion

		/// <summary>
		/// Gives the unusable overlay a fixed 92 by 92 widget size when that overlay exists.
		/// </summary>
		void Awake()
		{
			if( goIconUnusable != null )
			{
				UIWidget panel = goIconUnusable.GetComponent<UIWidget>();
				panel.width = 92;
				panel.height = 92;
			}
		}

		#region PublicMethod
		public void SetActive( bool active )
		{
			CustomUtils.SetActive( myGameObject, active ) ;
		}

		/// <summary>
		/// A null item hides the whole cell. The compare icon is switched on here, but setCompare
		/// then decides whether it stays on. The unusable overlay shows when BaseJob.Compare
		/// returns false for the item's job against the player's job. Sealed items skip setData, so
		/// the icon and labels stay as setSeal left them.
		/// </summary>
		public void SetData( DCharItemBase charItemBase )
		{
			CharItem = charItemBase as DCharItem;
			if( charItemBase == null )
			{
				SetActive( false ) ;
				return ;
			}

			SetActive( true ) ;
			CustomUtils.SetActive( goIconCompare, true ) ;

			CustomUtils.SetActive( goIconEquipped, ( CharItem != null ) ? CharItem.item_pos.IsCurEquipped : false ) ;
			setCompare( charItemBase ) ;
			setUsable( Script.GameSystem.Job.BaseJob.Compare( charItemBase.mItem.item_job, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Job ) ) ;
			setNew( ( CharItem != null ) ? CharItem.IsNew : false ) ;

			setSeal( charItemBase.IsSeal ) ;

			if( charItemBase.IsSeal == false )
			{
				// Pets show their base_value1, which setOptionValue renders with "Lv". Other items
				// show their upgrade level, which is rendered with "+".
				int optionValue = charItemBase.mItem.item_type.IsPet ? charItemBase.base_value1 : charItemBase.upgrade ;
				setData( charItemBase.mItem, ( int )charItemBase.size, optionValue, charItemBase.Gender ) ;
			}
		}

		/// <summary>
		/// Shop items never show the compare, equipped, unusable, seal or new icons. A positive
		/// bonus_item_id appends " +1" to the count, so size 3 shows "3 +1".
		/// </summary>
		public void SetData( ShopItem shopItem )
		{
			ShopItem = shopItem ;

			if( shopItem == null )
			{
				SetActive( false ) ;
				return ;
			}

			SetActive( true ) ;

			CustomUtils.SetActive( goIconCompare, false ) ;
			CustomUtils.SetActive( goIconEquipped, false ) ;
			CustomUtils.SetActive( goIconUnusable, false ) ;

			CustomUtils.SetActive( goIconSeal, false ) ;
			CustomUtils.SetActive( goIconNew, false ) ;

			setData( shopItem, shopItem.Size, shopItem.bonus_item_id > 0 ) ;
		}

		/// <summary>
		/// An item code of 0 hides the cell unless isSeal is set, so a sealed slot can be shown
		/// without an item. Without an ItemDataManager instance the method returns before touching
		/// any widget, leaving the previous display. An unknown code hides the cell. The icon
		/// variant follows the saved player character's gender.
		/// </summary>
		public void SetData( int itemCode, int size, byte optionValue = 0, bool isSeal = false )
		{
			if( itemCode == 0 && isSeal == false )
			{
				SetActive( false ) ;
				return ;
			}

			if( ItemDataManager.Instance == null )
			{
				return;
			}

			SetActive( true ) ;

			CustomUtils.SetActive( goIconCompare, false ) ;
			CustomUtils.SetActive( goIconEquipped, false ) ;
			CustomUtils.SetActive( goIconUnusable, false ) ;

			CustomUtils.SetActive( goIconSeal, false ) ;
			CustomUtils.SetActive( goIconNew, false ) ;

			setSeal( isSeal ) ;

			if( isSeal == false )
			{
				Item cur_item = ItemDataManager.Instance.GetItem( itemCode ) ;
				if( cur_item == null ){
					CustomUtils.SetActive( myGameObject, false ) ;
					return ;
				}

				setData( cur_item, size, optionValue, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gender ) ;
			}
		}

		/// <summary>
		/// Item gifts and any unlisted gift type go through the item-code overload, using gift as
		/// the item code. The six currency-like types instead treat gift as an amount and use fixed
		/// icons.
		/// </summary>
		public void SetData( DGiftObject giftObject )
		{
			GiftObject = giftObject ;

			if( giftObject == null )
			{
				SetActive( false ) ;
				return ;
			}

			SetActive( true ) ;

			CustomUtils.SetActive( goIconCompare, false ) ;
			CustomUtils.SetActive( goIconEquipped, false ) ;
			CustomUtils.SetActive( goIconUnusable, false ) ;

			CustomUtils.SetActive( goIconSeal, false ) ;
			CustomUtils.SetActive( goIconNew, false ) ;

			E_GiftType giftType = ( E_GiftType )giftObject.gift_type ;
			switch( giftType )
			{
				case E_GiftType.ITEM :
				default :
					SetData( giftObject.gift, ( int )giftObject.item_count, giftObject.gift_option, giftObject.isSeal ) ;
					break ;

				case E_GiftType.GOLD :
				case E_GiftType.DIA :
				case E_GiftType.FP :
				case E_GiftType.EXP :
				case E_GiftType.AP :
				case E_GiftType.BP :
					setData( giftType, giftObject.gift ) ;
					break ;
			}
		}

		/// <summary>
		/// Unlike the other overloads, an unknown type logs an error and returns without hiding the
		/// cell, so its previous content stays. The count is fixed at 1, so the count label stays
		/// hidden unless viewCountZero is set.
		/// </summary>
		public void SetData( E_RaidBoxType raidBoxType )
		{
			string path;
			switch( raidBoxType )
			{
				case E_RaidBoxType.SET_ITEM            : path = "Drop_wea_001" ; break ;
				case E_RaidBoxType.ACCESSORIES         : path = "Drop_acc_001" ; break ;
				case E_RaidBoxType.SHOP_ITEM           : path = "Drop_dia_001" ; break ;
				case E_RaidBoxType.UPGRADE_ITEM        : path = "Comm_Ing_175" ; break ;
				default : Constants.LogError( "RaidBoxType Error : ", raidBoxType ) ; return ;
			}

			SetActive( true ) ;

			CustomUtils.SetActive( goIconCompare, false ) ;
			CustomUtils.SetActive( goIconEquipped, false ) ;
			CustomUtils.SetActive( goIconUnusable, false ) ;

			CustomUtils.SetActive( goIconSeal, false ) ;
			CustomUtils.SetActive( goIconNew, false ) ;

			setTexture( "Public/Texture/ItemIcon/" + path ) ;
			setCount( 1 ) ;
			setOptionValue( 0 ) ;
		}

		#endregion


		#region PrivateMethod

		/// <summary>
		/// Joinable item types always get option 0, which blanks the option label. Pets get the
		/// "Lv" format.
		/// </summary>
		private void setData( Item item, int size, int upgrade, BaseJob.E_Gender gender )
		{
			setTexture( item.GetIconPath( gender ) ) ;
			setCount( size ) ;
			setGrade( item.IconGradeName ) ;
			setOptionValue( item.item_type.IsJoinable ? 0 : upgrade, item.item_type.IsPet ) ;
		}

		/// <summary>
		/// Shop items take their gender variant from their own item_gender field rather than from
		/// the player. The option label is always blanked.
		/// </summary>
		private void setData( ShopItem item, int size, bool bonus )
		{
			setTexture( item.GetIconPath( ( BaseJob.E_Gender )item.item_gender ) ) ;
			setGrade( item.IconGradeName ) ;
			setCount( size, bonus ) ;
			setOptionValue( 0 ) ;
		}

		private void setData( E_GiftType type, int value )
		{
			setOptionValue( 0 ) ;

			string itemCode = null ;

			// Currency-like gifts all use the grade sprite for grade group D, whatever their type.
			setGrade( Script.Data.Enum.ItemGradeUtil.GetSpriteGrade( E_ItemGradeGroup.D_GROUP ) ) ;

			switch ( type )
			{
				case E_GiftType.GOLD :
					itemCode = "Comm_Ing_130" ;
					break ;
				case E_GiftType.DIA :
					itemCode = "Comm_Ing_131" ;
					break ;
				case E_GiftType.FP :
					itemCode = "Icon FriendPoint" ;
					break ;
				case E_GiftType.EXP :
					itemCode = "Icon Exp" ;
					break ;
				case E_GiftType.AP :
					itemCode = "Icon ActionPoint" ;
					break ;
				case E_GiftType.BP :
					itemCode = "Icon BattlePoint" ;
					break ;
			}
			string path = "Public/Texture/ItemIcon/" + itemCode ;
			setTexture( path ) ;

			// Unlike setCount, this path always activates the count label. An amount of 0 or less
			// sets null text, and 200 with viewCountIcon set shows "+200".
			string plus = ( viewCountIcon == false ) ? string.Empty : "+" ;
			if( labelCount != null )
			{
				CustomUtils.SetActive( labelCount.gameObject, true ) ;
				labelCount.text = ( value <= 0 ) ? null: plus + value ;
			}
		}

		/// <summary>
		/// A missing grade sprite is tolerated. Otherwise the sprite name is swapped and the sprite
		/// is shown.
		/// </summary>
		private void setGrade( string iconGradeName )
		{
			if( iconGrade == null )
			{
				return ;
			}

			iconGrade.spriteName = iconGradeName ;
			CustomUtils.SetActive( iconGrade.gameObject, true ) ;
		}

		/// <summary>
		/// Loads the texture at path through UICustomUtils and shows it. Does nothing when there is
		/// no texture widget.
		/// </summary>
		private void setTexture( string path, bool isMakePixelPerfect = true )
		{
			if( ItemTexture == null )
			{
				return ;
			}

			UICustomUtils.SetTexture(ItemTexture, path, isMakePixelPerfect) ;
			
			CustomUtils.SetActive( ItemTexture.gameObject, true ) ;
		}

		/// <summary>
		/// A value of zero clears the text but still leaves the label active. A value of 7 shows
		/// "Lv7" for pets and "+7" otherwise.
		/// </summary>
		private void setOptionValue( int optionValue, bool isPet = false )
		{
			if( labelOptionValue == null )
			{
				return ;
			}

			if( UnUsedOptionValue )
			{
				CustomUtils.SetActive( labelOptionValue.gameObject, false ) ;
				return;
			}
			if( isPet )
			{
				labelOptionValue.text = ( optionValue != 0 ) ? "Lv" + optionValue : null ;
			}
			else
			{
				labelOptionValue.text = ( optionValue != 0 ) ? "+" + optionValue : null ;
			}
			CustomUtils.SetActive( labelOptionValue.gameObject, true ) ;
		}

		/// <summary>
		/// The text is always written, but the label is visible only for sizes above 1 unless
		/// viewCountZero is set. Size 1 with bonus writes "1 +1" yet stays hidden.
		/// </summary>
		private void setCount( int size, bool bonus = false )
		{
			if( labelCount == null )
			{
				return ;
			}

			StringBuilder sb = new StringBuilder();
			sb.Append( size.ToString() );
			if( bonus )
				sb.Append( " +1" );

			labelCount.text = sb.ToString();
			labelCount.gameObject.SetActive( size > 1 || viewCountZero ) ;
		}

		/// <summary>
		/// Shows an up or down arrow by comparing the main option value of an inventory item with
		/// the item equipped at its target position. The icon stays off for non-DCharItem input, a
		/// missing sprite, an item already equipped, an empty target slot, an item outside the
		/// inventory group, and the HP or MP positions. Equal values also leave it off.
		/// </summary>
		private void setCompare( DCharItemBase item )
		{
			CustomUtils.SetActive( goIconCompare, false ) ;

			if( item is DCharItem == false)
				return;

			DCharItem selectedItem = item as DCharItem;

			if( IconCompare == null || selectedItem.item_pos.IsCurEquipped == true)
			{
				return;
			}

			DCharItem equipItem = InventoryManager.Instance.GetEquipItem( selectedItem.ToEquipPosition )	;

			if( equipItem == null )
			{
				return;
			}

			if( ! ( selectedItem.item_pos.IsInvenGroup && selectedItem.ToEquipPosition != ItemPos.HP && selectedItem.ToEquipPosition != ItemPos.MP ) )
			{
				return;
			}

			CustomUtils.SetActive( goIconCompare, true ) ;

			if( selectedItem.GetMainOptionValue() > equipItem.GetMainOptionValue() )
			{
				IconCompare.spriteName = "Icon StatusUp" ;
			}
			else if( selectedItem.GetMainOptionValue() < equipItem.GetMainOptionValue() )
			{
				IconCompare.spriteName = "Icon StatusDown" ;
			}
			else
			{
				CustomUtils.SetActive( goIconCompare, false ) ;
			}
		}

		/// <summary>
		/// An unusable item shows the overlay and hides the equipped icon, compare icon, count
		/// label and option label.
		/// </summary>
		private void setUsable( bool active )
		{
			if( goIconUnusable == null )
			{
				return ;
			}

			CustomUtils.SetActive( goIconUnusable, !active ) ;

			if( active == false )
			{
				CustomUtils.SetActive( goIconEquipped, false ) ;
				CustomUtils.SetActive( goIconCompare, false ) ;
				CustomUtils.SetActive( labelCount.gameObject, false ) ;
				CustomUtils.SetActive( labelOptionValue.gameObject, false ) ;
			}
		}

		/// <summary>
		/// A sealed item shows the seal icon with the "ItemGrade00" grade frame and hides the
		/// texture, labels and other overlays. An unsealed call shows the texture again.
		/// </summary>
		private void setSeal( bool isSeal )
		{
			if( goIconSeal == null )
			{
				return ;
			}

			CustomUtils.SetActive( goIconSeal, isSeal ) ;
			CustomUtils.SetActive( ItemTexture.gameObject, !isSeal ) ;
			if( isSeal == true )
			{
				CustomUtils.SetActive( goIconEquipped, false ) ;
				CustomUtils.SetActive( goIconCompare, false ) ;
				CustomUtils.SetActive( labelCount.gameObject, false ) ;
				CustomUtils.SetActive( labelOptionValue.gameObject, false ) ;
				CustomUtils.SetActive( goIconUnusable, false ) ;
				setGrade( "ItemGrade00" ) ;
			}
		}

		private void setNew( bool isNew )
		{
			if( goIconNew == null )
			{
				return ;
			}

			CustomUtils.SetActive( goIconNew, isNew ) ;
		}

		/// <summary>
		/// Hides the new-item badge. UIItemSlot calls this after a click hands the item to its info
		/// handler.
		/// </summary>
		public void NewDeactive( )
		{
			if( goIconNew == null )
			{
				return ;
			}

			CustomUtils.SetActive( goIconNew, false ) ;
		}

		#endregion

		#region Callbacks

		/// <summary>
		/// Looks up each optional part under a child named "Scale", and a missing part leaves its
		/// reference null. If "Scale" itself is missing, every reference except myGameObject keeps
		/// its serialized value.
		/// </summary>
		public override void Find()
		{
			myGameObject = gameObject ;
			UIWidget widget = myGameObject.GetComponent<UIWidget>() ;

			Transform scale = myGameObject.transform.FindChild( "Scale" ) ;
			if( scale != null )
			{
				iconGrade         = ( scale.FindChild( "IconGrade"      ) == null ) ? null : scale.FindChild( "IconGrade"      ).GetComponent<UISprite>()  ;
				ItemTexture       = ( scale.FindChild( "ItemTexture"    ) == null ) ? null : scale.FindChild( "ItemTexture"    ).GetComponent<UITexture>() ;
				labelOptionValue  = ( scale.FindChild( "LabelOptionValue") == null ) ? null : scale.FindChild( "LabelOptionValue").GetComponent<UILabel>()   ;
				labelCount        = ( scale.FindChild( "LabelCount"     ) == null ) ? null : scale.FindChild( "LabelCount"     ).GetComponent<UILabel>()   ;
				IconCompare       = ( scale.FindChild( "IconCompare"    ) == null ) ? null : scale.FindChild( "IconCompare"    ).GetComponent<UISprite>()  ;
				goIconCompare     = ( IconCompare    != null ) ? IconCompare   .gameObject : null ;
				goIconEquipped    = ( scale.FindChild( "IconEquipped"   ) == null ) ? null : scale.FindChild( "IconEquipped"   ).gameObject ;
				goIconUnusable    = ( scale.FindChild( "IconUnusable"   ) == null ) ? null : scale.FindChild( "IconUnusable"   ).gameObject ;
				goIconSeal        = ( scale.FindChild( "IconSeal"       ) == null ) ? null : scale.FindChild( "IconSeal"       ).gameObject ;
				goIconNew         = ( scale.FindChild( "IconNew"        ) == null ) ? null : scale.FindChild( "IconNew"        ).gameObject ;

				// Scales the Scale child uniformly by widget height over 106, so a height of 53
				// gives a scale of 0.5.
				float scaleRate = ( float )widget.height / 106.0f ;
				scale.localScale = new Vector3( scaleRate, scaleRate, scaleRate ) ;

				// Layers the parts above the root widget's depth in this order: grade frame,
				// texture, both labels, overlay icons, and the new badge on top.
				int scaleDepth = widget.depth ;
				if( iconGrade        != null ) iconGrade      .depth = scaleDepth + 1 ;
				if( ItemTexture      != null ) ItemTexture    .depth = scaleDepth + 2 ;
				if( labelOptionValue != null ) labelOptionValue.depth = scaleDepth + 3 ;
				if( labelCount       != null ) labelCount     .depth = scaleDepth + 3 ;
				if( IconCompare      != null ) IconCompare    .depth = scaleDepth + 4 ;
				if( goIconEquipped   != null ) goIconEquipped .GetComponent<UISprite>().depth = scaleDepth + 4 ;
				if( goIconUnusable   != null ) goIconUnusable .GetComponent<UISprite>().depth = scaleDepth + 4 ;
				if( goIconSeal       != null ) goIconSeal     .GetComponent<UISprite>().depth = scaleDepth + 4 ;
				if( goIconNew        != null ) goIconNew      .GetComponent<UISprite>().depth = scaleDepth + 5 ;
			}
		}

		#endregion
	}
}

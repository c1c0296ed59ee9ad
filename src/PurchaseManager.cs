/*
 * Runs a diamond purchase in this order: ask the server for a store product ID, start the store
 * purchase, save the returned receipt to disk under the login ID, send the receipt to the server,
 * then clear the saved entry when the server answers. The receipt is written to disk before it is
 * sent, so a later InAppPurchaseLoad call can resend a receipt whose server confirmation never
 * arrived. shopItem is set in SendBuyProductID and later read by the purchase-result and
 * server-response handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

using Script.GameSystem.Manager;
using Script.Data.Item;
using Script.UI.MessageBox;
using Script.Data.Enum;
using Script.UI.TouchNotice;
using Script.Data.Manager;

public class PurchaseManager : NonCreateSingleton<PurchaseManager>
{
    /// <summary>
    /// Stored under Application.temporaryCachePath, read and rewritten by both InAppPurchaseSave
    /// and InAppPurchaseLoad.
    /// </summary>
    public const string PurchaseSaveFileName = "purchasedata.bin";

    private ShopItem shopItem;

    [Serializable]
    public class PurchaseSaveData
    {
        /// <summary>
        /// One pending receipt per login ID.
        /// </summary>
        public Dictionary<string, IAPPurchaseInfo> PurchaseDic = new Dictionary<string, IAPPurchaseInfo>();
    }

    private PurchaseSaveData purchaseSaveData = new PurchaseSaveData();

    /// <summary>
    /// 초기화
    /// </summary>
    private void Awake()
    {
        // Each handler registered here is removed in OnDestroy, so the protocol never keeps a
        // handler of a destroyed manager.
        Protocol.BUY_DIA_PRODUCT_ID.AddEvent( onBuyDiaProductID );
        Protocol.BUY_DIA_SHOP_DIA.AddEvent( onResponseBuyDiaShopDia );

        if( InAppPurchaseManager.Instance != null )
        {
            // Subscribes only if the store manager already exists when Awake runs.
            InAppPurchaseManager.Instance.onReceivedPurchaseInfo += onReceivedPurchaseInfo;
        }
    }

    /// <summary>
    /// 초기화
    /// </summary>
    private void OnDestroy()
    {
        Protocol.BUY_DIA_PRODUCT_ID.RemoveEvent( onBuyDiaProductID );
        Protocol.BUY_DIA_SHOP_DIA.RemoveEvent( onResponseBuyDiaShopDia );

        if( InAppPurchaseManager.Instance != null )
        {
            InAppPurchaseManager.Instance.onReceivedPurchaseInfo -= onReceivedPurchaseInfo;
        }
    }

    /// <summary>
    /// 상품 아이디 가지고 InAppPurchase 호출
    /// </summary>
    public void SendBuyProductID(ShopItem shopItem)
    {
        // Kept so onReceivedPurchaseInfo can stamp the shop index and the server response can send
        // tracking for this item.
        this.shopItem = shopItem;

        SFSObject sfsSend = SFSObject.NewInstance();
        sfsSend.PutInt("1", shopItem.shop_index);
        sfsSend.PutByte("2", (byte)NetworkManager.Instance.StoreType);
        sfsSend.PutFloat( "3", shopItem.usd );

        Protocol.BUY_DIA_PRODUCT_ID.Send(sfsSend);
    }

    /// <summary>
    /// 상품의 구입정보를 서버로 핸들링한다.
    /// </summary>
    /// <param name="purchaseInfo"></param>
    public void SendBuyShopItem(IAPPurchaseInfo purchaseInfo)
    {
        // On Android a record is sent only when its StoreType equals Apple, and that message
        // carries the extra signature field "5". On other platforms every record is sent without a
        // signature.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (purchaseInfo.StoreType == (byte)EAppStore.Apple)
            {
                SFSObject sfsSend = SFSObject.NewInstance();
                sfsSend.PutInt("1", purchaseInfo.ShopIndex);
                sfsSend.PutByte("2", purchaseInfo.StoreType);
                sfsSend.PutUtfString("3", purchaseInfo.ProductID);
                // The receipt or signed data is encrypted through NetworkManager before being sent
                // as bytes.
                sfsSend.PutByteArray("4", NonCreateSingleton<NetworkManager>.Instance.GetEncrypterWithKeyIv(purchaseInfo.ReceiptORSignedData));
                sfsSend.PutUtfString("5", purchaseInfo.Signature);

                Protocol.BUY_DIA_SHOP_DIA.Send(sfsSend);
            }
        }
        else
        {
            SFSObject sfsSend = SFSObject.NewInstance();
            sfsSend.PutInt("1", purchaseInfo.ShopIndex);
            sfsSend.PutByte("2", purchaseInfo.StoreType);
            sfsSend.PutUtfString("3", purchaseInfo.ProductID);
            sfsSend.PutByteArray("4", NonCreateSingleton<NetworkManager>.Instance.GetEncrypterWithKeyIv(purchaseInfo.ReceiptORSignedData));

            Protocol.BUY_DIA_SHOP_DIA.Send(sfsSend);
        }
    }

    /// <summary>
    /// 결제 완료되면 인앱 결제 정보 저장
    /// </summary>
    /// <param name="info"></param>
	public void InAppPurchaseSave( IAPPurchaseInfo info )
	{
		try
		{
			// Reloads the file before editing so entries already on disk are merged rather than
			// overwritten by memory.
			PurchaseSaveData data = BinarySerializeHelper.DeserializeBinary<PurchaseSaveData>( Application.temporaryCachePath + "/" + PurchaseSaveFileName );
			if( data != null )
			{
				purchaseSaveData = data;
			}

			//초기화
			if( info == null )
			{
				// A null info clears the current login's pending receipt once the server has
				// answered.
				if( purchaseSaveData.PurchaseDic.ContainsKey( NonCreateSingleton<LoginManager>.Instance.LoginID ) )
				{
					purchaseSaveData.PurchaseDic.Remove( NonCreateSingleton<LoginManager>.Instance.LoginID );
				}
			}
			else
			{
				// An entry that already exists is kept. A second receipt for the same login is not
				// stored until the first one is cleared.
				if( !purchaseSaveData.PurchaseDic.ContainsKey( NonCreateSingleton<LoginManager>.Instance.LoginID ) )
				{
					purchaseSaveData.PurchaseDic.Add( NonCreateSingleton<LoginManager>.Instance.LoginID, info );
				}
			}

			BinarySerializeHelper.SerializeBinary( Application.temporaryCachePath + "/" + PurchaseSaveFileName, purchaseSaveData );
		}
		catch( Exception err )
		{
			Constants.LogError( err.Message );
			Constants.LogError( err.StackTrace );
		}
	}

    /// <summary>
    /// 인앱 결제 로드
    /// </summary>
    public void InAppPurchaseLoad()
    {
        try
        {
            // A missing file gives null, and a new empty file is written in its place.
            purchaseSaveData = BinarySerializeHelper.DeserializeBinary<PurchaseSaveData>(Application.temporaryCachePath + "/" + PurchaseSaveFileName);
            if (purchaseSaveData == null)
            {
                purchaseSaveData = new PurchaseSaveData();
                BinarySerializeHelper.SerializeBinary(Application.temporaryCachePath + "/" + PurchaseSaveFileName, purchaseSaveData);
            }
            else
            {
                if( purchaseSaveData.PurchaseDic.ContainsKey( NonCreateSingleton<LoginManager>.Instance.LoginID ) )
                {
                    IAPPurchaseInfo info = purchaseSaveData.PurchaseDic[ NonCreateSingleton<LoginManager>.Instance.LoginID ];
                    if( info != null )
                    {
                        Constants.Log( info );
                        // Sends the pending receipt to the server again on every load, which
                        // retries any purchase that was never confirmed.
                        SendBuyShopItem( info );
                    }
                }
            }
        }
        catch (Exception err)
        {
            // Any read failure replaces the file with empty data, which drops every pending
            // receipt.
            purchaseSaveData = new PurchaseSaveData();
            BinarySerializeHelper.SerializeBinary(Application.temporaryCachePath + "/" + PurchaseSaveFileName, purchaseSaveData);

            Constants.LogError( err.Message );
            Constants.LogError( err.StackTrace );
        }
    }

	#region Network Events

	/// <summary>
	/// 상품 구입 요청
	/// </summary>
	/// <param name="isSuccess"></param>
	/// <param name="sfsObject"></param>
	/// <param name="rCode"></param>
	private void onBuyDiaProductID( bool isSuccess, SFSObject sfsObject, ResultCode rCode )
	{
		if( isSuccess )
		{
			// The server returns the store product ID for the requested shop index.
			string productID = sfsObject.GetUtfString( "1" );

			// 인앱 정보 확인 후 요청
			if( sendInAppPurchase( productID ) )
			{

			}
			else
			{
				//로딩 UI(돼지) 닫기
				GlobalLoadingPig.Show( false );
			}
		}
		else
		{
			// On failure the server's result message is shown and no store purchase starts.
			MessageBoxUIManager.ShowOK( rCode.Message );
		}
	}

	/// <summary>
	/// In App Purchase 탑재
	/// </summary>
	private bool sendInAppPurchase( string productID )
	{
		// Both failures return false so the caller can close the loading UI, since no store
		// callback will come.
		if( string.IsNullOrEmpty( productID ) )
		{
			Constants.LogError( "productID is Null" );
			return false;
		}

		if( InAppPurchaseManager.Instance == null )
		{
			Constants.LogError( "Manager is Null" );
			return false;
		}

		InAppPurchaseManager.Instance.purchaseConsumableProduct( productID );
		return true;
	}

	/// <summary>
	/// InApp 요청 완료된 상태
	/// </summary>
	private void onReceivedPurchaseInfo( IAPPurchaseInfo purchaseInfo )
	{
		//로딩 UI(돼지) 닫기
		GlobalLoadingPig.Show( false );

		//다이아 충전 완료
		if( purchaseInfo == null )
		{
			Constants.LogError( "상품 정보가 없습니다!!" );
			return;
		}

		//구입 취소
		if( !purchaseInfo.IsSucceed )
		{
			// A cancelled or failed store purchase shows a notice and stores nothing.
			LocalUtil.ShowNotice( E_LocalizeKey.A888 );
			return;
		}

		// The store result has no shop index, so it is copied from the item saved in
		// SendBuyProductID.
		purchaseInfo.ShopIndex = shopItem.shop_index;

		Constants.Log( purchaseInfo );

		//아이템 구입 요청
		InAppPurchaseSave( purchaseInfo );
		// Saving and then loading sends the receipt through the same path as a startup retry, so
		// the file holds it until the server answers.
		InAppPurchaseLoad();
	}

	private void onResponseBuyDiaShopDia( bool isSuccess, SFSObject sfsObject, ResultCode rCode )
	{
		if( isSuccess )
		{
			int diaCount = 0;
			if( sfsObject.ContainsKey( "1" ) )
			{
				// IAP 보상 다이아 처리 
				int nUpdateDia = sfsObject.GetInt( "1" );
				// The gain is the server total minus the local total. For example, 1500 from the
				// server against 1000 locally gives 500, which is shown in the message below.
				diaCount = nUpdateDia - SaveDataManager.Instance.SaveData.Dia;
				SaveDataManager.Instance.SaveData.Dia = nUpdateDia;
			}

			if( sfsObject.ContainsKey( "2" ) )
			{
				//첫번째 갱신인 경우
				bool isReceiveDiaShopFirst = sfsObject.GetByte( "2" ) == 1;
				if( isReceiveDiaShopFirst )
				{
					LocalUtil.ShowNotice( E_LocalizeKey.A1125 );

					//데일리 체크 정보 갱신
					NonCreateSingleton<DailyCheckManager>.Instance.SetReceiveDiaShopFirst( true );
				}
			}

			if( sfsObject.ContainsKey( "3" ) == true )
			{
				//남은 날짜
				short divisionRemainDays = sfsObject.GetShort( "3" );
				if( NonCreateSingleton<DailyCheckManager>.Instance != null )
				{
					NonCreateSingleton<DailyCheckManager>.Instance.DivisionRemainDays = divisionRemainDays;
				}
			}

			if( sfsObject.ContainsKey( "4" ) == true )
			{
				//누적 구입 금액
				int divisionDia = sfsObject.GetInt( "4" );
				if( NonCreateSingleton<DailyCheckManager>.Instance != null )
				{
					NonCreateSingleton<DailyCheckManager>.Instance.DivisionDia = divisionDia;
				}
			}

            if (sfsObject.ContainsKey("5") == true)
            {
                // 시즌 전용 의상 자동 지급
                short seasonNo = sfsObject.GetShort("5");
                // Keys "6" and "7" are read only when "5" is present, as one group describing the
                // season costume.
                int seasonSetID = sfsObject.GetInt("6");
                long seasonExpireDT = sfsObject.GetLong( "7" );

                updateSeason( seasonNo, seasonSetID, seasonExpireDT );

                //안내 메세지 출력
                ShopItem info = NonCreateSingleton<ItemDataManager>.Instance.GetSeasonCostume();
                TouchNoticeUIManager.ShowDescriptionNotice( LocalUtil.ToText( E_LocalizeKey.A1141, info.Name ) );
            }

			// A zero or negative difference shows no message.
			if( diaCount > 0 )
			{
				MessageBoxUIManager.ShowOK( LocalUtil.ToText( E_LocalizeKey.A692, diaCount ) );
			}

			//구매 데이터
			shopItem.SendPurchaseTracking();
        }
		else
		{
			MessageBoxUIManager.ShowOK( rCode.Message );
		}

		// Runs on both success and failure, so the saved receipt is cleared either way.
		InAppPurchaseSave( null );
	}

	private void updateSeason( short seasonNo, int seasonSetID, long seasonExpireDT )
	{
		// Skips the season update when no character or friend data exists.
		if( CharacterManager.Instance == null )
			return;

		if( CharacterManager.Instance.m_FriendData == null )
			return;

		CharacterManager.Instance.m_FriendData.UpdateSeason( seasonNo, seasonSetID, seasonExpireDT );
	}

	#endregion
}

/// <summary>
/// Holds the result of one in-app purchase: a success flag, a store type, a product ID, receipt or
/// signed data and a signature. Each richer constructor chains to the simpler one before it.
/// ShopIndex can be set afterwards, and ToString prints every field for logging.
/// </summary>
[System.Serializable]
public class IAPPurchaseInfo
{
	public readonly bool	IsSucceed;
	public readonly byte	StoreType;
	public readonly string	ProductID;
	public readonly string	ReceiptORSignedData;
	public readonly string	Signature;

	public IAPPurchaseInfo(bool IsSucceed)
	{
		this.IsSucceed = IsSucceed;
	}

	public IAPPurchaseInfo(bool IsSucceed, string productID) : this (IsSucceed)
	{
		// The store type is read from the NetworkManager singleton when the object is built, so a
		// later change there does not alter this record.
		StoreType = (byte)NonCreateSingleton<NetworkManager>.Instance.StoreType;
		ProductID = productID;
	}

	public IAPPurchaseInfo(bool IsSucceed, string productID, string receiptORSignedData, string signatrue_OR_Txid) : this(IsSucceed, productID)
	{
		ReceiptORSignedData = receiptORSignedData;
		Signature = signatrue_OR_Txid;
	}

	public int	ShopIndex
	{
		get; set;
	}
	
	public override string ToString ()
	{
		return "IsSucceed: " + IsSucceed + ", StoreType: " + StoreType + ", ProductID: " + ProductID + ", ReceiptORSignedData: " + ReceiptORSignedData + ", Signature: " + Signature + ", ShopIndex: " + ShopIndex;
	}
}

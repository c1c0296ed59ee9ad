// Plain stand-in for the Google Play billing plugin (GoogleIAB, GoogleIABManager and their data
// classes): a store where nothing is paid. Every purchase is declined as cancelled by the user,
// unless a test approves payments through the stand-in's own internal switch. Results arrive as
// the plugin's events on the main thread in a later frame, as on a device.
using System;
using System.Collections.Generic;
using UniRx;

namespace Prime31
{
	/// <summary>The plugin's JSON settings; only the choice of parser, which the stand-in does not need.</summary>
	public static class Json
	{
		public static bool useSimpleJson;
	}
}

public class GooglePurchase
{
	public string orderId;
	public string productId;
	public string developerPayload;
	public string originalJson;
	public string signature;

	public override string ToString()
	{
		return string.Format("<GooglePurchase> orderId: {0}, productId: {1}, developerPayload: {2}", orderId, productId, developerPayload);
	}
}

public class GoogleSkuInfo
{
	public string productId;

	public override string ToString() { return "<GoogleSkuInfo> productId: " + productId; }
}

public static class GoogleIABManager
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { Later(() => queryInventorySucceededEvent?.Invoke(purchases, skus)); }
	internal static void QueryInventoryFailed(string error) { Later(() => queryInventoryFailedEvent?.Invoke(error)); }
	internal static void PurchaseSucceeded(GooglePurchase purchase) { Later(() => purchaseSucceededEvent?.Invoke(purchase)); }
	internal static void PurchaseFailed(string error, int response) { Later(() => purchaseFailedEvent?.Invoke(error, response)); }
	internal static void ConsumePurchaseSucceeded(GooglePurchase purchase) { Later(() => consumePurchaseSucceededEvent?.Invoke(purchase)); }
	internal static void ConsumePurchaseFailed(string error) { Later(() => consumePurchaseFailedEvent?.Invoke(error)); }

	static void Later(Action action) { MainThreadDispatcher.Post(action); }

	/// <summary>Forgets the listeners, as a new run of the game starts with none (a test's fresh engine).</summary>
	internal static void Reset()
	{
		queryInventorySucceededEvent = null;
		queryInventoryFailedEvent = null;
		purchaseSucceededEvent = null;
		purchaseFailedEvent = null;
		consumePurchaseSucceededEvent = null;
		consumePurchaseFailedEvent = null;
	}
}

public static class GoogleIAB
{
	/// <summary>Billing response codes of the store.</summary>
	const int ResponseUserCanceled = 1;
	const int ResponseDeveloperError = 5;

	static bool initialized;
	static int orderCount;
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	/// <summary>
	/// Off by default: the store declines every payment. Only a test turns it on, to see the
	/// game's handling of a completed purchase.
	/// </summary>
	internal static bool PaymentsApproved { get; set; }

	/// <summary>A store as a new run of the game finds it: not set up, nothing owned, payments declined, no listeners.</summary>
	internal static void Reset()
	{
		initialized = false;
		PaymentsApproved = false;
		owned.Clear();
		GoogleIABManager.Reset();
	}

	public static void init(string publicKey)
	{
		initialized = true;
	}

	public static void setAutoVerifySignatures(bool shouldVerify)
	{
	}

	/// <summary>Answers the purchases owned and not yet consumed; the stand-in store has no product details.</summary>
	public static void queryInventory(string[] skus)
	{
		if (!initialized) { GoogleIABManager.QueryInventoryFailed("Billing service is not set up: call init first"); return; }
		GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(owned), new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (!initialized || string.IsNullOrEmpty(sku)) { GoogleIABManager.PurchaseFailed("Billing service is not set up or the product is empty", ResponseDeveloperError); return; }
		if (!PaymentsApproved) { GoogleIABManager.PurchaseFailed("User canceled the purchase: no payment was made", ResponseUserCanceled); return; }
		var purchase = new GooglePurchase
		{
			orderId = "standin." + (++orderCount),
			productId = sku,
			developerPayload = developerPayload,
			signature = "",
		};
		purchase.originalJson = System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, object>
		{
			{ "orderId", purchase.orderId }, { "productId", sku }, { "developerPayload", developerPayload },
		});
		owned.Add(purchase);
		GoogleIABManager.PurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = owned.Find(p => p.productId == sku);
		if (purchase == null) { GoogleIABManager.ConsumePurchaseFailed("Item not owned: " + sku); return; }
		owned.Remove(purchase);
		GoogleIABManager.ConsumePurchaseSucceeded(purchase);
	}
}

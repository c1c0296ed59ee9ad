/*
 * Runs consumable in-app purchases through the Google billing plugin as a scene singleton. Start
 * subscribes to the plugin's inventory, purchase and consume events, then initializes billing. A
 * purchase request stores the product id and queries inventory for it. Owned purchases are
 * consumed first and a consume result then buys the stored id; otherwise the id is bought at once.
 * Outcomes reach callers through onReceivedPurchaseInfo. The handlers share productID and
 * isConsumeable, which are cleared after each outcome.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class InAppPurchaseManager : MonoBehaviour
{
    private const string CONSUMABLE_PAYLOAD = "consume";
    private const string NON_CONSUMABLE_PAYLOAD = "nonconsume";
    private static InAppPurchaseManager instance;

    public static InAppPurchaseManager Instance
    {
        get
        {
            // Only logs, then still returns null when read before any Awake has run; the last
            // object to run Awake becomes the instance.
            if (instance == null) Constants.Log("InAppPurchaseManager Instance is NULL");
            return instance;
        }
    }

    /// <summary>
    /// Receives false on any failure, or true with product id, receipt JSON and signature on
    /// success.
    /// </summary>
    public Action<IAPPurchaseInfo> onReceivedPurchaseInfo { get; set; }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Handlers are attached before init and before any query, so the first inventory result
        // reaches them.
        GoogleIABManager.queryInventorySucceededEvent += onInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent += onInventoryFailed;
        GoogleIABManager.purchaseSucceededEvent += onPurchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent += onPurchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent += onConsumePurchaseSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent += onConsumePurchaseFailed;

        init();
    }

    private void init()
    {
        Prime31.Json.useSimpleJson = true;
        GoogleIAB.setAutoVerifySignatures(false);

        GoogleIAB.init(null);
    }

    private void requestProductData(string productID)
    {
        // Queries only this one id; onInventorySucceeded decides between consuming and buying.
        GoogleIAB.queryInventory(new[] { productID });
    }

    private string productID;
    private bool isConsumeable;

    // Useable in managed game. 
    // SKU stands for Stock-Keeping Unit for Managed products
    public void purchaseConsumableProduct(string productID)
    {
        if (string.IsNullOrEmpty(productID))
        {
            // An empty id reports failure at once and leaves stored state unchanged.
            Constants.LogError("ProduntID is Null");
            CustomUtils.Execute(onReceivedPurchaseInfo, new IAPPurchaseInfo(false));
            return;
        }

        Constants.LogError("productID = ", productID);
        // Stored for the inventory and consume callbacks; a second call before they finish
        // overwrites it.
        this.productID = productID;

        requestProductData(productID);
    }

    // Only in ios. Not in use in Android
    private Action<string> _purchaseRestorationAction; 
    public void restoreCompletedTransactions(Action<string> completionHandler)
    {
        _purchaseRestorationAction = completionHandler;
    }

    private void onInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Constants.LogError("InventorySucceeded");

        // Here true means owned purchases must be consumed before buying again. Example: two owned
        // purchases start two consumes; the first consume callback buys productID and clears it,
        // so the second only resets.
        isConsumeable = purchases.Count > 0;

        if (isConsumeable)
        {
            for (int i = 0; i < purchases.Count; i++)
            {
                Constants.LogError(purchases[i]);
                GoogleIAB.consumeProduct(purchases[i].productId);
            }
        }
        else if (!string.IsNullOrEmpty(productID))
        {
            // Nothing is owned, so the product is bought straight away.
            Constants.LogError(productID);
            GoogleIAB.purchaseProduct(productID, CONSUMABLE_PAYLOAD);
        }
    }

    private void onInventoryFailed(string error)
    {
        Constants.LogError("fetching prouduct data failed: ", error);

        // Cleared so no later consume callback starts a purchase.
        isConsumeable = false;
        productID = null;
        CustomUtils.Execute(onReceivedPurchaseInfo, new IAPPurchaseInfo(false));
    }

    private void onPurchaseSucceeded(GooglePurchase purchase)
    {
        Constants.LogError("purchase Succeeded: ", purchase);

        CustomUtils.Execute(onReceivedPurchaseInfo, new IAPPurchaseInfo(true, purchase.productId,
            purchase.originalJson, purchase.signature));

        // Cleared before consuming, so the resulting consume callback resets state without buying
        // again.
        isConsumeable = false;
        productID = null;
        GoogleIAB.consumeProduct(purchase.productId);
    }

    private void onPurchaseFailed(string error, int response)
    {
        Constants.LogError("purchase failed: ", error, ", response = ", response);

        isConsumeable = false;
        productID = null;
        CustomUtils.Execute(onReceivedPurchaseInfo, new IAPPurchaseInfo(false));
    }

    private void onConsumePurchaseSucceeded(GooglePurchase purchase)
    {
        Constants.LogError("ConsumePurchase Succeeded: ", purchase);

        // Only a consume started by onInventorySucceeded, with an id still stored, leads to a
        // purchase.
        if (isConsumeable && !string.IsNullOrEmpty(productID))
        {
            GoogleIAB.purchaseProduct(productID, CONSUMABLE_PAYLOAD);
        }
        isConsumeable = false;
        productID = null;
    }

    private void onConsumePurchaseFailed(string error)
    {
        Constants.LogError("ConsumePurchase failed: ", error);

        // We can still continue purchase product
        if (isConsumeable && !string.IsNullOrEmpty(productID))
        {
            GoogleIAB.purchaseProduct(productID, CONSUMABLE_PAYLOAD);
        }
        // Reset on failure as well, so the next request starts from clean state.
        isConsumeable = false;
        productID = null;
    }
}

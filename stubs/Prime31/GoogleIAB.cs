// Stand-in for Prime31's Google in-app billing plug-in. No store is reached: billing is reported
// supported, the inventory holds no purchase, and every purchase is answered unpaid. Answers
// arrive as events on a later frame, as the store's do. Only a test's own call makes a purchase
// succeed (PurchaseSucceededForTest, visible to the tests alone).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePurchase
{
    public string productId;
    public override string ToString() { return "<GooglePurchase> productId: " + productId; }
}

public class GoogleSkuInfo
{
    public string productId;
    public override string ToString() { return "<GoogleSkuInfo> productId: " + productId; }
}

public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void RaiseBillingSupported() { billingSupportedEvent?.Invoke(); }

    internal static void RaiseInventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        queryInventorySucceededEvent?.Invoke(purchases, skus);
    }

    internal static void RaisePurchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }

    /// <summary>For tests only: the store answers that the product was paid for.</summary>
    internal static void PurchaseSucceededForTest(string productId)
    {
        purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = productId });
    }
}

public static class GoogleIAB
{
    /// <summary>The store's response code for a purchase the user did not pay.</summary>
    public const int ResultUserCanceled = 1;

    public static void init(string publicKey)
    {
        EngineHost.RunNextFrame(GoogleIABManager.RaiseBillingSupported);
    }

    public static void queryInventory(string[] skus)
    {
        List<GoogleSkuInfo> info = skus.Select(s => new GoogleSkuInfo { productId = s }).ToList();
        EngineHost.RunNextFrame(() => GoogleIABManager.RaiseInventory(new List<GooglePurchase>(), info));
    }

    public static void setAutoVerifySignatures(bool shouldVerify) { }

    public static void purchaseProduct(string sku)
    {
        EngineHost.RunNextFrame(() => GoogleIABManager.RaisePurchaseFailed("purchase of " + sku + " not paid", ResultUserCanceled));
    }
}

namespace Prime31
{
    public static class Utils
    {
        public static void logObject(object obj)
        {
            if (obj is System.Collections.IEnumerable items)
                foreach (object item in items) Debug.Log(item);
            else Debug.Log(obj);
        }
    }
}

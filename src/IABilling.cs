/*
 * Handles Google Play in-app billing through the GoogleIAB plugin. The plugin reports results back
 * through static GoogleIABManager events. Awake starts billing with the license key, and OnEnable
 * subscribes the static handlers below. The supported-billing handler then queries the inventory,
 * which sets IsAkarusPurchased. PurchaseAkarus starts a purchase, and a successful purchase of
 * that SKU unlocks the car through PlayerCarSelection. State lives in static fields, so every
 * IABilling instance shares one billing status and purchase flag.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 *	Handles billing functions with Prime31's methods
 *	Advance this script to perform different store functions
 */
public class IABilling : MonoBehaviour
{

    /// <summary>
    /// Passed to GoogleIAB.init in Awake, which leads to either billingSupportedEvent or
    /// billingNotSupportedEvent.
    /// </summary>
    internal const string publicKey =
        "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";


    #region Akarus

    /// <summary>
    /// Compared with purchase.productId in both the inventory and purchase handlers, so it must
    /// match the entry in ProductSkus.
    /// </summary>
    internal const string skuBuyAkarus = "buy_akarus";

    #endregion

    private static IABilling instance;

    /// <summary>
    /// SKUs whose details and purchases are requested from queryInventory once billing is reported
    /// as supported.
    /// </summary>
    internal static readonly string[] ProductSkus = new string[]
    {
        "buy_akarus"
    };

    /// <summary>
    /// Stays false until BillingSupportedEvent sets it, so a purchase attempted before that answer
    /// arrives is ignored.
    /// </summary>
    internal static bool isBillingSupported;

    #region Properties

    /// <summary>
    /// Set from the inventory query and forced true by a successful purchase; it stays false until
    /// one of those events arrives.
    /// </summary>
    internal static bool IsAkarusPurchased { get; private set; }

    /// <summary>
    /// Returns the IABilling already in the scene, or adds one to a new GameObject, whose Awake
    /// then calls init.
    /// </summary>
    internal static IABilling Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(IABilling)) as IABilling;

                if (instance == null)
                {
                    GameObject go = new GameObject("IABilling");
                    instance = go.AddComponent<IABilling>();
                }
            }

            return instance;
        }
    }
    #endregion

    /// <summary>
    /// Unity runs Awake before OnEnable, so init is requested before the event handlers are
    /// subscribed.
    /// </summary>
    private void Awake()
    {
        GoogleIAB.init(publicKey);
    }

    #region Event Subscriptions

    private void OnEnable()
    {
        ToggleEvents(true);
    }

    private void OnDisable()
    {
        ToggleEvents(false);
    }

    /// <summary>
    /// The handlers are static, so the subscriptions are shared by all instances. Each += has a
    /// matching -=, so disabling detaches every handler. Without the matching removal, an enable
    /// after a disable would subscribe the same handler twice, and it would then run twice per
    /// event.
    /// </summary>
    private static void ToggleEvents(bool toggle)
    {
        if (toggle)
        {
            //Add Events
            GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += PurchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent;
        }
        else
        {
            //Remove Events
            GoogleIABManager.billingSupportedEvent -= BillingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= BillingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= PurchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent -= ConsumePurchaseFailedEvent;
        }
    }
    #endregion

    #region IAB Functions
    //Starts the purchase of the Akarus product if billing is supported.
    internal void PurchaseAkarus()
    {
        // Returns without any feedback while billing is unsupported or not yet confirmed.
        if (!isBillingSupported) return;
        GoogleIAB.purchaseProduct(skuBuyAkarus);
    }
    #endregion

    #region IAB Events
    private static void BillingSupportedEvent()
    {
        Debug.Log("billingSupportedEvent");

        // This is the only place the flag becomes true, and the inventory query that fills
        // IsAkarusPurchased is started from here.
        isBillingSupported = true;
        GoogleIAB.queryInventory(ProductSkus);
        GoogleIAB.setAutoVerifySignatures(true);
    }

    private static void BillingNotSupportedEvent(string error)
    {
        Debug.Log("billingNotSupportedEvent: " + error);
        isBillingSupported = false;
    }

    private static void QueryInventorySucceededEvent(List<GooglePurchase> purchases,
        List<GoogleSkuInfo> skus)
    {
        Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
        Prime31.Utils.logObject(purchases);
        Prime31.Utils.logObject(skus);

        //Find out which products is purchased
        foreach (GooglePurchase purchase in purchases)
        {
            IsAkarusPurchased = purchase.productId == skuBuyAkarus;
        }

        Debug.Log("Is akarus purchased? " + IsAkarusPurchased);
    }

    /// <summary>
    /// This and the remaining failure and consume handlers only log, so IsAkarusPurchased keeps
    /// whatever value it last had.
    /// </summary>
    private static void QueryInventoryFailedEvent(string error)
    {
        Debug.Log("queryInventoryFailedEvent: " + error);
    }

    private static void PurchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        Debug.Log("purchaseCompleteAwaitingVerificationEvent");
    }

    private static void PurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("purchaseSucceededEvent: " + purchase);

        // Only this SKU changes state; a purchase of any other product id is just logged.
        if (purchase.productId == skuBuyAkarus)
        {
            IsAkarusPurchased = true;
            PlayerCarSelection.Instance.PurchaseAkarus();
        }
    }

    private static void PurchaseFailedEvent(string error, int response)
    {
        Debug.Log("purchaseFailedEvent: " + error + ", response: " + response);
    }

    private static void ConsumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);
    }

    private static void ConsumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error);
    }
    #endregion
}

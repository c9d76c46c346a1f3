/*
 * Static wrapper around OpenIAB billing state. A successful inventory query caches the inventory.
 * Price and ownership lookups are answered from that cache, and ShopManager is told when any
 * purchase exists. Before an inventory is cached, lookups return null or false.
 */
using UnityEngine;
using OnePF;

public class PurchasesManager : MonoBehaviour
{
    public delegate void PurchasesAction();
    /// <summary>
    /// Callback run by OnPurchaseSucceded when a purchase succeeds.
    /// </summary>
    static PurchasesAction purchases_action = null;

    private static Inventory _inventory;
    
    private static bool Restored = false;

    private static bool Initialized = false;
    
    public static string GetPrice(string sku)
    {
       
        // Returns null unless Initialized is set and an inventory has been cached.
        if (Initialized)
        {
            if (_inventory != null)
            {
                SkuDetails skuDetails = _inventory.GetSkuDetails(sku);
                return skuDetails.Price;
            }
            return null;
        }
        else
        {
            return null;
        }
    }

    public static void BuyProduct(string sku, PurchasesAction action) {
       
    }
    
    /// <summary>
    /// Reports false until an inventory query has succeeded.
    /// </summary>
    public static bool IsProductPurchased(string sku)
    {
        if (_inventory != null)
            return _inventory.HasPurchase(sku);
        else
            return false;
    }
    
    public static void RestorePurchases()
    {
        // Asks OpenIAB to restore transactions only when Initialized is set and Restored is not.
        if (!Restored && Initialized)
        {
            OpenIAB.restoreTransactions();
        }
    }
    
    public static void Init()
    {
    }

    private bool VerifyDeveloperPayload(string developerPayload)
    {
        return true;
    }

    
    private static void OnBillingSupported()
    {
    }
    
    private static void OnBillingNotSupported(string error)
    {
    }

    private static void OnQueryInventorySucceeded(OnePF.Inventory inventory)
    {
        // A null inventory is ignored, so any previously cached inventory stays in use.
        if(inventory != null)
        {
            _inventory = inventory;
            // Any existing purchase in the inventory marks ShopManager as having an in-app
            // purchase.
            if (_inventory.GetAllPurchases().Count > 0)
                ShopManager.HasSomeInAppPurchaseDone = true;
        }
    }

    private static void OnQueryInventoryFailed(string error)
    {
    }

    private static void OnPurchaseSucceded(OnePF.Purchase purchase)
    {
        // The stored action runs only when one is set, but the purchase flag below is set either
        // way.
        if (purchases_action != null)
            purchases_action.Invoke();

        ShopManager.HasSomeInAppPurchaseDone = true;
    }

    private static void OnPurchaseFailed(int errorCode, string error)
    {
    }

    private static void OnConsumePurchaseSucceeded(OnePF.Purchase purchase)
    {
    }

    private static void OnConsumePurchaseFailed(string error)
    {
    }

    public static void OnTransactionRestored(string sku)
    {
    }

    private static void OnRestoreSucceeded()
    {
    }

    private static void OnRestoreFailed(string error)
    {
    }
}

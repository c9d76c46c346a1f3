/*
 * Connects the game's shop to Android in-app billing: it registers a fixed list of product SKUs,
 * listens for billing events and turns each successful result into coins, skins or the full
 * version. init adds the products and listeners and calls loadStore; a successful billing setup
 * requests product details, and a successful retrieval replays owned items through UpdateStoreData
 * and sets _isInited. Coin packs take two steps: a purchase event only asks for a consume, and the
 * coins are credited only when the consume event arrives. All state is static, and ListnersAdded
 * and _isInited decide what a repeated init call does.
 */
using UnityEngine;
using UnionAssets.FLE;
using System.Collections.Generic;

public class GooglePlayInAppManager : MonoBehaviour {

    /// <summary>
    /// Set at the end of the first init, so later init calls don't register the products and event
    /// listeners a second time.
    /// </summary>
    private static bool ListnersAdded = false;

	/// <summary>
	/// True only after billing setup and product retrieval have both succeeded; nothing in this
	/// class sets it back to false.
	/// </summary>
	private static bool _isInited = false;


    private static Dictionary<string, int> _consupables;
    private static Dictionary<string, int> _nonconsupables;

	
	/// <summary>
	/// The first call registers products and listeners and then loads the store. Later calls only
	/// call loadStore again, and only while _isInited is still false.
	/// </summary>
	public static void init()  {
		
		if(ListnersAdded) {
			if(! _isInited) {
				AndroidInAppPurchaseManager.instance.loadStore();
			}
			return;
		}


        // Add all your products exemple below
        AndroidInAppPurchaseManager.instance.addProduct("140coins");
        AndroidInAppPurchaseManager.instance.addProduct("800coins");
        AndroidInAppPurchaseManager.instance.addProduct("1700coins");
        AndroidInAppPurchaseManager.instance.addProduct("4500");
        AndroidInAppPurchaseManager.instance.addProduct("skin.groovy");
        AndroidInAppPurchaseManager.instance.addProduct("skin.sigmund");
        AndroidInAppPurchaseManager.instance.addProduct("skin.space");
        AndroidInAppPurchaseManager.instance.addProduct("skin.speedy");
        AndroidInAppPurchaseManager.instance.addProduct("special.offer");
        AndroidInAppPurchaseManager.instance.addProduct("full.version");



        // The listeners are registered before loadStore is called, so the setup result has a
        // handler when it arrives.
        AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnProductPurchased);
        AndroidInAppPurchaseManager.instance.addEventListener("on_product_consumed", OnProductConsumed);
        AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);
		

        AndroidInAppPurchaseManager.instance.loadStore();
        ListnersAdded = true;
	}

    public static void purchase(string SKU) {
        AndroidInAppPurchaseManager.instance.purchase(SKU);
    }

    public static void consume(string SKU) {
        AndroidInAppPurchaseManager.instance.consume(SKU);
    }

    /// <summary>
    /// Reads the local inventory, which holds data only after product retrieval has finished.
    /// </summary>
    public static bool isPurchased(string SKU)
    {
        return AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(SKU);
    }
	
	
	public static bool isInited {
		get {
			return _isInited;
		}
	}

    /// <summary>
    /// Handles a successful purchase by SKU. Coin SKUs are only consumed here, because their coins
    /// are granted in OnProcessingConsumeProduct. A skin unlock sends SetSkinAvailable, persists
    /// the matching flag, selects the skin and then reports the achievement, the analytics event
    /// and the sound. An unmatched SKU only sets the purchase flag.
    /// </summary>
    private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        // Set before the switch, so it is set for every successful purchase, including SKUs that
        // no case matches.
        ShopManager.HasSomeInAppPurchaseDone = true;

        switch (purchase.SKU)
        {
            case "140coins":
                GooglePlayInAppManager.consume("140coins");
                break;

            case "800coins":
                GooglePlayInAppManager.consume("800coins");
                break;

            case "1700coins":
                GooglePlayInAppManager.consume("1700coins");
                break;

            case "4500":
                GooglePlayInAppManager.consume("4500");
                break;

            case "skin.groovy":
                ShopManager.main.SendMessage("SetSkinAvailable", (int)ShopManager.Skins.Groovy);
                SPlayerPrefs.SetInt("SkinGroovy", 1);
                SPlayerPrefs.Save();
                ShopManager.main.ChooseSkin((int)ShopManager.Skins.Groovy);
                GooglePlayManager.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID");

                AnalyticsTracker.Instance.ShopItemBought(AnalyticsTracker.ShopItemTypes.Skin, "groovy");

                SoundManager.main.PlayBuySkin();
                break;

            case "skin.speedy":
                ShopManager.main.SendMessage("SetSkinAvailable", (int)ShopManager.Skins.Speedy);
                SPlayerPrefs.SetInt("SkinSpeedy", 1);
                SPlayerPrefs.Save();
                ShopManager.main.ChooseSkin((int)ShopManager.Skins.Speedy);
                GooglePlayManager.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID");

                AnalyticsTracker.Instance.ShopItemBought(AnalyticsTracker.ShopItemTypes.Skin, "speedy");

                SoundManager.main.PlayBuySkin();
                break;

            case "skin.sigmund":
                ShopManager.main.SendMessage("SetSkinAvailable", (int)ShopManager.Skins.Sigmund);
                SPlayerPrefs.SetInt("SkinSigmund", 1);
                SPlayerPrefs.Save();
                ShopManager.main.ChooseSkin((int)ShopManager.Skins.Sigmund);
                GooglePlayManager.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID");

                AnalyticsTracker.Instance.ShopItemBought(AnalyticsTracker.ShopItemTypes.Skin, "sigmund");

                SoundManager.main.PlayBuySkin();
                break;

            case "skin.space":
                ShopManager.main.SendMessage("SetSkinAvailable", (int)ShopManager.Skins.Space);
                SPlayerPrefs.SetInt("SkinSpace", 1);
                SPlayerPrefs.Save();
                ShopManager.main.ChooseSkin((int)ShopManager.Skins.Space);
                GooglePlayManager.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID");

                AnalyticsTracker.Instance.ShopItemBought(AnalyticsTracker.ShopItemTypes.Skin, "space_money");

                SoundManager.main.PlayBuySkin();
                break;

            case "special.offer":
                // The bundle unlocks Groovy, Speedy and Space but not Sigmund, and it selects
                // Speedy. All three flags are written first and saved with a single Save call, and
                // then the special-offer buttons are swapped to show it as sold.
                ShopManager.main.SendMessage("SetSkinAvailable", (int)ShopManager.Skins.Groovy);
                SPlayerPrefs.SetInt("SkinGroovy", 1);
                ShopManager.main.SendMessage("SetSkinAvailable", (int)ShopManager.Skins.Speedy);
                SPlayerPrefs.SetInt("SkinSpeedy", 1);
                ShopManager.main.SendMessage("SetSkinAvailable", (int)ShopManager.Skins.Space);
                SPlayerPrefs.SetInt("SkinSpace", 1);
                ShopManager.main.ChooseSkin((int)ShopManager.Skins.Speedy);
                SPlayerPrefs.Save();
                ShopManager.main.specialOfferBuyButton.SetActive(false);
                ShopManager.main.specialOfferSoldButton.SetActive(true);
                GooglePlayManager.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID");

                AnalyticsTracker.Instance.ShopItemBought(AnalyticsTracker.ShopItemTypes.Special, "special_offer");

                SoundManager.main.PlayBuySkin();
                break;

            // Any persisting for this item is left to FullVersionBought, because this case writes
            // no SPlayerPrefs flag itself.
            case "full.version":
                ShopManager.main.FullVersionBought(true);

                AnalyticsTracker.Instance.ShopItemBought(AnalyticsTracker.ShopItemTypes.Special, "starter_pack");

                SoundManager.main.PlayBuySkin();
                break;
        }
    }

    /// <summary>
    /// Credits coins once Google confirms a consume. The amount matches the SKU: for example,
    /// "800coins" leads to AddCoins(800) and an analytics event with "800". PlayBuyCoins runs after
    /// the switch, so it plays for any consumed SKU.
    /// </summary>
    private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
    {
        switch (purchase.SKU)
        {
            case "140coins":
                ShopManager.main.AddCoins(140);

                AnalyticsTracker.Instance.ShopItemBought(AnalyticsTracker.ShopItemTypes.CoinPack, "140");

                break;

            case "800coins":
                ShopManager.main.AddCoins(800);

                AnalyticsTracker.Instance.ShopItemBought(AnalyticsTracker.ShopItemTypes.CoinPack, "800");

                break;

            case "1700coins":
                ShopManager.main.AddCoins(1700);

                AnalyticsTracker.Instance.ShopItemBought(AnalyticsTracker.ShopItemTypes.CoinPack, "1700");

                break;

            case "4500":
                ShopManager.main.AddCoins(4500);

                AnalyticsTracker.Instance.ShopItemBought(AnalyticsTracker.ShopItemTypes.CoinPack, "4500");

                break;
        }

        SoundManager.main.PlayBuyCoins();
    }

    private static void OnProductPurchased(CEvent e)
    {
        // Rewards are granted only when isSuccess is true. The response is logged in every case.
        BillingResult result = e.data as BillingResult;
        if (result.isSuccess)
        {
            OnProcessingPurchasedProduct(result.purchase);
        }

        Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
    }

    private static void OnProductConsumed(CEvent e)
    {
        // Coins are credited only on a successful consume, so a failed consume grants nothing.
        BillingResult result = e.data as BillingResult;
        if (result.isSuccess)
        {
            OnProcessingConsumeProduct(result.purchase);
        }

        Debug.Log("Cousume Responce: " + result.response.ToString() + " " + result.message);
    }

    private static void OnBillingConnected(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        // The listener is removed as soon as the setup event arrives, so this handler runs once
        // for each time it is registered.
        AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);

        if (result.isSuccess)
        {
            // The retrieval listener is added just before the request, so its result goes to
            // OnRetrieveProductsFinised.
            AndroidInAppPurchaseManager.instance.addEventListener("on_retrieve_produc_finished", OnRetrieveProductsFinised);
            AndroidInAppPurchaseManager.instance.retrieveProducDetails();
        }
        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);

    }

    private static void OnRetrieveProductsFinised(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        // The listener is removed as in OnBillingConnected. _isInited is set only when retrieval
        // succeeds, so a failed retrieval leaves init free to call loadStore again.
        AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished", OnRetrieveProductsFinised);

        if (result.isSuccess)
        {
             UpdateStoreData();
			_isInited = true;
        }
    }

    /// <summary>
    /// Restores ownership from the retrieved inventory. Owned coin SKUs are consumed, and the coins
    /// are then credited through OnProductConsumed. Each owned skin calls ChooseSkin, so the last
    /// owned item in check order ends up selected: owning groovy and space selects Space, and
    /// owning special.offer then selects Speedy. Unlike the purchase path, no achievement,
    /// analytics or sound is triggered here.
    /// </summary>
    private static void UpdateStoreData()
    {
        foreach (GoogleProductTemplate p in AndroidInAppPurchaseManager.instance.inventory.products)
        {
            Debug.Log("Loaded product: " + p.title);
        }

        // Any purchase in the inventory marks the player as a buyer, whether or not a check below
        // matches it.
        if (AndroidInAppPurchaseManager.instance.inventory.purchases.Count > 0)
        {
            ShopManager.HasSomeInAppPurchaseDone = true;
        }

        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased("140coins"))
        {
            GooglePlayInAppManager.consume("140coins");
        }

        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased("800coins"))
        {
            GooglePlayInAppManager.consume("800coins");
        }

        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased("1700coins"))
        {
            GooglePlayInAppManager.consume("1700coins");
        }

        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased("4500"))
        {
            GooglePlayInAppManager.consume("4500");
        }

        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased("skin.groovy"))
        {
            ShopManager.main.SendMessage("SetSkinAvailable", (int)ShopManager.Skins.Groovy);
            SPlayerPrefs.SetInt("SkinGroovy", 1);
            SPlayerPrefs.Save();
            ShopManager.main.ChooseSkin((int)ShopManager.Skins.Groovy);
        }

        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased("skin.speedy"))
        {
            ShopManager.main.SendMessage("SetSkinAvailable", (int)ShopManager.Skins.Speedy);
            SPlayerPrefs.SetInt("SkinSpeedy", 1);
            SPlayerPrefs.Save();
            ShopManager.main.ChooseSkin((int)ShopManager.Skins.Speedy);
        }

        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased("skin.sigmund"))
        {
            ShopManager.main.SendMessage("SetSkinAvailable", (int)ShopManager.Skins.Sigmund);
            SPlayerPrefs.SetInt("SkinSigmund", 1);
            SPlayerPrefs.Save();
            ShopManager.main.ChooseSkin((int)ShopManager.Skins.Sigmund);
        }

        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased("skin.space"))
        {
            ShopManager.main.SendMessage("SetSkinAvailable", (int)ShopManager.Skins.Space);
            SPlayerPrefs.SetInt("SkinSpace", 1);
            SPlayerPrefs.Save();
            ShopManager.main.ChooseSkin((int)ShopManager.Skins.Space);
        }

        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased("special.offer"))
        {
            ShopManager.main.SendMessage("SetSkinAvailable", (int)ShopManager.Skins.Groovy);
            SPlayerPrefs.SetInt("SkinGroovy", 1);
            ShopManager.main.SendMessage("SetSkinAvailable", (int)ShopManager.Skins.Speedy);
            SPlayerPrefs.SetInt("SkinSpeedy", 1);
            ShopManager.main.SendMessage("SetSkinAvailable", (int)ShopManager.Skins.Space);
            SPlayerPrefs.SetInt("SkinSpace", 1);
            ShopManager.main.ChooseSkin((int)ShopManager.Skins.Speedy);
            SPlayerPrefs.Save();
        }

        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased("full.version"))
        {
            ShopManager.main.FullVersionBought(true);
        }
    }
}

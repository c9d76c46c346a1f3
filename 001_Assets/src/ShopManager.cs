/*
 * Runs the in-game shop: it keeps skin unlocks, the chosen skin, upgrade levels, collected
 * cherries and lighters and the full-version flag in SPlayerPrefs, and mirrors them onto the tab,
 * button and marker objects wired in the inspector. Awake publishes the static main instance, and
 * Start restores every saved state into the UI before any purchase runs. Purchases either spend
 * Logic.main._money and persist it through SaveManager right away, or call
 * GooglePlayInAppManager.purchase with a store product id. When the store is not yet initialised,
 * a purchase call only starts init, so the player has to tap again. The tab switchers show one
 * group of objects at a time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour {
    
    /// <summary>
    /// Coin price of the starter pack; BuyStarterPackForCoins checks it against the balance and
    /// then subtracts it.
    /// </summary>
    public const int STARTER_PACK_COINS_COST = 500;

    /// <summary>
    /// The numeric values are the indexes into skinAvailable, skinsState, useButtons and
    /// usedButtons, and the int that ChooseSkin and SetSkinAvailable take.
    /// </summary>
    public enum Skins
    {
        Default = 0, Ammon = 1, Furer = 2, Groovy = 3, Speedy = 4, Sigmund = 5, Space = 6, Funny = 7
    }

	/// <summary>
	/// SPlayerPrefs key that is set to 1 once the paid build has granted the full version on its
	/// first run.
	/// </summary>
	private const string PREFS_PAID_APP_FIRST_RUN = "pdappfirstrun";

	/// <summary>
	/// SPlayerPrefs key behind HasSomeInAppPurchaseDone; 0 or missing means false.
	/// </summary>
	private const string PREFS_SOME_IN_APP_DONE = "sminpdone";

	/// <summary>
	/// Gets a value indicating whether this instance is a paid version of the app.
	/// </summary>
	/// <value><c>true</c> if this instance is paid app version; otherwise, <c>false</c>.</value>
	public static bool IsPaidAppVersion
	{
		get { return false; }
	}

	/// <summary>
	/// Gets the app store identifier, which depends on the paid version.
	/// </summary>
	/// <value>The application store identifier.</value>
	public static string ApplicationStoreId
	{
		get { return IsPaidAppVersion ? "com.quatedor.lamphead.paid" : "com.quatedor.lamphead"; }
	}

	/// <summary>
	/// Determines if user has purchased
    /// </summary>
	/// <returns><c>true</c> if has some in app purchase done; otherwise, <c>false</c>.</returns>
	public static bool HasSomeInAppPurchaseDone
	{
		get
		{
			// Any stored nonzero value counts as true.
			return SPlayerPrefs.GetInt(PREFS_SOME_IN_APP_DONE, 0) != 0;
		}

		set
		{
			// Any assignment stores 1 and saves immediately.
			SPlayerPrefs.SetInt(PREFS_SOME_IN_APP_DONE, 1);
			SPlayerPrefs.Save();
		}
	}

    /// <summary>
    /// Cached from Logic.main in Start, so it is null until Start has run.
    /// </summary>
    private Logic logic;
    /// <summary>
    /// Passed to Achivments.main.SkipTask when BuySkipTask succeeds.
    /// </summary>
    public int skipTaskNum;

    /// <summary>
    /// Set in Awake, before any Start runs, so other scripts can reach the shop in their own Start.
    /// </summary>
    public static ShopManager main;
    public Text coinsText;

    public GameObject[] coinsObjects;
    public GameObject[] heartsObjects;
    public GameObject[] freeObjects;
    public GameObject[] skinsObjects;
    public GameObject[] upgradeObjects;
    public GameObject[] prices;

    /// <summary>
    /// When another script sets one of these flags, the next Update switches to that tab and then
    /// clears the flag.
    /// </summary>
    public bool nextStateCoins;
    public bool nextStateHearts;

    public GameObject[] skinsPanels;
    public GameObject[] underlines;
    private int currentSkinPanel;

    public Sprite lockedSkinSprite;
    public Sprite availableSkinSprite;
    public Sprite choosenSkinSprite;
    public Image[] skinsState;
    public GameObject[] buttons;
    public GameObject[] useButtons;
    public GameObject[] usedButtons;

    public GameObject specialOfferBuyButton;
    public GameObject specialOfferSoldButton;

    /// <summary>
    /// One entry per Skins value (8 in all); Start rebuilds it from the per-skin SPlayerPrefs keys.
    /// </summary>
    private bool[] skinAvailable;
    /// <summary>
    /// Index of the skin in use, persisted under "ChoosenSkinIndex".
    /// </summary>
    public int choosenSkin;

    /// <summary>
    /// Upgrade prices indexed by the current level of the upgrade, so each array needs at least
    /// UpgradesManager.MAX_LEVEL entries.
    /// </summary>
    public int[] redBootsPrices;
    public int[] blueBootsPrices;
    public int[] coinsPrices;
    public int[] shieldPrices;

    public GameObject[] redBootsProgress;
    public GameObject[] redBootsProgressExtra;
    public GameObject[] blueBootsProgress;
    public GameObject[] blueBootsProgressExtra;
    public GameObject[] coinsProgress;
    public GameObject[] shieldProgress;

    public Text redBootsPricesText;
    public Text blueBootsPricesText;
    public Text coinsPricesText;
    public Text shieldPricesText;

    public int cherriesNumber;
    public int lightersNumber;
    public Text cherriesText;
    public Text lightersText;

    public GameObject ammonLevelText;
    public GameObject funnyLevelText;

    public Text invitedFriendsText;

    public bool fullVersionBought;
 
    void Awake()
    {
        // Only the last ShopManager to wake is reachable through main.
        main = this;
    }

    void Start()
    {
        logic = Logic.main;

        // The default skin is unlocked here, before the saved choice is applied, so it is always
        // available.
        skinAvailable = new bool[8];
        SetSkinAvailable(0);
        choosenSkin = SPlayerPrefs.GetInt("ChoosenSkinIndex", 0);

        #region SetSkinAvailable
        // Each locked skin gets the locked sprite; each owned one goes through SetSkinAvailable,
        // which also hides its buy buttons.
        if (SPlayerPrefs.GetInt("SkinAmmon", 0) == 0)
        {
            skinAvailable[1] = false;
            skinsState[1].sprite = lockedSkinSprite;
        }
        else
        {
            SetSkinAvailable(1);
        }

        if (SPlayerPrefs.GetInt("SkinFurer", 0) == 0)
        {
            skinAvailable[2] = false;
            skinsState[2].sprite = lockedSkinSprite;
        }
        else
        {
            SetSkinAvailable(2);
        }

        if (SPlayerPrefs.GetInt("SkinGroovy", 0) == 0)
        {
            skinAvailable[3] = false;
            skinsState[3].sprite = lockedSkinSprite;
        }
        else
        {
            SetSkinAvailable(3);
        }

        if (SPlayerPrefs.GetInt("SkinSpeedy", 0) == 0)
        {
            skinAvailable[4] = false;
            skinsState[4].sprite = lockedSkinSprite;
        }
        else
        {
            SetSkinAvailable(4);
        }

        if (SPlayerPrefs.GetInt("SkinSigmund", 0) == 0)
        {
            skinAvailable[5] = false;
            skinsState[5].sprite = lockedSkinSprite;
        }
        else
        {
            SetSkinAvailable(5);
        }

        if (SPlayerPrefs.GetInt("SkinSpace", 0) == 0)
        {
            skinAvailable[6] = false;
            skinsState[6].sprite = lockedSkinSprite;
        }
        else
        {
            SetSkinAvailable(6);
        }

        if (SPlayerPrefs.GetInt("SkinFunny", 0) == 0)
        {
            skinAvailable[7] = false;
            skinsState[7].sprite = lockedSkinSprite;
        }
        else
        {
            SetSkinAvailable(7);
        }
        #endregion

        // This has to run after all SetSkinAvailable calls, because they switch useButtons on and
        // set the available sprite, and that would overwrite the chosen-skin state.
        skinsState[choosenSkin].sprite = choosenSkinSprite;
        useButtons[choosenSkin].SetActive(false);
        usedButtons[choosenSkin].SetActive(true);

        // Skins 3, 4 and 6 are the ones FullVersionBought unlocks, so owning all three marks the
        // special offer as sold.
        if(skinAvailable[3] && skinAvailable[4] && skinAvailable[6])
        {
            specialOfferBuyButton.SetActive(false);
            specialOfferSoldButton.SetActive(true);
        }

        // The upgrade UI depends on choosenSkin, so it is refreshed only after the skin has been
        // restored.
        UpdateUpgradesUI();

        cherriesNumber = SPlayerPrefs.GetInt("cherries_number", 0);
        lightersNumber = SPlayerPrefs.GetInt("lighters_number", 0);
        UpdateItemsNumbers();

        UpdateLevelsTexts();
        UpdateFriendsCount();

        if (SPlayerPrefs.GetInt("full_version_bought", 0) == 0)
        {
            fullVersionBought = false;
        }
        else
        {
            fullVersionBought = true;
        }

        // Store init is started at load so that later purchase calls find isInited set.
        GooglePlayInAppManager.init();

		// Handle paid version: force buy if first run with this apk
		if (IsPaidAppVersion)
		{
			// On the first run of a paid build the full version is granted without switching skin;
			// the prefs flag is saved first, so this happens only once.
			bool isFirstRun = SPlayerPrefs.GetInt(PREFS_PAID_APP_FIRST_RUN, 0) == 0;
			if (isFirstRun)
			{
				SPlayerPrefs.SetInt(PREFS_PAID_APP_FIRST_RUN, 1);
				SPlayerPrefs.Save();

				FullVersionBought(false);
			}
		}
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (nextStateCoins)
        {
            nextStateCoins = false;
            SetActiveCoins();
        }
        if (nextStateHearts)
        {
            nextStateHearts = false;

            SetActiveHearts();
        }

        // The coin label is rewritten every frame, so any change to logic._money elsewhere shows
        // without an explicit refresh.
        coinsText.text = logic._money.ToString();
    }

    public void RateApp()
    {
    }

    public bool IsProductPurchased(string productId)
    {
        // An uninitialised store reports false, the same answer as for a product that is not
        // owned.
        if (GooglePlayInAppManager.isInited)//check if can buys
        {
            return GooglePlayInAppManager.isPurchased(productId);
        }
        return false;
    }

    #region analytics

    public void BuyCoinPackClicked(int coinsCount)
    {
        // Zero or negative counts are not reported.
        if (coinsCount > 0)
        {
            AnalyticsTracker.Instance.ShopItemClicked(AnalyticsTracker.ShopItemTypes.CoinPack, coinsCount.ToString());
        }
    }

    public void BuyUpgradeClicked(string boost)
    {
        if (!string.IsNullOrEmpty(boost))
        {
            AnalyticsTracker.Instance.ShopItemClicked(AnalyticsTracker.ShopItemTypes.Upgrade, boost);
        }
    }

    public void BuyLifesClicked(int lifesCount)
    {
        if (lifesCount > 0)
        {
            AnalyticsTracker.Instance.ShopItemClicked(AnalyticsTracker.ShopItemTypes.Lifes, lifesCount.ToString());
        }
    }
    #endregion

    /// <summary>
    /// Called from UI.
    /// </summary>
    /// <param name="val">Value.</param>
    public void BuyProduct(string val)
    {
        int quantity = 0;
        // Text that does not parse gives 0, which matches no pack, so nothing happens.
        int.TryParse(val, out quantity);
        // Only the four listed quantities start a purchase; the "4500" pack uses the bare number
        // as its product id.
        if (quantity == 140) {
            if (GooglePlayInAppManager.isInited) {
                GooglePlayInAppManager.purchase ("140coins");
            } else {
                // Without an initialised store, the click only starts init; no purchase is queued.
                GooglePlayInAppManager.init ();
            }
        }
        if (quantity == 800) {
            if (GooglePlayInAppManager.isInited) {
                GooglePlayInAppManager.purchase ("800coins");
            } else {
                GooglePlayInAppManager.init ();
            }
        }
        if (quantity == 1700) {
            if (GooglePlayInAppManager.isInited) {
                GooglePlayInAppManager.purchase ("1700coins");
            } else {
                GooglePlayInAppManager.init ();
            }
        }

        if (quantity == 4500) {
            if (GooglePlayInAppManager.isInited) {
                GooglePlayInAppManager.purchase ("4500");
            } else {
                GooglePlayInAppManager.init ();
            }
        }
    }

    #region channels
    /// <summary>
    /// Each tab switcher hides every content group except its own, turns all underlines on and then
    /// turns off the underline at the tab's index (coins 0, hearts 1, free 2, skins 3, upgrades 4),
    /// so the underlines array needs at least five entries.
    /// </summary>
    public void SetActiveCoins()
    {
        foreach (GameObject i in coinsObjects)
        {
            i.SetActive(true);
        }
        foreach (GameObject j in heartsObjects)
        {
            j.SetActive(false);
        }
        foreach (GameObject f in freeObjects)
        {
            f.SetActive(false);
        }
        foreach (GameObject s in skinsObjects)
        {
            s.SetActive(false);
        }
        foreach (GameObject u in upgradeObjects)
        {
            u.SetActive(false);
        }
        foreach (GameObject bg in underlines)
        {
            bg.SetActive(true);
        }

        underlines[0].SetActive(false);
    }

    public void SetActiveHearts()
    {
        foreach (GameObject i in coinsObjects)
        {
            i.SetActive(false);
        }
        foreach (GameObject k in heartsObjects)
        {
            k.SetActive(true);
        }
        foreach (GameObject f in freeObjects)
        {
            f.SetActive(false);
        }
        foreach (GameObject s in skinsObjects)
        {
            s.SetActive(false);
        }
        foreach (GameObject u in upgradeObjects)
        {
            u.SetActive(false);
        }
        foreach (GameObject bg in underlines)
        {
            bg.SetActive(true);
        }

        underlines[1].SetActive(false);
    }

    public void SetActiveFree()
    {
        foreach (GameObject i in coinsObjects)
        {
            i.SetActive(false);
        }
        foreach (GameObject j in heartsObjects)
        {
            j.SetActive(false);
        }
        foreach (GameObject k in freeObjects)
        {
            k.SetActive(true);
        }
        foreach (GameObject s in skinsObjects)
        {
            s.SetActive(false);
        }
        foreach (GameObject u in upgradeObjects)
        {
            u.SetActive(false);
        }
        foreach (GameObject bg in underlines)
        {
            bg.SetActive(true);
        }

        underlines[2].SetActive(false);
    }

    public void SetActiveSkins()
    {
        foreach (GameObject i in coinsObjects)
        {
            i.SetActive(false);
        }
        foreach (GameObject j in heartsObjects)
        {
            j.SetActive(false);
        }
        foreach (GameObject f in freeObjects)
        {
            f.SetActive(false);
        }
        foreach (GameObject l in skinsObjects)
        {
            l.SetActive(true);
        }
        foreach (GameObject u in upgradeObjects)
        {
            u.SetActive(false);
        }

        // Opening the skins tab always resets to the first skin panel.
        foreach (GameObject c in skinsPanels)
        {
            c.SetActive(false);
        }
        skinsPanels[0].SetActive(true);
        currentSkinPanel = 0;

        foreach (GameObject bg in underlines)
        {
            bg.SetActive(true);
        }
        underlines[3].SetActive(false);
    }

    public void SetActiveUpgrades()
    {
        foreach (GameObject i in coinsObjects)
        {
            i.SetActive(false);
        }
        foreach (GameObject j in heartsObjects)
        {
            j.SetActive(false);
        }
        foreach (GameObject f in freeObjects)
        {
            f.SetActive(false);
        }
        foreach (GameObject s in skinsObjects)
        {
            s.SetActive(false);
        }
        foreach (GameObject u in upgradeObjects)
        {
            u.SetActive(true);
        }
        foreach (GameObject bg in underlines)
        {
            bg.SetActive(true);
        }

        underlines[4].SetActive(false);
    }
    #endregion

    #region buying_stuff
    public void AddCoins(int val)
    {
        // Changes the shared balance and persists it at once; a negative val subtracts.
        logic._money += val;
        SaveManager.SaveCurrentMoneyCount(logic._money);
        Debug.Log("AddCoins:" + val);
    }

    public void BuySkipTask(string price)
    {
        int val;
        // A price that does not parse gives 0, which is always affordable.
        int.TryParse(price, out val);
        if (val > Logic.main._money)
        {
            // Receives the shortfall; for example price 50 with 30 coins passes 20.
            UIManager.instant.OpenEnoutMoneyWindow(val - Logic.main._money);
        }
        else
        {
            UIManager.instant.CloseSkipTask();

            Logic.main._money -= val;

            SaveManager.SaveCurrentMoneyCount(Logic.main._money);

            logic.UpdateUIData();

            Achivments.main.SkipTask(skipTaskNum);
        }
    }

    public void BuyHearts(string price)
    {
        int val;
        int.TryParse(price, out val);
        // The coin price also selects the pack: 1 coin gives 1 life, 4 give 5, 15 give 20 and 60
        // give 100. Other prices add no lives.
        if (val <= Logic.main._money)
        {
            SoundManager.main.PlayFlip(2);

            if (val == 1)
                LivesManager.main.AddLives(1);
            if (val == 4)
                LivesManager.main.AddLives(5);
            if (val == 15)
                LivesManager.main.AddLives(20);
            if (val == 60)
                LivesManager.main.AddLives(100);

            Logic.main._money -= val;
            SaveManager.SaveCurrentMoneyCount(Logic.main._money);

            AnalyticsTracker.Instance.ShopItemBought(AnalyticsTracker.ShopItemTypes.Lifes, price);
        }
        else
        {
            // When coins are short, the shop switches to the coins tab.
            SetActiveCoins();
            Debug.LogError("Not enouth COINS");
        }
    }

    public void BuySkin(int index)
    {
        if (index == 1)
        {
            // Ammon needs level 4 and 20 cherries. Below level 4 the level hint pulses instead;
            // with too few cherries the tap does nothing.
            if (Achivments.main.currentLevel < 4)
            {
                StartCoroutine(ScaleLevelText(ammonLevelText));
                AnalyticsTracker.Instance.ShopItemClicked(AnalyticsTracker.ShopItemTypes.Skin, "ammon");
            }
            else if (cherriesNumber >= 20)
            {
                SetSkinAvailable(1);

                SPlayerPrefs.SetInt("SkinAmmon", 1);
                SPlayerPrefs.Save();

                ChooseSkin(1);
                SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("CgkIgN2lg4EIEAIQBQ");

                AnalyticsTracker.Instance.ShopItemBought(AnalyticsTracker.ShopItemTypes.Skin, "ammon");

                SoundManager.main.PlayBuySkin();
            }
        }
        else if (index == 2)
        {
            // Furer is never unlocked here. This only logs in or opens the invite dialog;
            // UpdateFriendsCount grants the skin once three friends are counted.
            if (!FacebookManager.Instance.IsLoggedIn)
            {
                FacebookManager.Instance.Login();

                AnalyticsTracker.Instance.LoginFacebookClicked(AnalyticsTracker.GamePlaceTypes.ShopWindow);
            }
            else
            {
                FacebookManager.Instance.InviteFriends();
                AnalyticsTracker.Instance.InviteFriendsClicked(AnalyticsTracker.GamePlaceTypes.ShopWindow);
            }

            AnalyticsTracker.Instance.ShopItemClicked(AnalyticsTracker.ShopItemTypes.Skin, "furer");
        }
        else if (index == 3)
        {
            AnalyticsTracker.Instance.ShopItemClicked(AnalyticsTracker.ShopItemTypes.Skin, "groovy");

            if (GooglePlayInAppManager.isInited)//check if can buys
            {
                GooglePlayInAppManager.purchase("skin.groovy");
            }
            else
            {
                GooglePlayInAppManager.init();
            }
        }
        else if (index == 4)
        {
            AnalyticsTracker.Instance.ShopItemClicked(AnalyticsTracker.ShopItemTypes.Skin, "speedy");

            if (GooglePlayInAppManager.isInited)//check if can buys
            {
                GooglePlayInAppManager.purchase("skin.speedy");
            }
            else
            {
                GooglePlayInAppManager.init();
            }
        }
        else if (index == 5)
        {
            AnalyticsTracker.Instance.ShopItemClicked(AnalyticsTracker.ShopItemTypes.Skin, "sigmund");

            if (GooglePlayInAppManager.isInited)//check if can buys
            {
                GooglePlayInAppManager.purchase("skin.sigmund");
            }
            else
            {
                GooglePlayInAppManager.init();
            }
        }
        else if (index == 601)
        {
            AnalyticsTracker.Instance.ShopItemClicked(AnalyticsTracker.ShopItemTypes.Skin, "space_coins");

            // The space skin costs 300 coins, checked here and taken below.
            if (300 <= Logic.main._money)
            {
                SoundManager.main.PlayFlip(2);

                // Unlock, save and selection all happen before the coins are taken, in the same
                // call, so the skin and the balance are persisted together.
                SetSkinAvailable(6);

                SPlayerPrefs.SetInt("SkinSpace", 1);
                SPlayerPrefs.Save();

                ChooseSkin(6);
                SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("CgkIgN2lg4EIEAIQBQ");

                AnalyticsTracker.Instance.ShopItemBought(AnalyticsTracker.ShopItemTypes.Skin, "space_coins");

                SoundManager.main.PlayBuySkin();

                Logic.main._money -= 300;
                SaveManager.SaveCurrentMoneyCount(Logic.main._money);
            }
            else
            {
                SetActiveCoins();
                Debug.LogError("Not enouth COINS");
            }
        }
        else if (index == 602)
        {
            AnalyticsTracker.Instance.ShopItemClicked(AnalyticsTracker.ShopItemTypes.Skin, "space_money");

            if (GooglePlayInAppManager.isInited)//check if can buys
            {
                GooglePlayInAppManager.purchase("skin.space");
            }
            else
            {
                GooglePlayInAppManager.init();
            }
        }
        else if (index == 7)
        {
            // Funny follows the same pattern as Ammon, with level 6 and 20 lighters.
            if(Achivments.main.currentLevel < 6)
            {
                StartCoroutine(ScaleLevelText(funnyLevelText));
                AnalyticsTracker.Instance.ShopItemClicked(AnalyticsTracker.ShopItemTypes.Skin, "funny");
            }
            else if(lightersNumber >= 20)
            {
                SetSkinAvailable(7);

                SPlayerPrefs.SetInt("SkinFunny", 1);
                SPlayerPrefs.Save();

                ChooseSkin(7);
                SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("CgkIgN2lg4EIEAIQBQ");

                AnalyticsTracker.Instance.ShopItemBought(AnalyticsTracker.ShopItemTypes.Skin, "funny");

                SoundManager.main.PlayBuySkin();
            }
            
        }
        else if (index == 8)
        {
            AnalyticsTracker.Instance.ShopItemClicked(AnalyticsTracker.ShopItemTypes.Special, "special_offer");

            if (GooglePlayInAppManager.isInited)//check if can buys
            {
                GooglePlayInAppManager.purchase("special.offer");
            }
            else
            {
                GooglePlayInAppManager.init();
            }
        }
    }

    public void ChooseSkin(int index)
    {
        // A locked skin index is ignored, so the selection and the saved index stay unchanged.
        if (skinAvailable[index])
        {
            // The old skin's buttons and sprite go back to the available state before choosenSkin
            // changes, because afterwards the old index is lost.
            useButtons[choosenSkin].SetActive(true);
            usedButtons[choosenSkin].SetActive(false);
            skinsState[choosenSkin].sprite = availableSkinSprite;

            choosenSkin = index;
            SPlayerPrefs.SetInt("ChoosenSkinIndex", index);

            skinsState[index].sprite = choosenSkinSprite;
            useButtons[choosenSkin].SetActive(false);
            usedButtons[choosenSkin].SetActive(true);
            // Extra upgrade markers depend on the chosen skin, so they are redrawn on every
            // change.
            UpdateUpgradesUI();
        }
    }

    private void SetSkinAvailable(int index)
    {
        skinAvailable[index] = true;
        skinsState[index].sprite = availableSkinSprite;
        useButtons[index].SetActive(true);

        // Maps a skin to its buy buttons: skins 1 to 5 use buttons[index - 1], Space (6) hides
        // both buttons[5] and buttons[6] for its coin and store offers, and skin 7 uses
        // buttons[7]. The default skin has none.
        if (index == 0)
        {
            return;
        }
        else if (index < 6)
        {
            buttons[index - 1].SetActive(false);
        }
        else if (index == 6)
        {
            buttons[5].SetActive(false);
            buttons[6].SetActive(false);
        }
        else
        {
            buttons[index].SetActive(false);
        }
    }

    public void NextSkin()
    {
        // Wraps around: with 3 panels, next from panel 2 goes to 0, and previous from 0 goes to 2.
        if (currentSkinPanel != skinsPanels.Length - 1)
        {
            skinsPanels[currentSkinPanel].SetActive(false);
            currentSkinPanel++;
            skinsPanels[currentSkinPanel].SetActive(true);
        }
        else
        {
            skinsPanels[currentSkinPanel].SetActive(false);
            currentSkinPanel = 0;
            skinsPanels[currentSkinPanel].SetActive(true);
        }
    }

    public void PreviousSkin()
    {
        if (currentSkinPanel != 0)
        {
            skinsPanels[currentSkinPanel].SetActive(false);
            currentSkinPanel--;
            skinsPanels[currentSkinPanel].SetActive(true);
        }
        else
        {
            skinsPanels[currentSkinPanel].SetActive(false);
            currentSkinPanel = skinsPanels.Length - 1;
            skinsPanels[currentSkinPanel].SetActive(true);
        }
    }

    public void ShowSkinTab(int skinIndex)
    {
        // Out-of-range indexes are ignored, so the current panel stays shown.
        if (skinIndex >= 0 && skinIndex < skinsPanels.Length)
        {
            skinsPanels[currentSkinPanel].SetActive(false);
            currentSkinPanel = skinIndex;
            skinsPanels[currentSkinPanel].SetActive(true);
        }
    }

    public void BuyUpgrade(string upgradeType)
    {
        int price = 0;

        #region Prices
        if (upgradeType == "blue_boots")
        {
            // A maxed upgrade returns at once, with no sound and no charge.
            if (UpgradesManager.instance.blueBootsCurrent == UpgradesManager.MAX_LEVEL)
            {
                return;
            }
            else
            {
                // The price is the entry at the current level; for example level 2 costs
                // blueBootsPrices[2].
                price = blueBootsPrices[UpgradesManager.instance.blueBootsCurrent];
            }
        }

        if (upgradeType == "red_boots")
        {
            if (UpgradesManager.instance.redBootsCurrent == UpgradesManager.MAX_LEVEL)
            {
                return;
            }
            else
            {
                price = redBootsPrices[UpgradesManager.instance.redBootsCurrent];
            }
        }

        if (upgradeType == "coins")
        {
            if (UpgradesManager.instance.coinsCurrent == UpgradesManager.MAX_LEVEL)
            {
                return;
            }
            else
            {
                price = coinsPrices[UpgradesManager.instance.coinsCurrent];
            }
        }

        if (upgradeType == "shield")
        {
            if (UpgradesManager.instance.shieldCurrent == UpgradesManager.MAX_LEVEL)
            {
                return;
            }
            else
            {
                price = shieldPrices[UpgradesManager.instance.shieldCurrent];
            }
        }

        // Until the free upgrade has been used, any upgrade costs 0.
        if (SPlayerPrefs.GetInt("free_upgrade_bought", 0) == 0)
        {
            price = 0;
        }
        #endregion

        if (price <= Logic.main._money)
        {
            // Any price of 0 marks the free upgrade as used and hides the attention markers; this
            // includes a 0 entry in a price array.
            if (price == 0)
            {
                SPlayerPrefs.SetInt("free_upgrade_bought", 1);
                SPlayerPrefs.Save();

                foreach (GameObject go in UIManager.instant.upgradesAttentions)
                {
                    go.SetActive(false);
                }
            }

            SoundManager.main.PlayBuyUpgrade();

            // The level is raised and the UI redrawn before the coins are taken, so the price text
            // already shows the next level when the balance drops.
            UpgradesManager.instance.Upgrade(upgradeType);
            UpdateUpgradesUI();

            Logic.main._money -= price;
            SaveManager.SaveCurrentMoneyCount(Logic.main._money);

            AnalyticsTracker.Instance.ShopItemBought(AnalyticsTracker.ShopItemTypes.Upgrade, upgradeType);
        }
        else
        {
            SoundManager.main.PlayBuyDeny();
            // When coins are short, the deny sound plays and the coins tab opens.
            SetActiveCoins();
            Debug.LogError("Not enouth COINS");
        }
    }

    private void UpdateUpgradesUI()
    {
        // All six marker arrays are cleared over the length of redBootsProgress, so none of them
        // may be shorter.
        for (int i = 0; i < redBootsProgress.Length; i++)
        {
            redBootsProgress[i].SetActive(false);
            redBootsProgressExtra[i].SetActive(false);
            blueBootsProgress[i].SetActive(false);
            blueBootsProgressExtra[i].SetActive(false);
            coinsProgress[i].SetActive(false);
            shieldProgress[i].SetActive(false);
        }

        // Level N lights the first N markers; for example level 2 lights indexes 0 and 1.
        for (int i = 0; i < UpgradesManager.instance.redBootsCurrent; i++)
        {
            redBootsProgress[i].SetActive(true);
        }
        if (UpgradesManager.instance.redBootsCurrent != UpgradesManager.MAX_LEVEL)
        {
            // Speedy (4) and Funny (7) add an extra red-boots marker at the next slot, for example
            // index 2 at level 2. It is skipped at max level, where that slot would be past the
            // end.
            if (main.choosenSkin == 4 || main.choosenSkin == 7)
            {
                redBootsProgressExtra[UpgradesManager.instance.redBootsCurrent].SetActive(true);
            }
        }

        for (int i = 0; i < UpgradesManager.instance.blueBootsCurrent; i++)
        {
            blueBootsProgress[i].SetActive(true);
        }
        if (UpgradesManager.instance.blueBootsCurrent != UpgradesManager.MAX_LEVEL)
        {
            // Speedy (4) and Ammon (1) get the same extra marker for blue boots.
            if (main.choosenSkin == 4 || main.choosenSkin == 1)
            {
                blueBootsProgressExtra[UpgradesManager.instance.blueBootsCurrent].SetActive(true);
            }
        }

        for (int i = 0; i < UpgradesManager.instance.coinsCurrent; i++)
        {
            coinsProgress[i].SetActive(true);
        }

        for (int i = 0; i < UpgradesManager.instance.shieldCurrent; i++)
        {
            shieldProgress[i].SetActive(true);
        }

        // Each price label shows "max" at the cap, otherwise the price of the next level.
        if (UpgradesManager.instance.redBootsCurrent == UpgradesManager.MAX_LEVEL)
        {
            redBootsPricesText.text = "max";
        }
        else
        {
            redBootsPricesText.text = redBootsPrices[UpgradesManager.instance.redBootsCurrent].ToString();
        }
        if (UpgradesManager.instance.blueBootsCurrent == UpgradesManager.MAX_LEVEL)
        {
            blueBootsPricesText.text = "max";
        }
        else
        {
            blueBootsPricesText.text = blueBootsPrices[UpgradesManager.instance.blueBootsCurrent].ToString();
        }
        if (UpgradesManager.instance.coinsCurrent == UpgradesManager.MAX_LEVEL)
        {
            coinsPricesText.text = "max";
        }
        else
        {
            coinsPricesText.text = coinsPrices[UpgradesManager.instance.coinsCurrent].ToString();
        }
        if (UpgradesManager.instance.shieldCurrent == UpgradesManager.MAX_LEVEL)
        {
            shieldPricesText.text = "max";
        }
        else
        {
            shieldPricesText.text = shieldPrices[UpgradesManager.instance.shieldCurrent].ToString();
        }

        // The free state overrides all four labels, including "max".
        if (SPlayerPrefs.GetInt("free_upgrade_bought", 0) == 0)
        {
            redBootsPricesText.text = "free";
            blueBootsPricesText.text = "free";
            coinsPricesText.text = "free";
            shieldPricesText.text = "free";
        }
    }

    public void AddItem(string type)
    {
        // An unknown type changes no count but still saves and refreshes the labels.
        if (type == "cherry")
        {
            cherriesNumber++;
            SPlayerPrefs.SetInt("cherries_number", cherriesNumber);

            AnalyticsTracker.Instance.CollectBonusEachTotal(Bonus.BonusType.CHERRY.ToString(), cherriesNumber);
        }
        else if (type == "lighter")
        {
            lightersNumber++;
            SPlayerPrefs.SetInt("lighters_number", lightersNumber);

            AnalyticsTracker.Instance.CollectBonusEachTotal(Bonus.BonusType.LIGHTER.ToString(), lightersNumber);
        }
        SPlayerPrefs.Save();

        UpdateItemsNumbers();
    }

    /// <summary>
    /// Builds the prefs key for a bonus type, for example CHERRY gives "CHERRY_christmas".
    /// </summary>
    public string GetSpecialBonusName(Bonus.BonusType bonusType)
    {
        return bonusType.ToString() + "_christmas";
    }

    public string GetSpecialBonusTotalName(Bonus.BonusType bonusType)
    {
        // The total key adds "_total", for example "CHERRY_christmas_total".
        return GetSpecialBonusName(bonusType) + "_total";
    }

    public int GetSpecialBonusCount(Bonus.BonusType bonusType)
    {
        return SPlayerPrefs.GetInt(GetSpecialBonusName(bonusType), 0);
    }

    public int GetSpecialBonusTotalCount(Bonus.BonusType bonusType)
    {
        return SPlayerPrefs.GetInt(GetSpecialBonusTotalName(bonusType), 0);
    }

    public int GetSpecialBonusMaxCount(Bonus.BonusType bonusType)
    {
        // The same limit of 5 applies to every bonus type.
        return 5;
    }

    public void AddSpecialBonus(Bonus.BonusType bonusType)
    {
        // Bonus is added for current event
        string specialBonusName = GetSpecialBonusName(bonusType);
        string specialBonusTotalName = GetSpecialBonusTotalName(bonusType);
        // Both counters go up by one. Only the current one can be cleared by ResetSpecialBonus, so
        // the total keeps counting across resets, and analytics reports the total.
        int specialBonusCountOld = GetSpecialBonusCount(bonusType);
        int specialBonusTotalCountOld = GetSpecialBonusTotalCount(bonusType);
        int specialBonusCount = specialBonusCountOld + 1;
        int specialBonusTotalCount = specialBonusTotalCountOld + 1;
        SPlayerPrefs.SetInt(specialBonusName, specialBonusCount);
        SPlayerPrefs.SetInt(specialBonusTotalName, specialBonusTotalCount);
        SPlayerPrefs.Save();

        AnalyticsTracker.Instance.CollectBonusEachTotal(specialBonusName, specialBonusTotalCount);
    }

    public void ResetSpecialBonus(Bonus.BonusType bonusType)
    {
        // Only the current counter is zeroed; the total is left alone.
        SPlayerPrefs.SetInt(GetSpecialBonusName(bonusType), 0);
        SPlayerPrefs.Save();
    }

    public void UpdateItemsNumbers()
    {
        // The "/20" matches the 20 cherries or lighters that BuySkin asks for Ammon and Funny.
        cherriesText.text = cherriesNumber.ToString() + "/20";
        lightersText.text = lightersNumber.ToString() + "/20";
    }

    public void UpdateLevelsTexts()
    {
        // The thresholds 4 and 6 match the level checks in BuySkin for Ammon and Funny.
        if(Achivments.main.currentLevel >= 4)
        {
            ammonLevelText.SetActive(false);
        }
        else
        {
            ammonLevelText.SetActive(true);
        }

        if(Achivments.main.currentLevel >= 6)
        {
            funnyLevelText.SetActive(false);
        }
        else
        {
            funnyLevelText.SetActive(true);
        }
    }

    public void UpdateFriendsCount()
    {
        int friendsCount = SPlayerPrefs.GetInt("invited_friends_count", 0);
        // Three invites unlock Furer once; the skinAvailable check stops later calls from
        // unlocking and selecting it again. After the unlock the counter text is no longer
        // updated.
        if (friendsCount >= 3 && !skinAvailable[2])
        {
            SetSkinAvailable(2);

            SPlayerPrefs.SetInt("SkinFurer", 1);
            SPlayerPrefs.Save();

            ChooseSkin(2);
            SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById("CgkIgN2lg4EIEAIQBQ");

            AnalyticsTracker.Instance.ShopItemBought(AnalyticsTracker.ShopItemTypes.Skin, "furer");

            SoundManager.main.PlayBuySkin();
        }
        else
        {
            invitedFriendsText.text = friendsCount.ToString() + " / 3";
        }
    }

    private IEnumerator ScaleLevelText(GameObject text)
    {
        // Runs only when the scale is exactly 1, so taps during a pulse don't start a second one.
        if (text.transform.localScale.x == 1)
        {
            while (text.transform.localScale.x < 1.1f)
            {
                // Grows by Time.deltaTime per frame; at 60 fps about 0.0167 per frame, so it
                // reaches 1.1 in roughly 6 frames, then shrinks back the same way.
                text.transform.localScale = new Vector3(text.transform.localScale.x + Time.deltaTime, text.transform.localScale.y + Time.deltaTime, 1);
                yield return null;
            }
            while (text.transform.localScale.x > 1)
            {
                text.transform.localScale = new Vector3(text.transform.localScale.x - Time.deltaTime, text.transform.localScale.y - Time.deltaTime, 1);
                yield return null;
            }
            // Snaps to exactly one, because the shrink loop stops slightly below 1 and the next
            // pulse needs x == 1.
            text.transform.localScale = Vector3.one;
        }
        else
        {
            yield break;
        }
    }
    #endregion

	/// <summary>
	/// Calls buys for starter pack.
	/// </summary>
	public void BuyFullVersion()
	{
		AnalyticsTracker.Instance.StarterPackClicked(AnalyticsTracker.StarterPackButtonTypes.BuyForInApp);
		if (GooglePlayInAppManager.isInited)
		{
			// Only starts the store purchase; granting the pack is done by FullVersionBought.
			GooglePlayInAppManager.purchase("full.version");
		}
		else
		{
			GooglePlayInAppManager.init();
		}
		
	}

    public void BuyStarterPackForCoins()
    {
        // Returns early for an owned pack, before analytics is sent.
        if(fullVersionBought)
        {
            Debug.LogWarning("Starter Pack already owned.");
            return;
        }

        AnalyticsTracker.Instance.StarterPackClicked(AnalyticsTracker.StarterPackButtonTypes.BuyForCoins);
        if (STARTER_PACK_COINS_COST <= Logic.main._money)
        {
            SoundManager.main.PlayBuyUpgrade();

            // The pack is granted before the cost is taken; FullVersionBought itself adds 100
            // coins on a first buy, so the net change is -400.
            FullVersionBought();
            Logic.main._money -= STARTER_PACK_COINS_COST;
            SaveManager.SaveCurrentMoneyCount(Logic.main._money);
        }
        else
        {
            SoundManager.main.PlayBuyDeny();
            Debug.LogError("Not enouth COINS");
            // When coins are short, the 800-coin store pack is started.
            BuyProduct("800");
        }
    }

    public void FullVersionBought(bool setOtherSkin = true)
    {
        // Read before the flag is set, so the coin bonus and skin switch happen only on the first
        // grant.
        bool firstTimeBuy = !fullVersionBought;

        if(firstTimeBuy)
        {
            AddCoins(100);
        }

        SPlayerPrefs.SetInt("full_version_bought", 1);
        fullVersionBought = true;

        SetSkinAvailable(3);
        SPlayerPrefs.SetInt("SkinGroovy", 1);
        SetSkinAvailable(4);
        SPlayerPrefs.SetInt("SkinSpeedy", 1);
        SetSkinAvailable(6);
        SPlayerPrefs.SetInt("SkinSpace", 1);
        // Speedy is picked only on a first grant when setOtherSkin is true; the paid first run
        // passes false to keep the current skin.
        if(firstTimeBuy && setOtherSkin)
            ChooseSkin(4);
        SPlayerPrefs.Save();
       
        specialOfferBuyButton.SetActive(false);
        specialOfferSoldButton.SetActive(true);

        MainMenuController.main.UpdateCloseAndOpenButtons();
        // The null check lets this run when no UIManager exists.
        if(UIManager.instant != null && UIManager.instant.buyFullVersion.activeSelf)
        {
            UIManager.instant.CloseBuyFulleVersion();
        }
    }
}

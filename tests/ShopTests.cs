/*
 * Opens the shop with a chosen coin balance and saved values, then sends the shop's messages as
 * its buttons would. Each test checks labels, shown objects and saved values for upgrades, tabs,
 * skin paging, hearts, skins, store products and the starter pack. OpenShop passes MoneyCount
 * ahead of any other saved pairs to Play.Saved, then opens the shop window and steps once. The
 * local Send mimics a skin button calling ShopManager with an int. Store products go through once
 * their ids are marked paid with AndroidInAppPurchaseManager.MarkPaidForTest.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 7: the shop's tabs, upgrades, hearts, skins, starter pack and store purchases.
/// </summary>
public class ShopTests
{
    [Fact]
    public void FirstUpgradeIsFreeThenItsPriceIsTakenAndLevelsSurviveARestart()
    {
        // 120 coins cover the free first upgrade plus one upgrade at 100.
        OpenShop(120);
        Play.Send("ShopManager", "SetActiveUpgrades");
        Assert.Equal("free", Play.Label("blueBootsPricesText"));
        // Whichever upgrade is bought first is free. After that, red boots cost 100 and blue
        // boots, no longer free, cost 50.
        Play.Send("ShopManager", "BuyUpgrade", "red_boots");
        Assert.True(Play.Shown("redBootsBar0"));
        Assert.Equal("100", Play.Label("redBootsPricesText"));
        Assert.Equal("50", Play.Label("blueBootsPricesText"));
        Play.Send("ShopManager", "BuyUpgrade", "red_boots");
        Engine.Step();
        Assert.True(Play.Shown("redBootsBar1"));
        Assert.Equal("20", Play.Label("coinsText"));

        // After a restart the level stays at 1 and the next price has doubled to 200. The coins
        // stay at 120 - 100 = 20.
        Play.Again();
        Play.Send("UIManager", "ShowShopWindow");
        Engine.Step();
        Assert.True(Play.Shown("redBootsBar1"));
        Assert.Equal("200", Play.Label("redBootsPricesText"));
        Assert.Equal("20", Play.Label("coinsText"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EachTabHidesOnlyItsOwnUnderlineAndSkinPagesWrap()
    {
        OpenShop(0);
        Play.Send("ShopManager", "SetActiveHearts");
        // Selecting a tab hides only its own underline. Hearts hides underline1, and skins shows
        // it again and hides underline3.
        Assert.False(Play.Shown("underline1"));
        Assert.True(Play.Shown("underline0") && Play.Shown("underline4"));
        Play.Send("ShopManager", "SetActiveSkins");
        Assert.True(Play.Shown("underline1"));
        Assert.False(Play.Shown("underline3"));
        Assert.True(Play.Shown("skinPanel0"));
        // Paging back from the first panel wraps to panel 7. Two steps forward then go 7 → 0 → 1.
        Play.Send("ShopManager", "PreviousSkin");
        Assert.True(Play.Shown("skinPanel7"));
        Assert.False(Play.Shown("skinPanel0"));
        Play.Send("ShopManager", "NextSkin");
        Play.Send("ShopManager", "NextSkin");
        Assert.True(Play.Shown("skinPanel1"));
    }

    [Fact]
    public void HeartsForCoinsAddTheirPack()
    {
        OpenShop(10);
        // The "4" pack takes 4 coins (10 leaves 6) and raises the saved lives to 14. The lives
        // label then reads "+".
        Play.Send("ShopManager", "BuyHearts", "4");
        Engine.Step();
        Assert.Equal(14, SPlayerPrefs.GetInt("LivesCount", 0));
        Assert.Equal("+", Play.Label("livesCount"));
        Assert.Equal("6", Play.Label("coinsText"));
    }

    [Fact]
    public void TooFewCoinsBuyNothingAndLeadToTheCoins()
    {
        OpenShop(20);
        Play.Send("ShopManager", "SetActiveUpgrades");
        // Shield is bought first, so it is free. The coins upgrade then costs more than the 20
        // coins, fails, and hides underline0.
        Play.Send("ShopManager", "BuyUpgrade", "shield");
        Play.Send("ShopManager", "BuyUpgrade", "coins");
        Assert.False(Play.Shown("underline0"));
        Assert.True(Play.Shown("shieldBar0"));
        Assert.False(Play.Shown("coinsBar0"));

        Play.Send("ShopManager", "SetActiveHearts");
        // A 60-coin pack is out of reach, so the lives stay at the default 9.
        Play.Send("ShopManager", "BuyHearts", "60");
        Assert.False(Play.Shown("underline0"));
        Assert.Equal(9, SPlayerPrefs.GetInt("LivesCount", 9));

        Play.Send("UIManager", "OpenSkipTask", "1");
        // A 50-coin skip with 20 coins shows the shortfall, 30, and leaves the skip window open.
        Play.Send("ShopManager", "BuySkipTask", "50");
        Assert.True(Play.Shown("notEnoughMoneyWindow"));
        Assert.Equal("30", Play.Label("notEnoughMoneyText"));
        Assert.True(Play.Shown("skipTaskWindow"));
        Play.Send("UIManager", "CloseEnoutMoneyWindow");
        Assert.False(Play.Shown("notEnoughMoneyWindow"));
        Engine.Step();
        Assert.Equal("20", Play.Label("coinsText"));
    }

    [Fact]
    public void SpaceSkinCostsThreeHundredCoinsAndStaysChosenAfterARestart()
    {
        // One coin short of 300: the buy button stays and the saved coins are unchanged.
        OpenShop(299);
        Play.Send("ShopManager", "SetActiveSkins");
        Send("BuySkin", 601);
        Assert.False(Play.Shown("underline0"));
        Assert.True(Play.Shown("buySkinButton5"));
        Assert.Equal(299, SPlayerPrefs.GetInt("MoneyCount", 0));

        OpenShop(300);
        // With exactly 300 the coins fall to 0. Skin 6 becomes the one in use and skin 0 gets a
        // use button.
        Send("BuySkin", 601);
        Engine.Step();
        Assert.Equal("0", Play.Label("coinsText"));
        Assert.False(Play.Shown("buySkinButton5") || Play.Shown("buySkinButton6"));
        Assert.True(Play.Shown("usedButton6") && Play.Shown("useButton0"));

        Play.Again();
        Play.Send("UIManager", "ShowShopWindow");
        Assert.True(Play.Shown("usedButton6"));
        Play.Send("UIManager", "HideShopWindow");
        Play.Send("Game", "playGame");
        Engine.Step();
        Assert.True(Play.Shown("HeroSpace(Clone)"));

        Play.Send("UIManager", "ShowShopWindow");
        Send("ChooseSkin", 0);
        Assert.True(Play.Shown("usedButton0") && Play.Shown("useButton6"));
        Assert.False(Play.Shown("usedButton6"));
        // ChooseSkin 3 names a skin that has not been bought, so skin 0 stays in use.
        Send("ChooseSkin", 3);
        Assert.True(Play.Shown("usedButton0"));
    }

    [Fact]
    public void LevelSkinNeedsTheLevelAndTwentyItems()
    {
        OpenShop(0, ("Achivments_level", 3), ("cherries_number", 20));
        Assert.Equal("20/20", Play.Label("cherriesText"));
        // Level 3 with enough items: the buy fails and the level text's scale is changed instead.
        Send("BuySkin", 1);
        Engine.Step();
        Assert.NotEqual(Vector3.one, GameObject.Find("ammonLevelText").transform.localScale);
        Assert.True(Play.Shown("buySkinButton0"));

        // Level 4 hides the level text, but 19 of 20 items still block the buy.
        OpenShop(0, ("Achivments_level", 4), ("cherries_number", 19));
        Assert.False(Play.Shown("ammonLevelText"));
        Send("BuySkin", 1);
        Assert.True(Play.Shown("buySkinButton0"));

        OpenShop(0, ("Achivments_level", 4), ("cherries_number", 20));
        Send("BuySkin", 1);
        Assert.False(Play.Shown("buySkinButton0"));
        Assert.True(Play.Shown("usedButton1"));
    }

    [Fact]
    public void StorePurchasesGoThroughOnlyWhenPaid()
    {
        // Neither product is marked paid, so nothing changes.
        OpenShop(0);
        Send("BuySkin", 3);
        Play.Send("ShopManager", "BuyProduct", "140");
        Engine.Run(0.1f);
        Assert.True(Play.Shown("buySkinButton2"));
        Assert.Equal("0", Play.Label("coinsText"));

        // Once marked paid, the skin is used and 140 coins land in both the label and the saved
        // value.
        AndroidInAppPurchaseManager.MarkPaidForTest("skin.groovy");
        AndroidInAppPurchaseManager.MarkPaidForTest("140coins");
        Send("BuySkin", 3);
        Play.Send("ShopManager", "BuyProduct", "140");
        Engine.Run(0.1f);
        Assert.False(Play.Shown("buySkinButton2"));
        Assert.True(Play.Shown("usedButton3"));
        Assert.Equal("140", Play.Label("coinsText"));
        Assert.Equal(140, SPlayerPrefs.GetInt("MoneyCount", 0));
    }

    [Fact]
    public void StarterPackForCoinsGivesThreeSkinsOnceAndWithoutCoinsOffersTheStorePack()
    {
        OpenShop(1100);
        // The pack costs 400 (1100 leaves 700), and the second send takes nothing.
        Play.Send("ShopManager", "BuyStarterPackForCoins");
        Play.Send("ShopManager", "BuyStarterPackForCoins");
        Engine.Step();
        Assert.Equal("700", Play.Label("coinsText"));
        Assert.False(Play.Shown("buySkinButton2") || Play.Shown("buySkinButton3") || Play.Shown("buySkinButton6"));
        Assert.True(Play.Shown("usedButton4"));

        OpenShop(100);
        // 100 coins are too few, so the store pack is offered and stays unpaid. Once paid it adds
        // 800 (100 + 800 = 900) but leaves skin 3 to be bought.
        Play.Send("ShopManager", "BuyStarterPackForCoins");
        Engine.Run(0.1f);
        Assert.Equal("100", Play.Label("coinsText"));
        AndroidInAppPurchaseManager.MarkPaidForTest("800coins");
        Play.Send("ShopManager", "BuyStarterPackForCoins");
        Engine.Run(0.1f);
        Assert.Equal("900", Play.Label("coinsText"));
        Assert.True(Play.Shown("buySkinButton3"));
    }

    /// <summary>
    /// A player with these coins and saved values starts the game and opens the shop.
    /// </summary>
    static void OpenShop(int coins, params (string key, int value)[] saved)
    {
        // MoneyCount goes first, ahead of the other saved pairs.
        Play.Saved(saved.Prepend(("MoneyCount", coins)).ToArray());
        Play.Send("UIManager", "ShowShopWindow");
        Engine.Step();
    }

    /// <summary>
    /// What a skin button does: its click calls the shop with the skin's number.
    /// </summary>
    static void Send(string method, int skin)
    {
        // SendMessage delivers the int as the method's single argument.
        GameObject.Find("ShopManager").SendMessage(method, skin);
    }
}

/*
 * Checks the boost shop: Buy sets up a player past the tutorial with a chosen coin count and a
 * best distance of 1000, starts a game and buys one boost through BoostsController, and each test
 * then reads the coin count, the stock labels or how the run goes after hits.
 */
using UnityEngine;
using Xunit;

public class BoostTests
{
    static void Buy(string boost, int money = 20)
    {
        Play.AfterTutorial(("MoneyCount", money), ("BestDistance", 1000));
        Play.Send("Game", "playGame");
        Engine.Run(1);
        Play.Send("BoostsController", "BuyItem", boost);
    }

    [Fact]
    public void RedBootsBoughtBeforeTheRunRushItsStartPastObstacles()
    {
        Buy("red_boots");
        // From 20 coins, a pair of red boots costs 5.
        Assert.Equal(15, Play.Money);
        Play.StartFromBoosts();
        Assert.True(int.Parse(Play.Label("speed")) > 200);
        Play.Hit();
        Assert.False(Play.Shown("SaveMeWindow"));
        Assert.Equal(15, PlayerPrefs.GetInt("MoneyCount", 0));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASecondPairBoughtForTheSameRunIsKeptInStock()
    {
        Buy("red_boots");
        // The first pair goes to this run, so stock reads 0; a second pair at another 5 coins goes
        // to stock.
        Assert.Equal("0", Play.Label("boostCount0"));
        Play.Send("BoostsController", "BuyItem", "red_boots");
        Assert.Equal("1", Play.Label("boostCount0"));
        Assert.Equal(10, Play.Money);
    }

    [Fact]
    public void TooFewCoinsForABoostOfferACoinPackThatOncePaidPaysForIt()
    {
        Buy("shield", 3);
        // 3 coins against the shield's price of 5 leaves 2 short, and the shield is not stocked.
        Assert.Contains("You need 2 coins", AndroidDialog.Open[0].message);
        Assert.Equal("0", Play.Label("boostCount2"));
        // Marking the pack paid lets the yes answer complete the purchase: 3 + 140 = 143, and the
        // shield's 5 then leaves 138.
        AndroidInAppPurchaseManager.MarkPaidForTest("140coins");
        AndroidDialog.Answer(AndroidDialogResult.YES);
        Engine.Run(0.5f);
        Assert.Equal(143, Play.Money);
        Play.Send("BoostsController", "BuyItem", "shield");
        Assert.Equal(138, Play.Money);
    }

    [Fact]
    public void AShieldBoughtBeforeTheRunTakesOneHit()
    {
        Buy("shield");
        Play.StartFromBoosts();
        SpriteRenderer icon = GameObject.Find("bonus0").GetComponent<SpriteRenderer>();
        Play.Drive(() => icon.color.a == 1);
        Play.Hit();
        // Two hits pass without the SaveMeWindow; only the third brings it up.
        Play.Hit();
        Assert.False(Play.Shown("SaveMeWindow"));
        Play.Hit();
        Assert.True(Play.Shown("SaveMeWindow"));
    }

    [Fact]
    public void BlueBootsCarryTheHeroOnFromTheFirstHitThenTheRunEnds()
    {
        Buy("blue_boots");
        Play.StartFromBoosts();
        Play.Hit();
        Assert.False(Play.Shown("SaveMeWindow"));
        Play.Drive(5.5f);
        Assert.True(Play.Shown("SaveMeWindow"));
        Assert.True(int.Parse(Play.Label("speed")) >= 240);
    }
}

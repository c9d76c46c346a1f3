/*
 * Drives the save-me window that follows Play.Hit in a later run, using the Play and Engine
 * helpers, and checks four outcomes: paying in coins, paying with too few coins, skipping, and
 * skipping once the free upgrade is taken. Each test sets up its saved values, starts the run and
 * triggers the hit before it sends the window's button messages, so the window is showing when the
 * messages reach it.
 */
using Parse;
using UnityEngine;
using Xunit;

public class SaveMeTests
{
    [Fact]
    public void ARevivePaidInCoinsDoublesThePriceOfTheNext()
    {
        Play.AfterTutorial(("MoneyCount", 20));
        Play.LaterRun();
        Play.Hit();
        Assert.Equal("1", Play.Label("coinPrice"));
        int money = Play.Money;
        // The "0" option pays with coins. The 3.5 seconds give the window time to close before the
        // balance is read.
        Play.Send("SaveMeWindow", "onBtnPay", "0");
        Engine.Run(3.5f);
        Assert.False(Play.Shown("SaveMeWindow"));
        // The price was 1, so a balance of 20 becomes 19, both in memory and in PlayerPrefs.
        Assert.Equal(money - 1, Play.Money);
        Assert.Equal(money - 1, PlayerPrefs.GetInt("MoneyCount", 0));
        Play.Hit();
        // A second hit in the same run shows 2, double the first price.
        Assert.Equal("2", Play.Label("coinPrice"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TooFewCoinsOfferACoinPackThatStaysUnpaidAndNoVideoAdIsOffered()
    {
        Play.AfterTutorial(("BestDistance", 1000), ("restart_count", 1));
        Play.LaterRun();
        Play.Hit();
        Assert.False(Play.Shown("clickOnAdsLabel"));
        Play.Send("SaveMeWindow", "onBtnPay", "4");
        Play.Send("SaveMeWindow", "onBtnPay", "0");
        // With no coins against a price of 1, the dialog asks for exactly 1 coin.
        Assert.Contains("You need 1 coins", AndroidDialog.Open[0].message);
        Engine.Run(3);
        // The window stays open while the dialog waits for an answer. Answering YES closes it and
        // leaves the coins at 0.
        Assert.True(Play.Shown("SaveMeWindow"));
        AndroidDialog.Answer(AndroidDialogResult.YES);
        Engine.Run(3);
        Assert.False(Play.Shown("SaveMeWindow"));
        Assert.Equal(0, Play.Money);
        Assert.Equal(0, PlayerPrefs.GetInt("MoneyCount", 0));
        // Default 9 makes the read meaningful: 8 means one life was spent, not that the key was
        // missing.
        Assert.Equal(8, PlayerPrefs.GetInt("LivesCount", 9));
    }

    [Fact]
    public void ASkipCostsALifeKeepsTheBestAndEndsOnTheShopOffer()
    {
        Play.AfterTutorial();
        Play.LaterRun();
        Play.Hit();
        Play.Send("SaveMeWindow", "SkipSavaMe");
        Engine.Run(0.5f);
        Assert.Equal("8", Play.Label("livesCount"));
        Assert.Equal(8, PlayerPrefs.GetInt("LivesCount", 9));
        int best = PlayerPrefs.GetInt("BestDistance", 0);
        // The saved best is the run's distance cast to int, so a run of 123.7 is stored as 123.
        Assert.Equal((int)Logic.main._distance, best);
        // Waits until a Parse query for a user with this score completes, before the shop check.
        Play.Until(() => ParseUser.Query.WhereEqualTo("score", (long)best).FirstAsync().Status == System.Threading.Tasks.TaskStatus.RanToCompletion);
        Assert.True(Play.Shown("ShopWindow"));
        Play.Send("UIManager", "HideShopWindow");
        Assert.True(Play.Shown("loseWindow"));
        // OnReviveWindow sent after OnMission leaves only the revive window up.
        Play.Send("Game", "OnMission");
        Play.Send("Game", "OnReviveWindow");
        Assert.True(Play.Shown("ReviveWindow"));
        Assert.False(Play.Shown("MissionWindow"));
    }

    [Fact]
    public void WithTheFreeUpgradeTakenARunEndRestartsTheRun()
    {
        Play.AfterTutorial(("free_upgrade_bought", 1));
        Play.LaterRun();
        Play.Hit();
        Play.Send("SaveMeWindow", "SkipSavaMe");
        Engine.Run(1);
        // With free_upgrade_bought set, starting from the boosts gives a fresh run: the game is
        // started and the distance is still under 50.
        Play.StartFromBoosts();
        Assert.True(Logic.main.isGameStarted);
        Assert.True(Logic.main._distance < 50);
    }
}

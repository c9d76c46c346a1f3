/*
 * Covers start-up with the Play, Engine and Parse helpers. The first start signs up a temporary
 * Parse user, and later starts log in with the stored name. A stored name the server lacks is
 * replaced by a new signup. The second start shows the saved coins and best distance, and gives
 * back one life once.
 */
using Parse;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartSignsUpATempUserAndTheNextLogsInWithIt()
    {
        Play.Fresh();
        Assert.True(Play.Shown("MainMenu"));
        Play.Until(() => ParseUser.CurrentUser != null);
        string username = SaveManager.Instance.TempUsername;
        Assert.False(string.IsNullOrEmpty(username));
        Assert.Equal(username, ParseUser.CurrentUser.Username);
        Assert.Equal("9", Play.Label("livesCount"));

        SPlayerPrefs.SetInt("MoneyCount", 42);
        SPlayerPrefs.Save();
        // Logging out forces the next start to log in again with the stored name. The coins were
        // saved first so they carry over.
        ParseUser.LogOut();
        Play.Again();
        Play.Until(() => ParseUser.CurrentUser != null);
        Assert.Equal(username, SaveManager.Instance.TempUsername);
        Assert.Equal(username, ParseUser.CurrentUser.Username);
        Assert.Equal("42", Play.Label("moneyCopy"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASavedUserTheServerDoesNotKnowIsSignedUpAnew()
    {
        Engine.Reset();
        // The test's name says the server does not know this user, so start-up signs up a
        // different one.
        PlayerPrefs.SetString("tempUsername", "404");
        MainScene.Start();
        Play.Until(() => ParseUser.CurrentUser != null);
        Assert.NotEqual("404", SaveManager.Instance.TempUsername);
        Assert.Equal(SaveManager.Instance.TempUsername, ParseUser.CurrentUser.Username);
    }

    [Fact]
    public void SecondStartShowsTheSavedCoinsBestAndLivesAfterAOneTimeHeartGift()
    {
        Play.FirstRun();
        Play.Send("CutSceneWindow", "Skip");
        Engine.Run(1);
        // A coin placed at 150 is collected before the run ends on a spike, costing one life: 9
        // becomes 8.
        Play.Put(PlayDirector.main.coins[0], 150);
        Play.EndOnSpike();
        string coins = Play.Label("money");
        int best = Play.Distance();
        Assert.Equal("8", Play.Label("livesCount"));
        Assert.Equal(0, SPlayerPrefs.GetInt("lives_gave", 0));

        // On the next start the lives read 9 again, one life given back. The saved coins and the
        // best distance are shown too.
        Play.Again();
        Assert.Equal(coins, Play.Label("moneyCopy"));
        Assert.Equal("9", Play.Label("livesCount"));
        Play.Send("Game", "playGame");
        Engine.Run(1);
        Assert.Equal("- " + best + " m", Play.Label("textMesh"));
        Play.StartFromBoosts();
        Play.EndOnSpike();
        // Another run costs a life again.
        Assert.Equal("8", Play.Label("livesCount"));

        // A further restart keeps 8: the gift is given only once.
        Play.Again();
        Assert.Equal("8", Play.Label("livesCount"));
        Assert.Empty(Engine.Errors);
    }
}

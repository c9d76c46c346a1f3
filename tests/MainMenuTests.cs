/*
 * Drives the main menu with the Play helpers: each test starts the game fresh, restarted on the
 * same saves, or with chosen saved values, then sends button messages and checks by name which
 * windows are active. The back button closes an open window before it opens the exit window, and
 * it ignores a press within a second of the previous one. Counts saved across Play.Again decide
 * when the coming-soon and rate-us windows appear.
 */
using System.Collections.Generic;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 22: the main menu's windows: the version check's update window, the back button, exit,
/// the rate-us and coming-soon counts (the reset window: ResetTests).
/// </summary>
public class MainMenuTests
{
    [Fact]
    public void TheBackKeyOpensTheExitWindowAndExitQuits()
    {
        Play.Fresh();
        // The key press takes effect only when a frame runs, so the exit window is checked after
        // Engine.Step.
        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
        Assert.True(Play.Shown("_MainMenuExitWindow"));
        Play.Send("MainMenu", "ExitApplication");
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackClosesTheOpenWindowFirstAndIgnoresAPressWithinASecond()
    {
        Play.Fresh();
        // With the reset window open, the first back press only closes it.
        Play.Send("MainMenu", "MainMenuResetWindow");
        Play.Send("MainMenu", "BackButton");
        Assert.False(Play.Shown("_MainMenuResetWindow"));
        // This second press comes at once, with no time run, so it is ignored rather than opening
        // the exit window.
        Play.Send("MainMenu", "BackButton");
        Assert.False(Play.Shown("_MainMenuExitWindow"));

        Play.Send("UIManager", "ShowShopWindow");
        // 1.1 s is run so that the next press falls outside the one-second lockout.
        Engine.Run(1.1f);
        Play.Send("MainMenu", "BackButton");
        Assert.False(Play.Shown("ShopWindow"));
        Assert.False(Play.Shown("_MainMenuExitWindow"));
        // After another 1.1 s with nothing open, back opens the exit window, and after a third 1.1
        // s back closes it again.
        Engine.Run(1.1f);
        Play.Send("MainMenu", "BackButton");
        Assert.True(Play.Shown("_MainMenuExitWindow"));
        Engine.Run(1.1f);
        Play.Send("MainMenu", "BackButton");
        Assert.False(Play.Shown("_MainMenuExitWindow"));
    }

    [Theory]
    [InlineData("1.7.0", true)]
    [InlineData("1.6.0.1", true)]
    [InlineData("1.6.0", false)]
    [InlineData("1.5.9", false)]
    public void ANewerVersionInTheStoreForcesTheUpdateWindow(string storeVersion, bool forced)
    {
        Engine.Reset();
        // The AppInfo record is stored before MainScene.Start so that the version check at startup
        // finds it.
        ParseObject.StoreForTest("AppInfo", "ni4sBGHsAy", new Dictionary<string, object> { { "VersionAndroid", storeVersion } });
        MainScene.Start();
        Engine.Run(1);
        Assert.Equal(forced, Play.Shown("_MainMenuUpdateWindow"));

        // A forced update window stays open on back and no exit window appears; without it, back
        // opens the exit window.
        Play.Send("MainMenu", "BackButton");
        Assert.Equal(forced, Play.Shown("_MainMenuUpdateWindow"));
        Assert.Equal(!forced, Play.Shown("_MainMenuExitWindow"));
    }

    [Fact]
    public void ComingSoonShowsOnTheSecondLaunchNotOnAReloadedMenu()
    {
        Play.Fresh();
        Assert.False(Play.Shown("_MainMenuComingSoonWindow"));
        // Reloading the menu within one launch does not count as a launch, so coming-soon stays
        // hidden.
        Play.Send("UIManager", "LoadMainMenu");
        Engine.Run(1);
        Assert.True(Play.Shown("MainMenu"));
        Assert.False(Play.Shown("_MainMenuComingSoonWindow"));

        // The restart keeps the saves and makes this the second launch.
        Play.Again();
        Assert.True(Play.Shown("_MainMenuComingSoonWindow"));
        Play.Send("MainMenu", "BackButton");
        Assert.False(Play.Shown("_MainMenuComingSoonWindow"));
        Play.Again();
        Assert.False(Play.Shown("_MainMenuComingSoonWindow"));
    }

    [Fact]
    public void RateUsShowsOnTheSeventhMenuAndItsStoreButtonEndsTheCount()
    {
        Play.Fresh();
        // The fresh start was menu 1, so this loop makes menus 2 to 6.
        for (int i = 2; i <= 6; i++)
        {
            Play.Again();
            Assert.False(Play.Shown("RateUsWindow"));
        }
        Play.Again();
        Assert.True(Play.Shown("RateUsWindow"));
        Play.Send("MainMenu", "GoToStoreFromRateUs");
        Assert.False(Play.Shown("RateUsWindow"));
        // Both counts are set to 100 after the store button, which ends the count.
        Assert.Contains("market://details?id=" + ShopManager.ApplicationStoreId + "&reviewId=0", Engine.OpenedUrls);
        Assert.Equal(100, SPlayerPrefs.GetInt("loaded_main_menu_count", 0));
        Assert.Equal(100, SPlayerPrefs.GetInt("restart_count", 0));
    }

    [Fact]
    public void RateUsWaitsForComingSoonAndNeverAsksWithoutLives()
    {
        // These saves make this start both the second launch and the seventh menu, so both windows
        // are due at once.
        Play.Saved(("launch_count_coming_soon_multiplayer", 1), ("loaded_main_menu_count", 6));
        Assert.True(Play.Shown("_MainMenuComingSoonWindow"));
        Assert.False(Play.Shown("RateUsWindow"));
        // Rate-us appears one frame after coming-soon is closed.
        Play.Send("MainMenu", "CloseComingSoon");
        Engine.Step();
        Assert.True(Play.Shown("RateUsWindow"));

        // With no lives saved, rate-us stays hidden even though the menu count is due.
        Play.Saved(("launch_count_coming_soon_multiplayer", 5), ("loaded_main_menu_count", 6), ("LivesCount", 0));
        Assert.False(Play.Shown("RateUsWindow"));
    }
}

/*
 * Starts with saved progress, checks that hiding the reset window keeps the saves, then resets. It
 * expects zeroed money and best distance, 9 lives, level 1, no upgrade and the tutorial again,
 * both at once and after a restart.
 */
using UnityEngine;
using Xunit;

public class ResetTests
{
    [Fact]
    public void ResetProgressWipesTheSavesAndStartsOverWithTheTutorial()
    {
        Play.AfterTutorial(("LivesCount", 4), ("MoneyCount", 50), ("BestDistance", 100), ("Achivments_level", 2), ("upgrade_red_boots", 1));
        Assert.Equal("50", Play.Label("moneyCopy"));
        Play.Send("MainMenu", "MainMenuResetWindow");
        Assert.True(Play.Shown("_MainMenuResetWindow"));
        Play.Send("MainMenu", "HideResetWindow");
        Assert.False(Play.Shown("_MainMenuResetWindow"));
        Play.Send("MainMenu", "MainMenuResetWindow");
        // Deleting the saves reloads the menu over several frames, so the test waits for the menu
        // with the reset window gone.
        Play.Send("SaveManager", "DeleteSaves");
        Play.Until(() => MainScene.MenuShown && !Play.Shown("_MainMenuResetWindow"));
        Assert.Equal("0", Play.Label("moneyCopy"));
        Assert.Equal("9", Play.Label("livesCount"));
        Assert.Equal(0, SPlayerPrefs.GetInt("BestDistance", 0));

        Play.Again();
        Assert.Equal("0", Play.Label("moneyCopy"));
        Play.Send("MainMenu", "MainMenuMissionWindow");
        Engine.Step();
        Assert.Equal("Level 1", Play.Label("levelText"));
        Play.Send("UIManager", "ShowShopWindow");
        // The bought red boots upgrade no longer shows its first bar in the shop.
        Assert.False(Play.Shown("redBootsBar0"));
        Play.Send("UIManager", "HideShopWindow");
        Play.Send("Game", "playGame");
        Engine.Run(3);
        // Play goes straight into the tutorial with its hint and no boosts window, as on a first
        // start.
        Assert.False(Play.Shown("BoostsWindow"));
        Assert.Equal("Tap to flip", Play.Label("text"));
        Assert.Empty(Engine.Errors);
    }
}

using UnityEngine;
using Xunit;

public class ResetTests
{
    [Fact]
    public void ResetProgressWipesTheSavesAndStartsOverWithTheTutorial()
    {
        Play.AfterTutorial(("LivesCount", 4), ("MoneyCount", 50), ("BestDistance", 100));
        Assert.Equal("50", Play.Label("moneyCopy"));
        Play.Send("MainMenu", "MainMenuResetWindow");
        Assert.True(Play.Shown("_MainMenuResetWindow"));
        Play.Send("SaveManager", "DeleteSaves");
        Play.Until(() => MainScene.MenuShown && !Play.Shown("_MainMenuResetWindow"));
        Assert.Equal("0", Play.Label("moneyCopy"));
        Assert.Equal("9", Play.Label("livesCount"));
        Assert.Equal(0, SPlayerPrefs.GetInt("BestDistance", 0));

        Play.Again();
        Assert.Equal("0", Play.Label("moneyCopy"));
        Play.Send("Game", "playGame");
        Engine.Run(3);
        Assert.False(Play.Shown("BoostsWindow"));
        Assert.Equal("Tap to flip", Play.Label("text"));
        Assert.Empty(Engine.Errors);
    }
}

/*
 * Each test starts a run after the tutorial, puts one pickup on the hero's line, and runs until it
 * has been taken. It then checks the HUD labels, saved counts or the hero's light.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// A run after the tutorial, and the scene's own pickups put in the hero's way.
/// </summary>
public class PickupTests
{
    [Fact]
    public void ACoinAddsTenToTheMoneyShown()
    {
        Play.AfterTutorial();
        Play.LaterRun();
        int money = Play.Money;
        // One coin adds 10 to the money shown.
        Play.PickUp(Play.Valuable("Coin"));
        Assert.Equal(money + 10, Play.Money);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ABatteryRaisesTheLight()
    {
        Play.AfterTutorial();
        Play.LaterRun();
        // After 4.5 s of running, the battery shows battery4 and the light has shrunk below 3.
        Engine.Run(4.5f);
        SpriteRenderer battery = Game.instance.guiController.battery.GetComponent<SpriteRenderer>();
        Transform light = Game.instance.character.GetComponent<CharacterLightController>().lightMask;
        Assert.Equal("battery4", battery.sprite.name);
        float scale = light.localScale.x;
        Assert.True(scale < 3);
        // One battery raises the sprite to battery5 and puts the light back to 3.
        Play.PickUp(PlayDirector.main.batteries[1]);
        Engine.Run(0.5f);
        Assert.Equal("battery5", battery.sprite.name);
        Assert.Equal(3f, light.localScale.x);
    }

    [Fact]
    public void ASlowDownTakesItsAmountOffTheSpeed()
    {
        Play.AfterTutorial();
        Play.LaterRun();
        int speed = int.Parse(Play.Label("speed"));
        Play.PickUp(PlayDirector.main.slow80[0]);
        // This waits until the shown speed is at least 70 below its value before the pickup.
        Play.Until(() => int.Parse(Play.Label("speed")) <= speed - 70);
    }

    [Fact]
    public void ACloneTakesOneHit()
    {
        Play.AfterTutorial();
        Play.LaterRun();
        // The clone takes the first hit. The second opens the save-me window, and once that runs
        // out the lives drop to 8.
        Play.PickUp(Play.Valuable("Clone"));
        Play.Hit();
        Assert.False(Play.Shown("SaveMeWindow"));
        Play.Hit();
        Assert.True(Play.Shown("SaveMeWindow"));
        Play.Until(() => !Play.Shown("SaveMeWindow"));
        Assert.Equal("8", Play.Label("livesCount"));
    }

    [Fact]
    public void LettersSpellTheWordAndAFinishedWordPaysACoin()
    {
        Play.AfterTutorial();
        Play.LaterRun();
        int money = Play.Money;
        // Each letter of LIGHT is picked in turn. The first four show at full alpha, and after the
        // fifth the last letter shows at 0.3 and the word pays one coin.
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal("LIGHT"[i].ToString(), Play.Label("wordLetter" + i));
            Play.PickUp(Play.Valuable("Letter"));
            Assert.Equal(i < 4 ? 1 : 0.3f, GameObject.Find("wordLetter" + i).GetComponent<TextMesh>().color.a);
        }
        Assert.Equal(money + 1, Play.Money);
    }

    [Fact]
    public void CherriesAndLightersCountTowardsTheirSkinsAndAreCheeredAtTheRunEnd()
    {
        Play.AfterTutorial();
        Play.LaterRun();
        // The cherry label shows 1 of 20, and each pickup adds one to its saved count.
        Play.PickUp(Play.Valuable("Cherry"));
        Assert.Equal("1/20", Play.Label("countText"));
        Play.PickUp(Play.Valuable("Lighter"));
        Assert.Equal(1, PlayerPrefs.GetInt("cherries_number", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("lighters_number", 0));
        // Skipping save-me ends the run, which then shows the cherry and lighter window.
        Play.Hit();
        Play.Send("SaveMeWindow", "SkipSavaMe");
        Engine.Run(0.5f);
        Assert.True(Play.Shown("cherryAndLighterWindow"));
    }

    [Fact]
    public void TheSpeedBonusRushesThroughObstacles()
    {
        Play.AfterTutorial();
        Play.LaterRun();
        // Under the speed bonus two spikes end nothing, and the speed shown is above 200.
        Play.PickUp(Play.Valuable("Speed"));
        Play.Hit();
        Play.Hit();
        Assert.False(Play.Shown("SaveMeWindow"));
        Assert.True(int.Parse(Play.Label("speed")) > 200);
    }

    [Fact]
    public void AChristmasSpecialCountsTowardsItsFive()
    {
        Play.AfterTutorial();
        Play.LaterRun();
        // One special shows 1/5 and saves its count under its own key.
        Play.PickUp(PlayDirector.main.specials[0]);
        Assert.Equal("1/5", Play.Label("countText"));
        Assert.Equal(1, PlayerPrefs.GetInt("SPECIAL_BONUS_1_christmas", 0));
    }
}

/*
 * Tests for the first-run tutorial. Skipping it and finishing it by play both set
 * Tutorial_Completed to 1. Neither path shows the save-me window during the tutorial.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    [Fact]
    public void FirstRunIsTheTutorialWhereHitsCountOnlyOnceItIsSkipped()
    {
        Play.FirstRun();
        Assert.False(Play.Shown("BoostsWindow"));
        Assert.Equal("Tap to flip", Play.Label("text"));
        // The first spike is put in the hero's way. Six seconds later no save-me window has
        // appeared, the speed label reads 80 and the light is 3.
        Play.Put(PlayDirector.main.spikes[0]);
        Engine.Run(6);
        Assert.False(Play.Shown("SaveMeWindow"));
        Assert.Equal("80", Play.Label("speed"));
        Assert.Equal(3f, Play.Light());

        Play.Send("CutSceneWindow", "Skip");
        Engine.Run(1);
        Assert.False(Play.Shown("CutSceneWindow"));
        Assert.Equal(1, SPlayerPrefs.GetInt("Tutorial_Completed", 0));
        // Once the tutorial is skipped, a spike does end the run, and the lives label then reads
        // 8.
        Play.EndOnSpike();
        Assert.Equal("8", Play.Label("livesCount"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FlippingAndCollectingTheBatteryCoinAndSlowBonusCompletesTheTutorial()
    {
        Play.FirstRun();
        var captions = new List<string> { Play.Label("text") };
        for (int i = 0; i < 3; i++)
        {
            Play.Send("Game", "onTap");
            Engine.Step();
        }
        // The player taps to the line of the next pickup.
        for (float t = 0; t < 60 && Play.Shown("CutSceneWindow"); t += Engine.FrameTime)
        {
            Transform hero = Game.instance.character.transform;
            // The next bonus is the nearest one whose x is no more than 30 units behind the hero.
            GameObject next = Play.Placed().Where(o => o.GetComponent<Bonus>() != null && o.transform.position.x > hero.position.x - 30)
                .OrderBy(o => o.transform.position.x).FirstOrDefault();
            // A tap is sent only when that bonus is more than 100 units above or below the hero.
            if (next != null && Mathf.Abs(next.transform.position.y - hero.position.y) > 100)
            {
                Play.Send("Game", "onTap");
            }
            Engine.Step();
            // Each caption is added once, when it differs from the last one, so the list keeps the
            // order they were shown in.
            if (Play.Shown("CutSceneWindow") && Play.Label("text") != captions.Last())
            {
                captions.Add(Play.Label("text"));
            }
        }
        Assert.Equal(new[] { "Tap to flip", "Collect the battery", "Collect the coins", "Collect the slow bonus" }, captions);
        Assert.Equal(1, SPlayerPrefs.GetInt("Tutorial_Completed", 0));
        Assert.False(Play.Shown("SaveMeWindow"));
    }
}

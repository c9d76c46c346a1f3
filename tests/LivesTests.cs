/*
 * Checks the lives counter: a run spends a life, time since the stored count time gives lives
 * back, and with no lives left the game shows the more-hearts window instead of a run.
 * CountedMinutesAgo rewrites the stored day, hour, minute and second so that start-up sees that
 * many minutes as passed.
 */
using System;
using UnityEngine;
using Xunit;

public class LivesTests
{
    /// <summary>
    /// The time the lives were last counted from moved back, as if that long had passed.
    /// </summary>
    static void CountedMinutesAgo(int minutes)
    {
        DateTime then = DateTime.Now.AddMinutes(-minutes);
        SPlayerPrefs.SetInt("lifes_date_day", then.Day);
        SPlayerPrefs.SetInt("lifes_date_hour", then.Hour);
        SPlayerPrefs.SetInt("lifes_date_minute", then.Minute);
        SPlayerPrefs.SetInt("lifes_date_second", then.Second);
        SPlayerPrefs.Save();
    }

    [Fact]
    public void ARunCostsALifeAndTheMenuCountsDownToTheNext()
    {
        Play.AfterTutorial();
        Play.LaterRun();
        Play.EndOnSpike();
        Assert.Equal("8", Play.Label("livesCount"));
        var counted = new TimeSpan(SPlayerPrefs.GetInt("lifes_date_hour", -1), SPlayerPrefs.GetInt("lifes_date_minute", 0), SPlayerPrefs.GetInt("lifes_date_second", 0));
        // Adding 1440 before the modulo wraps the difference around midnight; the stored time must
        // be within a minute of now.
        Assert.InRange(((DateTime.Now.TimeOfDay - counted).TotalMinutes + 1440) % 1440, 0, 1);

        Play.Again();
        Assert.Equal("8", Play.Label("livesCount"));
        Assert.StartsWith("9 : ", Play.Label("bonusLifeTimerInMenu"));
    }

    [Fact]
    public void EachWholeWaitGivesALife()
    {
        Engine.Reset();
        PlayerPrefs.SetInt("LivesCount", 5);
        PlayerPrefs.SetInt("lives_gave", 1);
        CountedMinutesAgo(25);
        MainScene.Start();
        // Starting from 5 lives, 25 minutes give 2 more, reaching 7.
        Assert.Equal("7", Play.Label("livesCount"));
    }

    [Fact]
    public void AfterTheLastLifeTheMoreHeartsWindowOpensInsteadOfARun()
    {
        Play.AfterTutorial(("LivesCount", 1), ("free_upgrade_bought", 1));
        Play.LaterRun();
        Play.EndOnSpike();
        Assert.Equal("0", Play.Label("livesCount"));
        Assert.True(Play.Shown("loseWindow"));

        Play.Send("Game", "RestartAll");
        Engine.Run(1);
        Assert.True(MainScene.MenuShown);
        Assert.True(Play.Shown("moreHeartWindow"));
        Play.Send("UIManager", "CloseMoreHeart");
        Play.Send("Game", "playGame");
        Engine.Run(3);
        // playGame doesn't start a run: the more-hearts window comes back over the main menu, and
        // the boosts window stays closed.
        Assert.True(Play.Shown("moreHeartWindow"));
        Assert.True(Play.Shown("MainMenu"));
        Assert.False(Play.Shown("BoostsWindow"));
    }
}

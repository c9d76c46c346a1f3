using UnityEngine;
using Xunit;

/// <summary>
/// Job 10: missions and levels (Achivments): counters, a completed task, level up, skip task, the
/// 5000 m reward.
/// </summary>
public class MissionsTests
{
    [Fact]
    public void FlipsCompleteTheirTaskAndTheRunEndShowsIt()
    {
        Play.AfterTutorial();
        Play.LaterRun();
        for (int i = 0; i < 50; i++)
        {
            Play.Send("Game", "onTap");
            Engine.Step();
        }
        Play.Put(Play.Valuable("Coin"), 150);
        for (int i = 0; i < 120 && !Play.Shown("MissionWindow"); i++)
        {
            Engine.Run(0.5f);
        }
        Assert.Equal("Flip 50 times  done", Play.Label("task2"));
        // The placed coin counts 10; the run may have given one or two more.
        Assert.Matches("^Collect 30 coins  1[0-9]/30$", Play.Label("task0"));
        Assert.Equal(1, SPlayerPrefs.GetInt("Achivments_task2", 0));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SkippedTasksAreDoneAndTheThirdRaisesTheLevelWithNewTasks()
    {
        Play.AfterTutorial(("MoneyCount", 300), ("Achivments_taps", 20));
        Play.Send("MainMenu", "MainMenuMissionWindow");
        Engine.Step();
        Assert.Equal("Flip 50 times  20/50", Play.Label("task2"));
        Skip(1);
        Engine.Step();
        Assert.False(Play.Shown("skipTaskWindow"));
        Assert.Equal("Avoid 15 obstacles  done", Play.Label("task1"));
        Assert.Equal("250", Play.Label("moneyCopy"));
        Skip(0);
        Skip(2);
        Engine.Step();
        Assert.Equal("Level 2", Play.Label("levelText"));
        Assert.Equal("Avoid 30 obstacles  0/30", Play.Label("task0"));
        Assert.Equal("Flip 100 times  0/100", Play.Label("task1"));
        Assert.Equal("Collect 4 batteries  0/4", Play.Label("task2"));

        Play.Again();
        Play.Send("MainMenu", "MainMenuMissionWindow");
        Engine.Step();
        Assert.Equal("Level 2", Play.Label("levelText"));
        Assert.Equal("150", Play.Label("moneyCopy"));
    }

    [Fact]
    public void FiveThousandMetersGiveFiftyCoinsOnce()
    {
        Play.FirstRun();
        int coins = int.Parse(Play.Label("money"));
        // A run takes over ten minutes of game time to get there: it is put 10 m short.
        Logic.main._distance = 4990;
        Engine.Run(4);
        Assert.Equal((coins + 50).ToString(), Play.Label("money"));
        Assert.Equal(1, SPlayerPrefs.GetInt("Achivments_meters5000", 0));

        Logic.main._distance = 4990;
        Engine.Run(4);
        Assert.Equal((coins + 50).ToString(), Play.Label("money"));
    }

    /// <summary>
    /// A task's skip button, then the skip window's 50-coin button.
    /// </summary>
    static void Skip(int task)
    {
        Play.Send("UIManager", "OpenSkipTask", task.ToString());
        Play.Send("ShopManager", "BuySkipTask", "50");
    }
}

/*
 * Samples what the director places while Play.Drive flips the hero past the obstacles ahead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ObstacleTests
{
    [Fact]
    public void ObstaclesThickenAfter500Metres()
    {
        Play.AfterTutorial(("BestDistance", 5000));
        Play.LaterRun();
        var before = new List<int>();
        var after = new List<int>();
        GameObject last = null;
        Play.Drive(() =>
        {
            GameObject field = Game.instance._ground.fields[2];
            // A field is counted once, when a new object first fills slot 2. Each field's obstacle
            // count goes to before or after the 500 m mark, and sampling stops at six fields past
            // it.
            if (field != last)
            {
                SpawnContainer container = field.GetComponentInChildren<SpawnContainer>();
                (Logic.main._distance < 500 ? before : after).Add(container.top.transform.childCount + container.bottom.transform.childCount);
                last = field;
            }
            return after.Count == 6;
        });
        Assert.True(after.Average() > before.Average() + 1);
    }

    [Fact]
    public void NoMoreCoinsAreWeighedInWhileTheDirectorsCoinsAreOut()
    {
        Play.AfterTutorial();
        Play.LaterRun();
        // Once any coins are out, for three frames either the coin count is back to 0 or W_COIN is
        // 0.
        Play.Drive(() => ObstaclesController.main.coinsCount > 0);
        for (int i = 0; i < 3; i++)
        {
            Engine.Step();
            Assert.True(ObstaclesController.main.coinsCount == 0 || PlayDirector.W_COIN == 0);
        }
    }
}

using UnityEngine;
using Xunit;

public class OutrunFriendTests
{
    [Fact]
    public void TheRunShowsTheGapToTheRecordToBeatAndPassingItPaysACoin()
    {
        Play.AfterTutorial(("BestDistance", 20), ("free_upgrade_bought", 1));
        Play.Send("Game", "playGame");
        Engine.Run(1);
        Assert.Equal("- 20 m", Play.Label("textMesh"));
        Play.Send("Game", "DropAfterStart");
        Play.Until(() => Play.Distance() > 20);
        Engine.Run(1.2f);
        Assert.StartsWith("+ ", Play.Label("textMesh"));
        Assert.Equal("1", Play.Label("money"));

        // The run ends on a new best; the next run of the session is to beat that, once the
        // query for a friend to outrun has found none.
        Play.EndOnSpike();
        int best = SPlayerPrefs.GetInt("BestDistance", 0);
        Play.Until(() => Play.Shown("BoostsWindow") && Play.Label("textMesh") != "...");
        Assert.Equal("- " + best + " m", Play.Label("textMesh"));
    }
}

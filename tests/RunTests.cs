/*
 * Follows a later run from the boosts window to its end on a spike, then checks that an upgraded
 * red boots boost keeps the speed at 500 for longer.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
    [Fact]
    public void LaterRunWaitsOnBoostsThenSpeedsUpPlacesThingsAndEndsOnAnObstacle()
    {
        Play.AfterTutorial();
        Play.Send("Game", "playGame");
        // The boosts window holds the run for 20 s: the distance stays 0, the lives stay 9 and the
        // light stays 3.
        Engine.Run(20);
        Assert.True(Play.Shown("BoostsWindow"));
        Assert.Equal(0, Play.Distance());
        Assert.Equal("9", Play.Label("livesCount"));
        Assert.Equal(3f, Play.Light());

        Play.Send("Game", "DropAfterStart");
        Engine.Run(0.5f);
        Assert.False(Play.Shown("BoostsWindow"));
        // Speed and distance are read 0.5 s after the drop, and 2.5 s later both must have grown.
        int speed = int.Parse(Play.Label("speed")), distance = Play.Distance();
        Engine.Run(2.5f);
        Assert.True(int.Parse(Play.Label("speed")) > speed);
        Assert.True(Play.Distance() > distance);
        Assert.False(Play.Shown("SaveMeWindow"));
        // Six seconds of driving shrink the light and leave both obstacles and bonuses placed.
        Play.Drive(6);
        Assert.True(Play.Light() < 2.9f);
        var placed = Play.Placed().ToList();
        Assert.Contains(placed, o => o.GetComponent<EnemyCollider>() != null);
        Assert.Contains(placed, o => o.GetComponent<Bonus>() != null);

        float y = Game.instance.character.transform.position.y;
        Play.Send("Game", "onTap");
        Engine.Step();
        // A tap flips the hero in one frame between heights 390 and 165.
        Assert.Equal(y == 390 ? 165 : 390, Game.instance.character.transform.position.y);

        // Ending on the spike costs one life, and the distance shown becomes the saved best.
        Play.EndOnSpike();
        Assert.Equal("8", Play.Label("livesCount"));
        Assert.Equal(Play.Distance(), SPlayerPrefs.GetInt("BestDistance", 0));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UpgradedRedBootsCarryTheStartBoostFurther()
    {
        // Five coins are enough for the first upgrade, and the boost is then bought in the boosts
        // window.
        Play.AfterTutorial(("MoneyCount", 5));
        Play.Send("UIManager", "ShowShopWindow");
        Play.Send("ShopManager", "SetActiveUpgrades");
        Play.Send("ShopManager", "BuyUpgrade", "red_boots");
        Play.Send("UIManager", "HideShopWindow");
        Play.Send("Game", "playGame");
        Engine.Run(1);
        Play.Send("BoostsController", "BuyItem", "red_boots");
        Play.Send("Game", "DropAfterStart");
        // The speed is still 500 at 280 m but has changed by 340 m.
        Play.Until(() => Play.Distance() >= 280);
        Assert.Equal("500", Play.Label("speed"));
        Play.Until(() => Play.Distance() >= 340);
        Assert.NotEqual("500", Play.Label("speed"));
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
    /// <summary>
    /// A start on a machine whose first run (the tutorial) is done, as that run leaves it.
    /// </summary>
    internal static void StartAfterTutorial(int lives = 9, int coins = 0, int best = 0)
    {
        Engine.Reset();
        PlayerPrefs.SetInt("BestDistance", best);
        PlayerPrefs.SetInt("Tutorial_Completed", 1);
        PlayerPrefs.SetInt("LivesCount", lives);
        PlayerPrefs.SetInt("MoneyCount", coins);
        PlayerPrefs.SetInt("lives_gave", 1);
        MainScene.Start();
    }

    /// <summary>
    /// Play, then the boosts window's start button.
    /// </summary>
    internal static void LaterRun()
    {
        Play.Send("Game", "playGame");
        Engine.Run(1);
        Play.Send("Game", "DropAfterStart");
        Engine.Run(0.5f);
    }

    /// <summary>
    /// The scene's own prefab put on the hero's line, that far ahead of him, in the ground field
    /// there, as the director places its objects.
    /// </summary>
    internal static GameObject Place(GameObject prefab, float ahead)
    {
        FieldMover ground = Game.instance._ground;
        float x = Game.instance.character.transform.position.x + ahead;
        GameObject field = ground.fields.First(f => Mathf.Abs(f.transform.position.x - x) <= ground.fieldWidth / 2);
        SpawnContainer container = field.GetComponentInChildren<SpawnContainer>();
        GameObject line = Game.instance.position == Game.CharacterPosition.UP ? container.top : container.bottom;
        var placed = (GameObject)Object.Instantiate(prefab);
        placed.transform.parent = line.transform;
        placed.transform.position = new Vector3(x, line.transform.position.y, 0);
        return placed;
    }

    /// <summary>
    /// A spike just ahead; the run ends on it and the save-me window runs out.
    /// </summary>
    internal static void EndOnSpike()
    {
        Place(PlayDirector.main.spikes[0], 300);
        Play.Until(() => Play.Shown("SaveMeWindow"));
        Play.Until(() => !Play.Shown("SaveMeWindow"));
    }

    /// <summary>
    /// What the director and the test placed on the ground fields.
    /// </summary>
    internal static IEnumerable<GameObject> Placed()
    {
        return Game.instance._ground.fields.Select(f => f.GetComponentInChildren<SpawnContainer>())
            .SelectMany(c => c.top.transform.Cast<Transform>().Concat(c.bottom.transform.Cast<Transform>()))
            .Select(t => t.gameObject).Where(o => o.activeInHierarchy);
    }

    /// <summary>
    /// Runs on, tapping to the other line whenever an obstacle comes close on the hero's.
    /// </summary>
    internal static void Dodge(float seconds)
    {
        for (float t = 0; t < seconds; t += Engine.FrameTime)
        {
            float x = Game.instance.character.transform.position.x;
            float y = Game.instance.character.transform.position.y;
            if (Placed().Any(o => o.GetComponent<EnemyCollider>() != null
                && Mathf.Abs(o.transform.position.y - y) < 60 && o.transform.position.x > x - 80 && o.transform.position.x < x + 250))
            {
                Play.Send("Game", "onTap");
            }
            Engine.Step();
        }
    }

    internal static int Distance()
    {
        return int.Parse(Play.Label("distance").Split(' ')[0]);
    }

    internal static float Light()
    {
        return Game.instance.character.GetComponent<CharacterLightController>().lightMask.localScale.x;
    }

    [Fact]
    public void LaterRunOpensBoostsThenSpeedsUpPlacesThingsAndEndsOnAnObstacle()
    {
        StartAfterTutorial();
        Play.Send("Game", "playGame");
        Engine.Run(3);
        Assert.True(Play.Shown("BoostsWindow"));
        Assert.Equal(0, Distance());
        Assert.Equal(3f, Light());

        Play.Send("Game", "DropAfterStart");
        Engine.Run(0.5f);
        Assert.False(Play.Shown("BoostsWindow"));
        int speed = int.Parse(Play.Label("speed")), distance = Distance();
        Engine.Run(1);
        Assert.True(int.Parse(Play.Label("speed")) > speed);
        Assert.True(Distance() > distance);
        Dodge(6);
        Assert.True(Light() < 2.9f);
        var placed = Placed().ToList();
        Assert.Contains(placed, o => o.GetComponent<EnemyCollider>() != null);
        Assert.Contains(placed, o => o.GetComponent<Bonus>() != null);

        float y = Game.instance.character.transform.position.y;
        Play.Send("Game", "onTap");
        Engine.Step();
        Assert.Equal(y == 390 ? 165 : 390, Game.instance.character.transform.position.y);

        EndOnSpike();
        Assert.Equal("8", Play.Label("livesCount"));
        Assert.Equal(Distance(), SPlayerPrefs.GetInt("BestDistance", 0));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BatteryPickupRaisesTheLight()
    {
        StartAfterTutorial();
        LaterRun();
        Engine.Run(5.5f);
        Assert.True(Light() < 3);
        Place(PlayDirector.main.batteries[1], 200);
        Engine.Run(1);
        Assert.Equal(3f, Light());
    }

    [Fact]
    public void UpgradedRedBootsCarryTheStartBoostFurther()
    {
        StartAfterTutorial(coins: 5);
        Play.Send("UIManager", "ShowShopWindow");
        Play.Send("ShopManager", "SetActiveUpgrades");
        Play.Send("ShopManager", "BuyUpgrade", "red_boots");
        Play.Send("UIManager", "HideShopWindow");
        Play.Send("Game", "playGame");
        Engine.Run(1);
        Play.Send("BoostsController", "BuyItem", "red_boots");
        Play.Send("Game", "DropAfterStart");
        Play.Until(() => Distance() >= 280);
        Assert.Equal("500", Play.Label("speed"));
        Play.Until(() => Distance() >= 340);
        Assert.NotEqual("500", Play.Label("speed"));
    }

    [Fact]
    public void ACloneTakesOneHitForTheHero()
    {
        StartAfterTutorial();
        LaterRun();
        Place(PlayDirector.main.coins.First(c => c.GetComponent<Bonus>().type == Bonus.BonusType.DEF), 150);
        Place(PlayDirector.main.spikes[0], 400);
        Engine.Run(1.5f);
        Assert.False(Play.Shown("SaveMeWindow"));
        EndOnSpike();
        Assert.Equal("8", Play.Label("livesCount"));
    }
}

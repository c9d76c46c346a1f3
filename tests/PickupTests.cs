using UnityEngine;
using Xunit;

/// <summary>
/// A run after the tutorial, and the scene's own pickups and obstacles put in the hero's way.
/// </summary>
static class HeroRun
{
    /// <summary>
    /// A machine whose player has done the tutorial, up to the main menu.
    /// </summary>
    public static void Menu(int money, params (string key, int value)[] saved)
    {
        Engine.Reset();
        PlayerPrefs.SetInt("Tutorial_Completed", 1);
        PlayerPrefs.SetInt("MoneyCount", money);
        foreach (var pref in saved)
        {
            PlayerPrefs.SetInt(pref.key, pref.value);
        }
        MainScene.Start();
    }

    /// <summary>
    /// Play, then the boosts window's start button; returns once the run has settled.
    /// </summary>
    public static void Start(int money = 0, params (string key, int value)[] saved)
    {
        Menu(money, saved);
        Play.Send("Game", "playGame");
        Engine.Run(1);
        Go();
    }

    public static void Go()
    {
        Assert.True(Play.Shown("BoostsWindow"));
        Play.Send("Game", "DropAfterStart");
        Engine.Run(1.5f);
    }

    /// <summary>
    /// The prefab on the hero's line of the ground field there, that far ahead of him.
    /// </summary>
    public static GameObject Put(GameObject prefab, float ahead = 300)
    {
        float x = Game.instance.character.transform.position.x + ahead;
        FieldMover ground = Game.instance._ground;
        GameObject field = System.Array.Find(ground.fields, f => Mathf.Abs(f.transform.position.x - x) <= ground.fieldWidth / 2);
        SpawnContainer container = field.GetComponentInChildren<SpawnContainer>();
        GameObject line = Game.instance.position == Game.CharacterPosition.UP ? container.top : container.bottom;
        GameObject obj = Object.Instantiate(prefab) as GameObject;
        obj.transform.parent = line.transform;
        obj.transform.position = new Vector3(x, line.transform.position.y, 0);
        return obj;
    }

    /// <summary>
    /// Runs until the hero has picked the bonus up.
    /// </summary>
    public static void Meet(GameObject prefab, float ahead = 300)
    {
        GameObject bonus = Put(prefab, ahead);
        Play.Until(() => bonus == null);
    }

    /// <summary>
    /// Runs until done, flipping the hero past the obstacles ahead as a player would.
    /// </summary>
    public static void Drive(System.Func<bool> done)
    {
        for (int i = 0; i < 60 * 120 && !done(); i++)
        {
            bool up = Game.instance.position == Game.CharacterPosition.UP;
            if (Ahead(up, 0) && !Ahead(!up, -80))
            {
                Play.Send("Game", "onTap");
            }
            Engine.Step();
        }
        Assert.True(done());
    }

    public static void Drive(float seconds)
    {
        float end = Time.time + seconds;
        Drive(() => Time.time > end);
    }

    static bool Ahead(bool top, float from)
    {
        float x = Game.instance.character.transform.position.x;
        foreach (GameObject field in Game.instance._ground.fields)
        {
            SpawnContainer container = field.GetComponentInChildren<SpawnContainer>();
            foreach (Transform obj in (top ? container.top : container.bottom).transform)
            {
                float dx = obj.position.x - x;
                if (obj.GetComponent<EnemyCollider>() != null && dx > from && dx < 120)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public static void Hit()
    {
        Put(PlayDirector.main.spikes[0]);
        Engine.Run(1);
    }

    public static GameObject Valuable(string name)
    {
        return System.Array.Find(PlayDirector.main.coins, p => p.name == name);
    }

    public static int Money
    {
        get { return int.Parse(Play.Label("money")); }
    }
}

public class PickupTests
{
    [Fact]
    public void ACoinAddsTenToTheMoneyShown()
    {
        HeroRun.Start();
        int money = HeroRun.Money;
        HeroRun.Meet(HeroRun.Valuable("Coin"));
        Assert.Equal(money + 10, HeroRun.Money);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ABatteryRaisesTheLight()
    {
        HeroRun.Start();
        Engine.Run(4.5f);
        SpriteRenderer battery = Game.instance.guiController.battery.GetComponent<SpriteRenderer>();
        Transform light = Game.instance.character.GetComponent<CharacterLightController>().lightMask;
        Assert.Equal("battery4", battery.sprite.name);
        float scale = light.localScale.x;
        HeroRun.Meet(PlayDirector.main.batteries[1]);
        Engine.Run(0.5f);
        Assert.Equal("battery5", battery.sprite.name);
        Assert.True(light.localScale.x > scale);
    }

    [Fact]
    public void ASlowDownTakesItsAmountOffTheSpeed()
    {
        HeroRun.Start();
        int speed = int.Parse(Play.Label("speed"));
        HeroRun.Meet(PlayDirector.main.slow80[0]);
        Play.Until(() => int.Parse(Play.Label("speed")) <= speed - 70);
    }

    [Fact]
    public void ACloneTakesOneHit()
    {
        HeroRun.Start();
        HeroRun.Meet(HeroRun.Valuable("Clone"));
        HeroRun.Hit();
        Assert.False(Play.Shown("SaveMeWindow"));
        HeroRun.Hit();
        Assert.True(Play.Shown("SaveMeWindow"));
    }

    [Fact]
    public void LettersSpellTheWordAndAFinishedWordPaysACoin()
    {
        HeroRun.Start();
        int money = HeroRun.Money;
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal("LIGHT"[i].ToString(), Play.Label("wordLetter" + i));
            HeroRun.Meet(HeroRun.Valuable("Letter"));
            Assert.Equal(i < 4 ? 1 : 0.3f, GameObject.Find("wordLetter" + i).GetComponent<TextMesh>().color.a);
        }
        Assert.Equal(money + 1, HeroRun.Money);
    }

    [Fact]
    public void CherriesAndLightersCountTowardsTheirSkinsAndAreCheeredAtTheRunEnd()
    {
        HeroRun.Start();
        HeroRun.Meet(HeroRun.Valuable("Cherry"));
        Assert.Equal("1/20", Play.Label("countText"));
        HeroRun.Meet(HeroRun.Valuable("Lighter"));
        Assert.Equal(1, PlayerPrefs.GetInt("cherries_number", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("lighters_number", 0));
        HeroRun.Hit();
        Play.Send("SaveMeWindow", "SkipSavaMe");
        Engine.Run(0.5f);
        Assert.True(Play.Shown("cherryAndLighterWindow"));
    }

    [Fact]
    public void TheSpeedBonusRushesThroughObstacles()
    {
        HeroRun.Start();
        HeroRun.Meet(HeroRun.Valuable("Speed"));
        HeroRun.Hit();
        HeroRun.Hit();
        Assert.False(Play.Shown("SaveMeWindow"));
        Assert.True(int.Parse(Play.Label("speed")) > 200);
    }

    [Fact]
    public void AChristmasSpecialCountsTowardsItsFive()
    {
        HeroRun.Start();
        HeroRun.Meet(PlayDirector.main.specials[0]);
        Assert.Equal("1/5", Play.Label("countText"));
        Assert.Equal(1, PlayerPrefs.GetInt("SPECIAL_BONUS_1_christmas", 0));
    }
}

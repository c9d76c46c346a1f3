// What the tests drive the game with: the host's scene, and the messages its buttons send.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

static class Play
{
    /// <summary>
    /// A first start of the game on a new machine, up to the main menu.
    /// </summary>
    public static void Fresh()
    {
        Engine.Reset();
        MainScene.Start();
    }

    /// <summary>
    /// The program started again on the same machine, up to the main menu.
    /// </summary>
    public static void Again()
    {
        Engine.Restart();
        MainScene.Start();
    }

    /// <summary>
    /// What a button does: SendMessage to the active object of that name.
    /// </summary>
    public static void Send(string name, string method, string value = "")
    {
        GameObject target = GameObject.Find(name);
        Xunit.Assert.True(target != null, name + " is not active");
        target.SendMessage(method, value);
    }

    /// <summary>
    /// Runs frames until the condition holds; a web request that the game waits for takes real
    /// time, so this gives up after ten seconds of it.
    /// </summary>
    public static void Until(System.Func<bool> condition)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!condition() && clock.Elapsed.TotalSeconds < 10)
        {
            Engine.Step();
        }
        Xunit.Assert.True(condition(), "still waiting after ten seconds");
    }

    public static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    /// <summary>
    /// The text of the active label of that name (TextMesh or uGUI Text).
    /// </summary>
    public static string Label(string name)
    {
        GameObject go = Engine.SceneObjects.First(o => o.name == name && o.activeInHierarchy);
        TextMesh mesh = go.GetComponent<TextMesh>();
        return mesh != null ? mesh.text : go.GetComponent<UnityEngine.UI.Text>().text;
    }

    // ---- a player past the tutorial, and a later run ----

    /// <summary>
    /// A new machine whose player has done the tutorial (the one-time heart given) and has these values saved, up to the main menu.
    /// </summary>
    public static void AfterTutorial(params (string key, int value)[] saved)
    {
        Saved(saved.Prepend(("lives_gave", 1)).Prepend(("Tutorial_Completed", 1)).ToArray());
    }

    /// <summary>
    /// A new machine with these values saved, started up to the main menu.
    /// </summary>
    public static void Saved(params (string key, int value)[] saved)
    {
        Engine.Reset();
        foreach (var (key, value) in saved)
        {
            PlayerPrefs.SetInt(key, value);
        }
        MainScene.Start();
    }

    /// <summary>
    /// A new machine started, then play: the first run (the tutorial) under way.
    /// </summary>
    public static void FirstRun()
    {
        Fresh();
        Send("Game", "playGame");
        Engine.Run(3);
    }

    /// <summary>
    /// From the main menu after the tutorial: play, then the boosts window's start button.
    /// </summary>
    public static void LaterRun()
    {
        Send("Game", "playGame");
        Engine.Run(1);
        StartFromBoosts();
    }

    /// <summary>
    /// The boosts window's start button; returns once the hero has dropped onto his line.
    /// </summary>
    public static void StartFromBoosts()
    {
        Xunit.Assert.True(Shown("BoostsWindow"));
        Send("Game", "DropAfterStart");
        Engine.Run(1.5f);
    }

    // ---- the scene's own pickups and obstacles in the hero's way ----

    /// <summary>
    /// The prefab put on the hero's line, that far ahead of him, in the ground field's SpawnContainer there.
    /// </summary>
    public static GameObject Put(GameObject prefab, float ahead = 300)
    {
        float x = Game.instance.character.transform.position.x + ahead;
        FieldMover ground = Game.instance._ground;
        GameObject field = ground.fields.First(f => Mathf.Abs(f.transform.position.x - x) <= ground.fieldWidth / 2);
        SpawnContainer container = field.GetComponentInChildren<SpawnContainer>();
        GameObject line = Game.instance.position == Game.CharacterPosition.UP ? container.top : container.bottom;
        GameObject obj = (GameObject)Object.Instantiate(prefab);
        obj.transform.parent = line.transform;
        obj.transform.position = new Vector3(x, line.transform.position.y, 0);
        return obj;
    }

    /// <summary>
    /// The pickup put in the hero's way; runs until he has picked it up.
    /// </summary>
    public static void PickUp(GameObject prefab, float ahead = 300)
    {
        GameObject bonus = Put(prefab, ahead);
        Until(() => bonus == null);
    }

    /// <summary>
    /// The valuable of that name among those the director places (Coin, Letter, Cherry, Lighter, Diamond, Speed, Clone).
    /// </summary>
    public static GameObject Valuable(string name)
    {
        return PlayDirector.main.coins.First(p => p.name == name);
    }

    /// <summary>
    /// A spike put in the hero's way, and a second of the run.
    /// </summary>
    public static void Hit()
    {
        Put(PlayDirector.main.spikes[0]);
        Engine.Run(1);
    }

    /// <summary>
    /// A spike put in the hero's way; returns once the run has ended on it and the save-me window has run out.
    /// </summary>
    public static void EndOnSpike()
    {
        Put(PlayDirector.main.spikes[0]);
        Until(() => Shown("SaveMeWindow"));
        Until(() => !Shown("SaveMeWindow"));
    }

    /// <summary>
    /// Runs until done (two minutes at most), flipping the hero past the obstacles ahead as a player would.
    /// </summary>
    public static void Drive(System.Func<bool> done)
    {
        for (int i = 0; i < 60 * 120 && !done(); i++)
        {
            bool up = Game.instance.position == Game.CharacterPosition.UP;
            if (ObstacleAhead(up, 0) && !ObstacleAhead(!up, -80))
            {
                Send("Game", "onTap");
            }
            Engine.Step();
        }
        Xunit.Assert.True(done());
    }

    /// <summary>
    /// Runs on for that many seconds, flipping the hero past the obstacles ahead.
    /// </summary>
    public static void Drive(float seconds)
    {
        float end = Time.time + seconds;
        Drive(() => Time.time > end);
    }

    static bool ObstacleAhead(bool top, float from)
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

    /// <summary>
    /// What the director and the test placed on the ground fields, active.
    /// </summary>
    public static IEnumerable<GameObject> Placed()
    {
        return Game.instance._ground.fields.Select(f => f.GetComponentInChildren<SpawnContainer>())
            .SelectMany(c => c.top.transform.Cast<Transform>().Concat(c.bottom.transform.Cast<Transform>()))
            .Select(t => t.gameObject).Where(o => o.activeInHierarchy);
    }

    // ---- what the run's HUD shows ----

    /// <summary>
    /// The coins the run's HUD shows.
    /// </summary>
    public static int Money
    {
        get { return int.Parse(Label("money")); }
    }

    /// <summary>
    /// The metres the run's HUD shows.
    /// </summary>
    public static int Distance()
    {
        return int.Parse(Label("distance").Split(' ')[0]);
    }

    /// <summary>
    /// The size of the hero's light.
    /// </summary>
    public static float Light()
    {
        return Game.instance.character.GetComponent<CharacterLightController>().lightMask.localScale.x;
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places obstacles and bonuses on the ground stretches ahead of the hero. Every ground field
/// carries a SpawnContainer; when the ground mover moves a field to the far end, its old objects
/// are removed and MIN_OBJECTS to MAX_OBJECTS new ones are picked by the W_ weights, which
/// ObstaclesController (and the tutorial) set. The objects are children of the field's top or
/// bottom container, so they move toward the hero with the ground, at the run's speed.
/// </summary>
public class PlayDirector : MonoBehaviour
{
    public static PlayDirector main;

    public static int MIN_OBJECTS;
    public static int MAX_OBJECTS;
    public static int W_BATTERY;
    public static int W_COIN;
    public static int W_SLOW20;
    public static int W_SLOW80;
    public static int W_SPIKE;
    public static int W_SAW;

    public GameObject[] spikes;
    public GameObject[] saws;
    public GameObject[] batteries;
    /// <summary>
    /// The coins' slots: coins and the other valuables (letters, cherries, lighters, diamonds,
    /// speed and clone bonuses); only coins count towards ObstaclesController's coin batch.
    /// </summary>
    public GameObject[] coins;
    public GameObject[] specials;
    public GameObject[] slow20;
    public GameObject[] slow80;

    private FieldMover ground;
    private bool stopped = false;

    void Awake()
    {
        main = this;
    }

    void Start()
    {
        ground = Game.instance._ground;
        ground.onSwap += OnFieldSwap;
    }

    /// <summary>
    /// Removes everything placed so far and places again on the next stretches.
    /// </summary>
    public void Reset()
    {
        stopped = false;
        foreach (GameObject field in ground.fields)
        {
            Clean(field);
        }
    }

    /// <summary>
    /// Fills the stretches that lie wholly ahead of the hero; the one under him stays empty.
    /// </summary>
    public void initialFilling()
    {
        float heroX = Game.instance.character.transform.position.x;
        foreach (GameObject field in ground.fields)
        {
            if (field.transform.position.x - ground.fieldWidth / 2 > heroX)
            {
                Fill(field);
            }
        }
    }

    public void Death()
    {
        stopped = true;
    }

    public void CleanContainersForTeleport()
    {
        foreach (GameObject field in ground.fields)
        {
            Clean(field);
        }
    }

    /// <summary>
    /// The field has just passed behind the hero and moved to the far end.
    /// </summary>
    void OnFieldSwap(GameObject field)
    {
        Clean(field);
        if (!stopped)
        {
            Fill(field);
        }
    }

    void Clean(GameObject field)
    {
        SpawnContainer container = field.GetComponentInChildren<SpawnContainer>();
        foreach (Transform child in container.top.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in container.bottom.transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// The stretch is cut into as many equal slots as objects, one object in the middle of each,
    /// so an obstacle on one line never stands level with one on the other line. Nothing is placed
    /// while the boosts window waits for the player to start.
    /// </summary>
    void Fill(GameObject field)
    {
        if (Game.instance.boostsWindow.activeSelf)
        {
            return;
        }
        SpawnContainer container = field.GetComponentInChildren<SpawnContainer>();
        int count = Random.Range(MIN_OBJECTS, MAX_OBJECTS + 1);
        float slot = ground.fieldWidth / count;

        for (int i = 0; i < count; i++)
        {
            GameObject prefab = Pick();
            if (prefab == null)
            {
                continue;
            }

            GameObject line = Random.Range(0, 2) == 0 ? container.top : container.bottom;
            GameObject obj = Instantiate(prefab) as GameObject;
            obj.transform.parent = line.transform;
            obj.transform.localPosition = new Vector3(-ground.fieldWidth / 2 + slot * (i + 0.5f), 0, 0);

            // Everything placed while the tutorial runs is a tutorial item.
            Bonus bonus = obj.GetComponent<Bonus>();
            if (bonus != null && Game.instance.TutorialCompleted == 0)
            {
                bonus.tutorialItem = true;
            }
        }
    }

    /// <summary>
    /// Picks one prefab by the weights; null when every weight is zero. ObstaclesController
    /// counts the coins, batteries and slow bonuses on the way.
    /// </summary>
    GameObject Pick()
    {
        int total = W_SPIKE + W_SAW + W_BATTERY + W_COIN + W_SLOW20 + W_SLOW80;
        if (total <= 0)
        {
            return null;
        }

        int r = Random.Range(0, total);
        if ((r -= W_SPIKE) < 0)
        {
            return spikes[Random.Range(0, spikes.Length)];
        }
        if ((r -= W_SAW) < 0)
        {
            return saws[Random.Range(0, saws.Length)];
        }
        if ((r -= W_BATTERY) < 0)
        {
            ObstaclesController.main.batteryCount++;
            return batteries[Random.Range(0, batteries.Length)];
        }
        if ((r -= W_COIN) < 0)
        {
            // The Christmas specials join the coins' slots once the event has unlocked them, and no
            // diamond comes while a portal is out.
            var pool = new List<GameObject>(coins);
            if (Logic.IsSpecialEventEnabled && Logic.main.IsCanShowChristmasSpecials)
            {
                pool.AddRange(specials);
            }
            if (TeleportLabel.instance.teleportSpawned)
            {
                pool.RemoveAll(p => p.GetComponent<Bonus>().type == Bonus.BonusType.DIAMOND);
            }
            GameObject prefab = pool[Random.Range(0, pool.Count)];
            if (prefab.GetComponent<Bonus>().type == Bonus.BonusType.COIN)
            {
                ObstaclesController.main.coinsCount++;
            }
            return prefab;
        }
        ObstaclesController.main.slowCount++;
        if ((r -= W_SLOW20) < 0)
        {
            return slow20[Random.Range(0, slow20.Length)];
        }
        return slow80[Random.Range(0, slow80.Length)];
    }
}

using UnityEngine;

/// <summary>
/// The saved levels (0 to 5) of the four shop upgrades. Loaded in Awake, so the shop can read
/// them from its Start.
/// </summary>
public class UpgradesManager : MonoBehaviour
{
    public const int MAX_LEVEL = 5;

    public static UpgradesManager instance;

    public int redBootsCurrent;
    public int blueBootsCurrent;
    public int coinsCurrent;
    public int shieldCurrent;

    void Awake()
    {
        instance = this;

        redBootsCurrent = SPlayerPrefs.GetInt("upgrade_red_boots", 0);
        blueBootsCurrent = SPlayerPrefs.GetInt("upgrade_blue_boots", 0);
        coinsCurrent = SPlayerPrefs.GetInt("upgrade_coins", 0);
        shieldCurrent = SPlayerPrefs.GetInt("upgrade_shield", 0);
    }

    /// <summary>
    /// Raises the named upgrade ("red_boots", "blue_boots", "coins" or "shield") by one level,
    /// up to 5, and saves it. Any other name changes nothing.
    /// </summary>
    public void Upgrade(string type)
    {
        if (type == "red_boots")
        {
            redBootsCurrent = Mathf.Min(redBootsCurrent + 1, MAX_LEVEL);
            SPlayerPrefs.SetInt("upgrade_red_boots", redBootsCurrent);
        }
        else if (type == "blue_boots")
        {
            blueBootsCurrent = Mathf.Min(blueBootsCurrent + 1, MAX_LEVEL);
            SPlayerPrefs.SetInt("upgrade_blue_boots", blueBootsCurrent);
        }
        else if (type == "coins")
        {
            coinsCurrent = Mathf.Min(coinsCurrent + 1, MAX_LEVEL);
            SPlayerPrefs.SetInt("upgrade_coins", coinsCurrent);
        }
        else if (type == "shield")
        {
            shieldCurrent = Mathf.Min(shieldCurrent + 1, MAX_LEVEL);
            SPlayerPrefs.SetInt("upgrade_shield", shieldCurrent);
        }
        SPlayerPrefs.Save();
    }
}

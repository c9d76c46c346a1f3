using UnityEngine;

/// <summary>
/// Missions and levels. Each level has three tasks; task i of level L is of kind
/// (L + i) % 5 in taskKinds and asks for taskStep of that kind times (L + 1). The counters below
/// are raised by the game (coins, avoided obstacles, flips, batteries) and count from the start
/// of the current level; the distance task asks for that many meters in one run. When all three
/// tasks are done the level goes up and the counters start again. Everything is saved under
/// SPlayerPrefs keys starting with "Achivments_".
/// </summary>
public class Achivments : MonoBehaviour
{
    public enum TaskKind { COINS, OBSTACLES, TAPS, BATTERIES, METERS }

    public const int TASKS_COUNT = 3;

    private const string PREFS_LEVEL = "Achivments_level";
    private const string PREFS_TASK = "Achivments_task";
    private const string PREFS_COINS = "Achivments_coins";
    private const string PREFS_OBSTACLES = "Achivments_obstacles";
    private const string PREFS_TAPS = "Achivments_taps";
    private const string PREFS_BATTARY = "Achivments_battary";
    private const string PREFS_METERS_TASK_5000 = "Achivments_meters5000";

    private static readonly TaskKind[] taskKinds = { TaskKind.COINS, TaskKind.OBSTACLES, TaskKind.TAPS, TaskKind.BATTERIES, TaskKind.METERS };
    private static readonly int[] taskStep = { 30, 15, 50, 2, 300 };

    public static Achivments main;

    public int obstacles;
    public int coins;
    public int taps;
    public int battary;
    public int currentLevel;

    public TextMesh levelText;
    public TextMesh[] taskTexts;

    private bool[] done = new bool[TASKS_COUNT];
    private bool wasRunning;
    private float lastDistance;

    public static bool IsCompleteMetersTask5000()
    {
        return SPlayerPrefs.GetInt(PREFS_METERS_TASK_5000, 0) == 1;
    }

    public static void CompleteMetersTask5000()
    {
        SPlayerPrefs.SetInt(PREFS_METERS_TASK_5000, 1);
        SPlayerPrefs.Save();
    }

    void Awake()
    {
        main = this;
        currentLevel = SPlayerPrefs.GetInt(PREFS_LEVEL, 0);
        coins = SPlayerPrefs.GetInt(PREFS_COINS, 0);
        obstacles = SPlayerPrefs.GetInt(PREFS_OBSTACLES, 0);
        taps = SPlayerPrefs.GetInt(PREFS_TAPS, 0);
        battary = SPlayerPrefs.GetInt(PREFS_BATTARY, 0);
        for (int i = 0; i < TASKS_COUNT; i++)
        {
            done[i] = SPlayerPrefs.GetInt(PREFS_TASK + i, 0) == 1;
        }
    }

    void Update()
    {
        // A new run starts its distance from zero; what the last run completed is shown by then.
        if (Logic.main._distance < lastDistance)
        {
            LevelWindow.somethingCompleded = false;
            LevelWindow.LevelUpCount = 0;
        }
        lastDistance = Logic.main._distance;

        for (int i = 0; i < TASKS_COUNT; i++)
        {
            if (!done[i] && Progress(i) >= Target(i))
            {
                CompleteTask(i);
            }
        }

        // The counters are written when a run stops (death or pause).
        if (wasRunning && !Logic.main.isGameStarted)
        {
            SaveProgress();
            SPlayerPrefs.Save();
        }
        wasRunning = Logic.main.isGameStarted;

        levelText.text = "Level " + (currentLevel + 1);
        for (int i = 0; i < taskTexts.Length; i++)
        {
            taskTexts[i].text = TaskText(i);
        }
    }

    public void SkipTask(int taskNum)
    {
        if (!done[taskNum])
        {
            CompleteTask(taskNum);
        }
    }

    public void FullReset()
    {
        currentLevel = 0;
        ClearLevel();
        SaveProgress();
        SPlayerPrefs.SetInt(PREFS_METERS_TASK_5000, 0);
        SPlayerPrefs.Save();
    }

    TaskKind Kind(int task)
    {
        return taskKinds[(currentLevel + task) % taskKinds.Length];
    }

    int Target(int task)
    {
        return taskStep[(int)Kind(task)] * (currentLevel + 1);
    }

    int Progress(int task)
    {
        switch (Kind(task))
        {
            case TaskKind.COINS:
                return coins;
            case TaskKind.OBSTACLES:
                return obstacles;
            case TaskKind.TAPS:
                return taps;
            case TaskKind.BATTERIES:
                return battary;
            default:
                return (int)Logic.main._distance;
        }
    }

    string TaskText(int task)
    {
        string text;
        switch (Kind(task))
        {
            case TaskKind.COINS:
                text = "Collect " + Target(task) + " coins";
                break;
            case TaskKind.OBSTACLES:
                text = "Avoid " + Target(task) + " obstacles";
                break;
            case TaskKind.TAPS:
                text = "Flip " + Target(task) + " times";
                break;
            case TaskKind.BATTERIES:
                text = "Collect " + Target(task) + " batteries";
                break;
            default:
                text = "Run " + Target(task) + " m in one run";
                break;
        }
        if (done[task])
        {
            return text + "  done";
        }
        return text + "  " + System.Math.Min(Progress(task), Target(task)) + "/" + Target(task);
    }

    /// <summary>
    /// Marks the task done for the run-end missions window; the last of the three raises the level.
    /// </summary>
    void CompleteTask(int task)
    {
        done[task] = true;
        LevelWindow.somethingCompleded = true;
        SoundManager.main.PlayAchivment();

        bool allDone = true;
        for (int i = 0; i < TASKS_COUNT; i++)
        {
            allDone = allDone && done[i];
        }
        if (allDone)
        {
            currentLevel++;
            ClearLevel();
            LevelWindow.LevelUpCount++;
            SoundManager.main.PlayNewLevel();
            AnalyticsTracker.Instance.LevelCompleted(currentLevel);
            ShopManager.main.UpdateLevelsTexts();
        }

        SaveProgress();
        SPlayerPrefs.Save();
    }

    /// <summary>
    /// The counters and tasks of a level not begun.
    /// </summary>
    void ClearLevel()
    {
        coins = 0;
        obstacles = 0;
        taps = 0;
        battary = 0;
        for (int i = 0; i < TASKS_COUNT; i++)
        {
            done[i] = false;
        }
    }

    void SaveProgress()
    {
        SPlayerPrefs.SetInt(PREFS_LEVEL, currentLevel);
        SPlayerPrefs.SetInt(PREFS_COINS, coins);
        SPlayerPrefs.SetInt(PREFS_OBSTACLES, obstacles);
        SPlayerPrefs.SetInt(PREFS_TAPS, taps);
        SPlayerPrefs.SetInt(PREFS_BATTARY, battary);
        for (int i = 0; i < TASKS_COUNT; i++)
        {
            SPlayerPrefs.SetInt(PREFS_TASK + i, done[i] ? 1 : 0);
        }
    }
}

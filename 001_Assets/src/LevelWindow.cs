using UnityEngine;

/// <summary>
/// The missions window's shared state for the run-end screens. Achivments sets both when a task is
/// completed or levels are gained during a run.
/// </summary>
public class LevelWindow : MonoBehaviour
{
    /// <summary>
    /// Levels gained; LevelUpWindow shows three reward units per level.
    /// </summary>
    public static int LevelUpCount;

    /// <summary>
    /// True once a task was completed in this run; the run end then opens the missions window.
    /// </summary>
    public static bool somethingCompleded;
}

/// <summary>
/// The tab of the new leaderboard. NONE comes first so a fresh window has no tab yet and its
/// first tab click loads.
/// </summary>
public enum TabState
{
    NONE,
    GLOBAL,
    LOCAL,
    FRIENDS
}

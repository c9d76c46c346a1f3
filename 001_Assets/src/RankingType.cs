/// <summary>
/// The tab of the old ranking window, kept in an int; 0 is none of them.
/// </summary>
public static class RankingType
{
    public const int FRIENDS = 1;
    public const int GLOBAL = 2;
    public const int MY_COUNTRY = 3;
}

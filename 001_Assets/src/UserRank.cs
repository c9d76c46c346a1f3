using System;
using UnityEngine;

/// <summary>
/// One leaderboard entry.
/// </summary>
public class UserRank
{
    public string Name { get; set; }
    public int Score { get; set; }
    public string Country { get; set; }

    private string _picture = string.Empty;

    /// <summary>
    /// Avatar URL.
    /// </summary>
    public string Picture
    {
        get { return _picture; }
        set { _picture = value; }
    }

    /// <summary>
    /// -1 for the local player without Facebook.
    /// </summary>
    public long FacebookId { get; set; }

    public int Rank { get; set; }
    public bool isMe { get; set; }
    public bool isLast { get; set; }

    /// <summary>
    /// The downloaded avatar.
    /// </summary>
    public Sprite Image { get; set; }

    public DateTime UpdatedTime { get; set; }
}

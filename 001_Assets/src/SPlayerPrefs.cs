using UnityEngine;

/// <summary>
/// The game's save store. Every saved value goes through here and is kept by PlayerPrefs, so it
/// survives a restart once Save has run.
/// </summary>
public static class SPlayerPrefs
{
    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// A key never set gives an empty string.
    /// </summary>
    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Wipes every saved value (reset progress).
    /// </summary>
    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }
}

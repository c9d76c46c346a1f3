using UnityEngine;

/// <summary>
/// Hosts coroutines for code that has no MonoBehaviour of its own (static methods, or objects
/// that may be switched off). Made on first use, on a hidden object that lives across scenes.
/// </summary>
public class GlobalCoroutiner : MonoBehaviour
{
    private static GlobalCoroutiner instance;

    public static GlobalCoroutiner Instance
    {
        get
        {
            if (!instance)
            {
                GameObject go = new GameObject(typeof(GlobalCoroutiner).Name);
                DontDestroyOnLoad(go);
                instance = go.AddComponent<GlobalCoroutiner>();
            }
            return instance;
        }
    }
}

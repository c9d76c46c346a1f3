using UnityEngine;

/// <summary>
/// The debug console object. Game makes it only when DebugSettings.IsDebugEnabled is on, which
/// this build never is; it holds nothing yet.
/// </summary>
public class DebugConsole : MonoBehaviour
{
}

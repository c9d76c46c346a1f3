using UnityEngine;

/// <summary>
/// Implement on a component and assign it to Analytics.analytics to receive events.
/// </summary>
public abstract class AnalyticsBase : MonoBehaviour
{
    public abstract void LogEvent(string eventId);

    public abstract void LogTimedEvent(string eventId);

    public abstract void EndTimedEvent(string eventId);
    public abstract void EndTimedEvent(string eventId, string[] keyVals);

    //KeyVal - Pair containing data that needs to be logged
    public abstract void LogEvent(string eventId, string[] keyVals);
}

/*
 * Routes static logging calls to the AnalyticsBase component assigned to analytics, so callers
 * need no reference to it; until one is assigned, calls do nothing.
 */
using UnityEngine;

public static class Analytics
{
    public static AnalyticsBase analytics;

    public static void LogEvent(string eventId)
    {
        // Unity's bool conversion also treats a destroyed component as missing.
        if(analytics)
            analytics.LogEvent(eventId);
    }

    public static void LogEvent(string eventId, string[] keyVals)
    {
	    if(analytics)
	        analytics.LogEvent(eventId, keyVals);
    }

    public static void LogTimedEvent(string eventId)
    {
	    if(analytics)
	        analytics.LogTimedEvent(eventId);
    }

    public static void EndTimedEvent(string eventId)
    {
	    if(analytics)
	        analytics.EndTimedEvent(eventId);
    }

    public static void EndTimedEvent(string eventId, string[] keyVals)
    {
	    if(analytics)
	        analytics.EndTimedEvent(eventId, keyVals);
    }
}

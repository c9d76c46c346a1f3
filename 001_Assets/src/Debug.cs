using UnityEngine;
using System;
using Object = UnityEngine.Object;


public static class DebugSettings
{
#if UNITY_EDITOR
    public static bool IsDebugEnabled
    {
        get
        {
            return false;
        }
    }

    public static bool ShowOnlyAnalytics
    {
        get
        {
            return true;
        }
    }
#else
    public static  bool IsDebugEnabled
    {
        get
        {
            return false;
        }
    }

    public static  bool ShowOnlyAnalytics
    {
        get
        {
            return true;
        }
    }
#endif
}



//! Debug routines
// Silent replacements that discard all output.
public class Debug
{
	public static bool isDebugBuild {
		get { return false; }
	}
		

	public static void Log (object message)
	{
	}

	public static void Log (object message, Object context)
	{
    }

    
	public static void LogError (object message)
	{
    }

	public static void LogError (object message, Object context)
	{
    }

    
	public static void LogWarning (object message)
	{
    }

	public static void LogWarning (object message, Object context)
	{
    }


    public static void LogException (Exception e)
	{
    }

	public static void LogException (Exception e, Object context)
	{
    }


	public static void Break() {
    }
}

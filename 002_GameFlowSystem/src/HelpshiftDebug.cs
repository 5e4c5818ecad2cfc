/*
 * Debug logging entry points for Helpshift, marked with Conditional attributes.
 */
using UnityEngine;
using System.Diagnostics;
using System;

public class HelpshiftDebug
{
    private const String TAG = "########## HELPSHIFT";

    public HelpshiftDebug()
    {
    }

    // this determines whether state changes are reported in the logs
    public static bool DebugStateChanges()
    {
        return false;
    }

    /// <summary>
    /// The compiler removes calls to this method unless HELPSHIFT_DEBUG_ON is defined; with several
    /// Conditional attributes, one defined symbol is enough to keep the call.
    /// </summary>
    [Conditional("HELPSHIFT_DEBUG_ON")]
    public static void Log(bool condition, System.Object message)
    {
        if (!condition)
        {
            return;
        }
    }

    [Conditional("HELPSHIFT_DEBUG_ON")]
    public static void Log(System.Object message)
    {
    }

    [Conditional("DEBUG_WARNING_ENABLED"), Conditional("HELPSHIFT_DEBUG_ON"), Conditional("UNITY_EDITOR")]
    public static void LogWarning(System.Object message)
    {
    }
}

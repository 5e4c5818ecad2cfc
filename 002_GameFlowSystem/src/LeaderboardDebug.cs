/*
 * Logging hooks for leaderboard code. Because of the Conditional attributes, calls are kept only
 * when one of the listed symbols is defined.
 */
using System.Diagnostics;

public class LeaderboardDebug
{
    const string TAG = "LB";

    [Conditional("LEADERBOARD_DEBUG_ON")]
    public static void Log(object message)
    {
    }

    /// <summary>
    /// Stacked Conditional attributes keep a call if any one of the three symbols is defined.
    /// </summary>
    [Conditional("LEADERBOARD_DEBUG_ON")]
    [Conditional("DEBUG_WARNING_ENABLED")]
    [Conditional("UNITY_EDITOR")]
    public static void LogWarning(bool condition,object message)
    {
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("LEADERBOARD_DEBUG_ON")]
    [Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarning(object message)
    {
    }
}

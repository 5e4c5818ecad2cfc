// This class is used to enable or disable the PlayerHandler debugging
// which prints out the data when debug is enabled.
using UnityEngine;

/// <summary>
/// Static logging helpers tagged "PLAYER" that write through WWWCustom; every method carries
/// Conditional attributes, so calls and their argument expressions are dropped unless UNITY_EDITOR,
/// PLAYER_DEBUG_ON or, for the four LogWarning methods, DEBUG_WARNING_ENABLED is defined where they
/// are called.
/// </summary>
public class PlayerDebug
{
    private const string TAG = "PLAYER";
    
    /// <summary>
    /// Compared with string Length, which counts UTF-16 chars: 128 * 1024 = 131072, so a
    /// 131073-char string warns and a 131072-char one does not.
    /// </summary>
    private const int kMaxDataSize = (128 * 1024); // 128 KB per server limit
    
    /// <summary>
    /// Last text written by any method here; the Once variants compare against it, so only
    /// back-to-back repeats are suppressed: warnings A, A, B, A print A, B, A.
    /// </summary>
    private static string _lastLoggedMessage = string.Empty;

    /// <summary>
    /// Returns false, so both Log overloads return before writing or recording anything; the
    /// warning methods do not consult it.
    /// </summary>
    public static bool CanLog()
    {
        return false;
    }

    [System.Diagnostics.Conditional("PLAYER_DEBUG_ON"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void Log(bool condition, object message)
    {
        if (!CanLog())
        {
            return;
        }

        // Assert-style: the message is written only when condition is false.
        if (!condition)
        {
            WWWCustom.DebugLog(message, TAG);
            _lastLoggedMessage = message.ToString();
        }
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("PLAYER_DEBUG_ON")]
    public static void Log(object message)
    {
        if (!CanLog())
        {
            return;
        }

        WWWCustom.DebugLog(message, TAG);
        _lastLoggedMessage = message.ToString();
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("PLAYER_DEBUG_ON"), System.Diagnostics.Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarningOnce(bool condition, object message)
    {
        // message.ToString() runs on every call that reaches it, so a null message throws rather
        // than being skipped.
        if (!condition && !_lastLoggedMessage.Equals(message.ToString()))
        {
            WWWCustom.DebugLogWarning(message, TAG);
            _lastLoggedMessage = message.ToString();
        }
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("PLAYER_DEBUG_ON"), System.Diagnostics.Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarning(bool condition, object message)
    {
        if (!condition)
        {
            WWWCustom.DebugLogWarning(message, TAG);
            _lastLoggedMessage = message.ToString();
        }
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("PLAYER_DEBUG_ON"), System.Diagnostics.Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarningOnce(object message)
    {
        if (!_lastLoggedMessage.Equals(message.ToString()))
        {
            WWWCustom.DebugLogWarning(message, TAG);
            _lastLoggedMessage = message.ToString();
        }
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("PLAYER_DEBUG_ON"), System.Diagnostics.Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarning(object message)
    {
        WWWCustom.DebugLogWarning(message, TAG);
        _lastLoggedMessage = message.ToString();
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("PLAYER_DEBUG_ON")]
    public static void ValidateDataSize(string dataStr)
    {
        if (dataStr.Length > kMaxDataSize)
        {
            WWWCustom.DebugLogWarning("The size of the data (" + dataStr.Length + ") exceed the limit (" + kMaxDataSize + "). Server might reject to save online!", TAG);
        }
    }
}

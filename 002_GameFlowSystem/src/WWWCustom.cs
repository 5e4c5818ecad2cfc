using UnityEngine;

/// <summary>
/// Debug output of the network code, each line prefixed with its tag.
/// </summary>
public static class WWWCustom
{
    public static void DebugLog(object message, string tag)
    {
        Debug.Log("[" + tag + "] " + message);
    }

    public static void DebugLogWarning(object message, string tag)
    {
        Debug.LogWarning("[" + tag + "] " + message);
    }
}

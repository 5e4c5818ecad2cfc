/*
 * Marketing debug logging hooks, each compiled in only when one of its Conditional symbols is
 * defined. LogEvent and LogAttributes build readable text from an event's id and its key/value
 * pairs.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

public class MarketingDebug
{
    private const string TAG = "MARKETING";
    static MarketingDebug()
    {
    }

    /// <summary>
    /// Calls to this method are removed at compile time unless MARKETING_DEBUG_ON is defined.
    /// </summary>
    [Conditional("MARKETING_DEBUG_ON")]
    public static void Log(System.Object message)
    {
    }

    [Conditional("MARKETING_DEBUG_ON")]
    public static void LogEvent(string eventId, Dictionary<string, string> eventParams)
    {
        var eventText = " Event id: " + eventId;
        if (eventParams != null && eventParams.Count > 0)
        {
            eventText += " \nEvent params: ";
            foreach (KeyValuePair<string, string> entry in eventParams)
            {
                eventText += entry.Key + "=" + entry.Value + ", ";
            }
        }

        var msg = string.Format(@"<color=green>{0}</color>", eventText);
    }

    [Conditional("MARKETING_DEBUG_ON")]
    public static void LogAttributes(Dictionary<string, string> attributes)
    {
        if (attributes != null && attributes.Count > 0)
        {
            var attributesText = " Attributes: ";
            foreach (KeyValuePair<string, string> entry in attributes)
            {
                attributesText += entry.Key + "=" + entry.Value + ", ";
            }
        }
    }

    [Conditional("MARKETING_DEBUG_ON")]
    public static void LogResource(System.Object message)
    {
    }

    /// <summary>
    /// With several Conditional attributes, the call is kept when any one of the symbols is
    /// defined, for instance in every editor build.
    /// </summary>
    [Conditional("MARKETING_DEBUG_ON"), Conditional("UNITY_EDITOR"), Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogDeepLink(System.Object message)
    {
    }

    [Conditional("MARKETING_DEBUG_ON"), Conditional("UNITY_EDITOR"), Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarning(System.Object message)
    {
    }

    /// <summary>
    /// This overload depends on PURCHASE_DEBUG_ON rather than MARKETING_DEBUG_ON, and a false
    /// condition returns at once.
    /// </summary>
    [Conditional("PURCHASE_DEBUG_ON"), Conditional("UNITY_EDITOR"), Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarning(bool condition, System.Object message)
    {
        if (!condition)
            return;
    }
}

/*
 * Logs analytics events by id, optionally with string parameters, plus purchase and IAP events.
 */
using System.Collections.Generic;

public interface IAnalyticsEvent
{
    void LogEvent(string eventId);
    void LogEventWithParams(string eventId, Dictionary<string, string> eventParams);
    void LogPurchaseEvent(Dictionary<string, string> eventParams);
    void LogIAPEvent(Dictionary<string, string> eventParams);
}

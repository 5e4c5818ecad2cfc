/*
 * Implements IAnalyticsEvent for AppsFlyer by sending only the "event_value" parameter as the
 * tracked value. IAP events are sent as a "purchase" event, and a "currency_code" parameter, when
 * present, is set on AppsFlyer first.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyerAnalytics : IAnalyticsEvent
{
    public AppsFlyerAnalytics()
    {

    }

    public void LogEvent(string eventId)
    {
        
    }

    public void LogEventWithParams(string eventId, Dictionary<string, string> eventParams)
    {
        string value = string.Empty;
        if (eventParams != null && eventParams.ContainsKey("event_value"))
            value = eventParams["event_value"];

        // A null dictionary or a missing "event_value" key sends an empty string as the value.
        AppsFlyer.trackEvent(eventId, value);
    }

    public void LogPurchaseEvent(Dictionary<string, string> eventParams)
    {
    }

    public void LogIAPEvent(Dictionary<string, string> eventParams)
    {
        string value = string.Empty;
        if (eventParams != null) {
            string currencyCode;
            if(eventParams.TryGetValue("currency_code", out currencyCode)) {
                // The currency code is set before trackEvent runs, so the following "purchase"
                // event is reported in it.
                AppsFlyer.setCurrencyCode(currencyCode);
            }

            if(!eventParams.TryGetValue("event_value", out value)) {
                value = string.Empty;
            }
        }

        AppsFlyer.trackEvent("purchase", value);
    }
}

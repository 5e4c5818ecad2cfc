/*
 * Forwards analytics events to Helpshift as breadcrumbs. Plain and parameterized events leave just
 * the event id, while purchase and IAP events format quantity, product id, price and currency into
 * one sentence.
 */
using System.Collections.Generic;

public class HelpshiftAnalytics : IAnalyticsEvent
{
    public HelpshiftAnalytics()
    {

    }

    public void LogEvent(string eventId)
    {
        HelpshiftManager.Instance.LeaveBreadCrumb(eventId);
    }

    public void LogEventWithParams(string eventId, Dictionary<string, string> eventParams)
    {
        HelpshiftManager.Instance.LeaveBreadCrumb(eventId);
    }

    public void LogIAPEvent(Dictionary<string, string> eventParams)
    {
        // The dictionary must be non-null and hold all four keys; the indexer throws
        // KeyNotFoundException for a missing one.
        HelpshiftManager.Instance.LeaveBreadCrumb("Purchased {0} {1} at price of {2} {3}", eventParams["quantity"], eventParams["product_id"], eventParams["price"], eventParams["currency"]);
    }

    public void LogPurchaseEvent(Dictionary<string, string> eventParams)
    {
        HelpshiftManager.Instance.LeaveBreadCrumb("Purchased {0} {1} with {2} coins in {3}", eventParams["quantity"], eventParams["product_id"], eventParams["price"], eventParams["currency"]);
    }
}

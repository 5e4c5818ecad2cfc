// Stand-in for the AppsFlyer Unity plug-in (Android): keeps its settings and every call sent in memory.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static string CustomerUserId, DevKey, AppId, CurrencyCode;

    /// <summary>What was sent, in order: the call's name then its arguments.</summary>
    public static readonly List<string[]> Sent = new List<string[]>();

    public static void setCustomerUserID(string id)
    {
        CustomerUserId = id;
    }

    public static void setAppsFlyerKey(string key)
    {
        DevKey = key;
    }

    public static void setAppID(string appId)
    {
        AppId = appId;
    }

    public static void setCurrencyCode(string currencyCode)
    {
        CurrencyCode = currencyCode;
    }

    public static void trackAppLaunch()
    {
        Sent.Add(new[] { "trackAppLaunch" });
    }

    public static void trackEvent(string eventName, string eventValue)
    {
        Sent.Add(new[] { "trackEvent", eventName, eventValue });
    }

    public static void validateReceipt(string publicKey, string purchaseData, string signature)
    {
        Sent.Add(new[] { "validateReceipt", publicKey, purchaseData, signature });
    }
}

// Stand-in for the AppsFlyer Unity plug-in (Android): keeps its settings and every call sent in memory,
// and prints each call sent.
using System.Collections.Generic;
using UnityEngine;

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
        Send("trackAppLaunch");
    }

    public static void trackEvent(string eventName, string eventValue)
    {
        Send("trackEvent", eventName, eventValue);
    }

    public static void validateReceipt(string publicKey, string purchaseData, string signature)
    {
        Send("validateReceipt", publicKey, purchaseData, signature);
    }

    private static void Send(params string[] call)
    {
        Sent.Add(call);
        Debug.Log("AppsFlyer " + string.Join(" ", call));
    }
}

// Stand-in for the Swrve Unity SDK's SwrveSDK: keeps the events and user updates it is given in memory;
// no network, so it holds only the resources put in its ResourceManager.
using System;
using System.Collections.Generic;
using Swrve.Messaging;
using UnityEngine;

public class SwrveSDK
{
    public ISwrveMessageListener GlobalMessageListener;
    public ISwrveCustomButtonListener GlobalCustomButtonListener;
    public Action ResourcesUpdatedCallback;
    public Swrve.ResourceManager.SwrveResourceManager ResourceManager = new Swrve.ResourceManager.SwrveResourceManager();

    /// <summary>What was sent, in order: the event's name and its payload.</summary>
    public readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();
    public readonly Dictionary<string, string> UserAttributes = new Dictionary<string, string>();

    /// <summary>The id the SDK made for this device, kept in PlayerPrefs.</summary>
    public string UserId
    {
        get
        {
            if (PlayerPrefs.GetString("Swrve.UserId", string.Empty) == string.Empty)
                PlayerPrefs.SetString("Swrve.UserId", Guid.NewGuid().ToString());
            return PlayerPrefs.GetString("Swrve.UserId");
        }
    }

    public void NamedEvent(string name, Dictionary<string, string> payload = null)
    {
        Events.Add(new KeyValuePair<string, Dictionary<string, string>>(name, payload));
    }

    public void UserUpdate(Dictionary<string, string> attributes)
    {
        foreach (KeyValuePair<string, string> attribute in attributes)
            UserAttributes[attribute.Key] = attribute.Value;
    }

    public void CurrencyGiven(string givenCurrency, int amount)
    {
        NamedEvent("currency_given", new Dictionary<string, string> { { "currency", givenCurrency }, { "amount", amount.ToString() } });
    }

    /// <summary>Without a server nothing new arrives, so ResourcesUpdatedCallback is not called.</summary>
    public void RefreshUserResourcesAndCampaigns()
    {
    }
}

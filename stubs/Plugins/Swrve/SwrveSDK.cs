// Stand-in for the Swrve Unity SDK's SwrveSDK: keeps the events, purchases and user updates it is given in
// memory and prints each; no network, so it holds only the resources put in its ResourceManager.
using System;
using System.Collections.Generic;
using System.Linq;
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

    /// <summary>The id the SDK made for this device, kept in PlayerPrefs and read when the SDK starts.</summary>
    public readonly string UserId;

    public SwrveSDK()
    {
        if (PlayerPrefs.GetString("Swrve.UserId", string.Empty) == string.Empty)
            PlayerPrefs.SetString("Swrve.UserId", Guid.NewGuid().ToString());
        UserId = PlayerPrefs.GetString("Swrve.UserId");
    }

    public void NamedEvent(string name, Dictionary<string, string> payload = null)
    {
        Events.Add(new KeyValuePair<string, Dictionary<string, string>>(name, payload));
        Debug.Log("Swrve event " + name + Text(payload));
    }

    public void UserUpdate(Dictionary<string, string> attributes)
    {
        foreach (KeyValuePair<string, string> attribute in attributes)
            UserAttributes[attribute.Key] = attribute.Value;
        Debug.Log("Swrve user update" + Text(attributes));
    }

    public void Purchase(string item, string currency, int cost, int quantity)
    {
        NamedEvent("purchase", new Dictionary<string, string> { { "item", item }, { "currency", currency }, { "cost", cost.ToString() }, { "quantity", quantity.ToString() } });
    }

    public void IapGooglePlay(string productId, double productPrice, string currency, string purchaseData, string dataSignature)
    {
        NamedEvent("iap", new Dictionary<string, string> { { "product_id", productId }, { "price", productPrice.ToString() }, { "currency", currency }, { "purchase_data", purchaseData }, { "signature", dataSignature } });
    }

    public void CurrencyGiven(string givenCurrency, int amount)
    {
        NamedEvent("currency_given", new Dictionary<string, string> { { "currency", givenCurrency }, { "amount", amount.ToString() } });
    }

    private static string Text(Dictionary<string, string> values)
    {
        return values == null ? string.Empty : " {" + string.Join(", ", values.Select(v => v.Key + "=" + v.Value)) + "}";
    }

    /// <summary>Without a server nothing new arrives, so ResourcesUpdatedCallback is not called.</summary>
    public void RefreshUserResourcesAndCampaigns()
    {
    }
}

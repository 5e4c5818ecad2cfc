/*
 * Implements IAnalyticsEvent for GameAnalytics by building a Hashtable per event and adding it to
 * GA_Queue. Design events carry the caller's id, and purchase and IAP events go in as Business
 * events named "Purchase" and "IAP". Every entry point does nothing until GAPlatformConfig reports
 * it is loaded, so events logged before then are dropped rather than queued.
 */
using System.Collections.Generic;
using System.Collections;
using Enums = GA_ServerFieldTypes;

public class GAAnalytics : IAnalyticsEvent
{
    public GAAnalytics()
    {

    }

    /// <summary>
    /// Renames the known parameter keys to GameAnalytics server field names; any key not listed
    /// here is sent under its own name.
    /// </summary>
    private static Dictionary<string, GA_ServerFieldTypes.FieldType> Params2FieldTypeTable = new Dictionary<string, GA_ServerFieldTypes.FieldType>()
    {
        { "device_type",    Enums.FieldType.DeviceType },
        { "OS_version",   Enums.FieldType.OSVersion },
        { "game_version",   Enums.FieldType.GameVersion },
        { "city",           Enums.FieldType.City },
        { "gps",            Enums.FieldType.Coordinates },
        { "price",           Enums.FieldType.ItemAmount },
        { "product_id",           Enums.FieldType.ItemId },
        { "quantity",           Enums.FieldType.ItemsPurchased },
        { "store_data1",           Enums.FieldType.CartType },
        { "store_data2",           Enums.FieldType.Store },
    };

    public bool CanSendAnalytics()
    {
        // The gate for every public method here: while the platform config is not loaded, events
        // are discarded.
        return GAPlatformConfig.Instance.IsLoaded();
    }

    public void LogEvent(string eventId)
    {
        if (!CanSendAnalytics())
            return;
        AddToGAQueue(GA_Submit.CategoryType.Design, eventId, null);
    }

    public void LogEventWithParams(string eventId, Dictionary<string, string> eventParams)
    {
        if (!CanSendAnalytics())
            return;
        AddToGAQueue(GA_Submit.CategoryType.Design, eventId, eventParams);
    }

    public void LogPurchaseEvent(Dictionary<string, string> eventParams)
    {
        if (!CanSendAnalytics())
            return;
        AddToGAQueue(GA_Submit.CategoryType.Business, "Purchase", eventParams);
    }

    public void LogIAPEvent(Dictionary<string, string> eventParams)
    {
        if (!CanSendAnalytics())
            return;
        AddToGAQueue(GA_Submit.CategoryType.Business, "IAP", eventParams);
    }

    private void AddToGAQueue(GA_Submit.CategoryType categoryType, string eventId, Dictionary<string, string> eventParams)
    {
        Hashtable eventHashtable = new Hashtable();
        // The event id is stored under the CustomEvent field key, whatever the category.
        eventHashtable.Add(GA_ServerFieldTypes.Fields[Enums.FieldType.CustomEvent], eventId);

        if (eventParams != null) {
            foreach (KeyValuePair<string, string> param in eventParams) {
                string key = param.Key;
                // Example: "price" is stored under the ItemAmount field name, while a key such as
                // "level" stays "level".
                if (Params2FieldTypeTable.ContainsKey(key))
                    key = GA_ServerFieldTypes.Fields[Params2FieldTypeTable[key]];
                // Hashtable.Add throws ArgumentException on a duplicate key, so a parameter whose
                // mapped name equals the CustomEvent field key would make this throw.
                eventHashtable.Add(key, param.Value);
            }
        }

        GA_Queue.AddItem(eventHashtable, categoryType, false);
    }
}

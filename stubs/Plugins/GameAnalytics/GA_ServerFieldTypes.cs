// Stand-in for the GameAnalytics SDK's event field names (here each field's name is its enum name).
using System;
using System.Collections.Generic;

public static class GA_ServerFieldTypes
{
    public enum FieldType
    {
        DeviceType,
        OSVersion,
        GameVersion,
        City,
        Coordinates,
        ItemAmount,
        ItemId,
        ItemsPurchased,
        CartType,
        Store,
        CustomEvent
    }

    public static readonly Dictionary<FieldType, string> Fields = new Dictionary<FieldType, string>();

    static GA_ServerFieldTypes()
    {
        foreach (FieldType field in Enum.GetValues(typeof(FieldType)))
            Fields[field] = field.ToString();
    }
}

// Stand-in for the GameAnalytics SDK's send queue: keeps every item given, in order; sends nothing.
using System.Collections;
using System.Collections.Generic;

public static class GA_Queue
{
    public class Item
    {
        public Hashtable Parameters;
        public GA_Submit.CategoryType Category;
        public bool GAData;
    }

    public static readonly List<Item> Items = new List<Item>();

    public static void AddItem(Hashtable parameters, GA_Submit.CategoryType type, bool gaData)
    {
        Items.Add(new Item { Parameters = parameters, Category = type, GAData = gaData });
    }
}

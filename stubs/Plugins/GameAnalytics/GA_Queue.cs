// Stand-in for the GameAnalytics SDK's send queue: keeps and prints every item given, in order; sends nothing.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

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
        Debug.Log("GameAnalytics " + type + " {" + string.Join(", ", parameters.Cast<DictionaryEntry>().Select(p => p.Key + "=" + p.Value)) + "}");
    }
}

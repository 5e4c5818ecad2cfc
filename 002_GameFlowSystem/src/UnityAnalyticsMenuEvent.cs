using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config asset: for each menu location, the event ids queued as menu events.
/// </summary>
public class UnityAnalyticsMenuEvent : ScriptableObject
{
    [System.Serializable]
    public class LocationEvents
    {
        public MenuEventLocation Location;
        public List<string> EventIds = new List<string>();
    }

    public List<LocationEvents> MenuEvents = new List<LocationEvents>();
}

public class AnalyticsMenuEvent : ConfigPattern<AnalyticsMenuEvent, UnityAnalyticsMenuEvent>
{
    /// <summary>
    /// True when the config lists eventId for location; false while no config is loaded.
    /// </summary>
    public bool ContainEvent(MenuEventLocation location, string eventId)
    {
        if (!IsLoaded())
            return false;

        return _config.MenuEvents.Exists(entry => entry.Location == location && entry.EventIds.Contains(eventId));
    }
}

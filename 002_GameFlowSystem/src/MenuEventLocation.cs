/// <summary>
/// MarketingServices loops from Any to MapMenu with ++, so the values stay contiguous in this order.
/// </summary>
public enum MenuEventLocation
{
    Any,
    MainMenu,
    MapMenu,
}

// Stand-in for the GameAnalytics (GA_*) Unity SDK: keeps its keys and settings; no network.
public static class GA
{
    public static readonly GA_Settings SettingsGA = new GA_Settings();

    public static class API
    {
        public static readonly GA_Submit Submit = new GA_Submit();
    }
}

using ChartboostSDK;

/// <summary>
/// Shows the Chartboost interstitial ads at the game's locations.
/// </summary>
public class ChartboostManager : UnityService<ChartboostManager>
{
    public static readonly CBLocation MapMenuLocation = CBLocation.locationFromName("MapMenu");

    /// <summary>
    /// Asks Chartboost for an interstitial; its answer comes through the Chartboost events. True: an ad was
    /// asked for, so a callback will follow.
    /// </summary>
    public bool ShowInterstitial(CBLocation location)
    {
        Chartboost.showInterstitial(location);
        return true;
    }
}

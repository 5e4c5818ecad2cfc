using System;
using ChartboostSDK;

/// <summary>
/// Shows the Chartboost interstitial ads at the game's locations.
/// </summary>
public class ChartboostManager : UnityService<ChartboostManager>
{
    public static readonly CBLocation MapMenuLocation = CBLocation.locationFromName("MapMenu");

    /// <summary>
    /// False when no ad is asked for, so no Chartboost callback will follow.
    /// </summary>
    public bool ShowInterstitial(CBLocation location)
    {
        throw new NotImplementedException();
    }
}

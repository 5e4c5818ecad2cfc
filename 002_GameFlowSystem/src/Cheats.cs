/*
 * Static debug switches set from the debug menu pages and read from anywhere in the game.
 */
using System;

/// <summary>
/// Debug switches set from the debug menu pages.
/// </summary>
public static class Cheats
{
    public enum DebugReloadMode
    {
        None,
        Level,
        Shot,
        ReplayLevel,
        ReplayShot
    }

    /// <summary>
    /// Both this flag and ReloadMode have to be set for IsDebugReloadReplay to report a replay.
    /// </summary>
    public static bool ReloadLevelInDebugMode;
    public static DebugReloadMode ReloadMode;
    public static bool OverwriteClubRange;
    /// <summary>
    /// Starts at 1f, a multiplier that changes nothing until it is set.
    /// </summary>
    public static float ClubRangeMultiplier = 1f;
    public static bool EnableStashboardDebug;
    public static ServerStatus StashboardServerStatus;
    public static bool EnableGameConfigDebug;
    public static bool GameConfigValidateIAP;
    public static bool EnableRequestDebug;
    public static RequestErrorCode RequestError;
    public static bool RequestFailToVerifyPurchase;
    public static bool EnableFastDailyNotify;
    public static bool EnableFastTurnTimeOut;
    public static bool EmulateProviderDown;
    public static bool WeeklyDailyExpired;
    /// <summary>
    /// Stays null until a time is set.
    /// </summary>
    public static DateTime? ServerTimeOverride;
    public static bool UseFakeOfflineConnection;
    public static bool FakeOfflineConnection;
    public static bool UseFakeServerDownConnection;
    public static bool FakeServerDownConnection;

    /// <summary>
    /// True only with debug reload on and ReloadMode ReplayLevel or ReplayShot; the None, Level and
    /// Shot modes give false.
    /// </summary>
    public static bool IsDebugReloadReplay()
    {
        return ReloadLevelInDebugMode && (ReloadMode == DebugReloadMode.ReplayLevel || ReloadMode == DebugReloadMode.ReplayShot);
    }
}

/*
 * Copies the current platform's GameAnalytics keys into GA.SettingsGA and registers the game and
 * secret keys with the submit API; nothing happens when no platform config was selected.
 */
using UnityEngine;

public class GAPlatformConfig : PlatformConfigPattern<GAPlatformConfig, UnityGAPlatformConfig, UnityGAPlatformConfig.Setting, UnityGAPlatformConfig.PlatFormConfig>
{

    public void InitGASetting()
    {
        if (CurrentPlatformConfig == null)
            return;

        GA.SettingsGA.GameKey = CurrentPlatformConfig.GameKey;
        GA.SettingsGA.SecretKey = CurrentPlatformConfig.SecretKey;
        GA.SettingsGA.ApiKey = CurrentPlatformConfig.ApiKey;
        GA.API.Submit.SetupKeys(GA.SettingsGA.GameKey, GA.SettingsGA.SecretKey);
    }
}

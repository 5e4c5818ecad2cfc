/*
 * A ScriptableObject asset holding named GameAnalytics settings, each with a list of per-platform
 * entries for the game, secret and API keys. GAPlatformConfig passes these types to its
 * PlatformConfigPattern base, and GetPlatform lets an entry be matched to a RuntimePlatform.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnityGAPlatformConfig : ScriptableObject, IUnityPlatformConfig<UnityGAPlatformConfig.Setting>
{
    [System.Serializable]
    public class PlatFormConfig : IPlatformConfig
    {
        public RuntimePlatform Platform;
        /// <summary>
        /// The keys start as empty strings, so a newly added entry serializes with empty values
        /// rather than null.
        /// </summary>
        public string GameKey = string.Empty;
        public string SecretKey = string.Empty;
        public string ApiKey = string.Empty;

        public RuntimePlatform GetPlatform()
        {
            return Platform;
        }
    }

    [System.Serializable]
    public class Setting : ISetting<PlatFormConfig>
    {
        public string Name;
        public List<PlatFormConfig> PlatformConfigList;

        public string GetName()
        {
            return Name;
        }

        public List<PlatFormConfig> GetPlatformConfigList()
        {
            return PlatformConfigList;
        }
    }

    public List<Setting> SettingList = new List<Setting>();

    public List<Setting> GetSettingList()
    {
        return SettingList;
    }
}

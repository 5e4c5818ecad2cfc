using UnityEngine;

/// <summary>
/// A config asset U holding settings S, each with one platform config P per platform; CurrentPlatformConfig
/// is the first P for the running platform, or null.
/// </summary>
public class PlatformConfigPattern<M, U, S, P> : ConfigPattern<M, U>
    where M : class, new()
    where U : ScriptableObject, IUnityPlatformConfig<S>
    where S : ISetting<P>
    where P : class, IPlatformConfig
{
    public P CurrentPlatformConfig
    {
        get
        {
            if (!IsLoaded() || _config.GetSettingList() == null)
                return null;

            foreach (S setting in _config.GetSettingList())
            {
                if (setting == null || setting.GetPlatformConfigList() == null)
                    continue;

                P platformConfig = setting.GetPlatformConfigList().Find(p => p != null && p.GetPlatform() == Application.platform);
                if (platformConfig != null)
                    return platformConfig;
            }
            return null;
        }
    }
}

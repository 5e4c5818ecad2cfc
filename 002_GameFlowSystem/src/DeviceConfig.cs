using UnityEngine;

/// <summary>
/// Sorts the device into a performance group, which picks the cheaper effects on weak devices.
/// </summary>
public class DeviceConfig : ConfigPattern<DeviceConfig, UnityDeviceConfig>
{
    public enum GroupId
    {
        LowEnd,
        MidLevelBlobShadow,
        Regular
    }

    /// <summary>
    /// The group listing this device's model, else the config's default group.
    /// </summary>
    public GroupId CurrentGroupId
    {
        get
        {
            foreach (UnityDeviceConfig.DeviceGroup group in Config.Groups)
            {
                if (group.DeviceModels.Contains(SystemInfo.deviceModel))
                {
                    return group.Id;
                }
            }
            return Config.DefaultGroupId;
        }
    }

    public bool IsLowEndDevice()
    {
        return CurrentGroupId == GroupId.LowEnd;
    }

    public bool IsMidLevelBlobShadowDevice()
    {
        return CurrentGroupId == GroupId.MidLevelBlobShadow;
    }
}

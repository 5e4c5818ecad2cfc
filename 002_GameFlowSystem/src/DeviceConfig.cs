using System;

/// <summary>
/// Sorts the device into a performance group, which picks the cheaper effects on weak devices.
/// </summary>
public class DeviceConfig : ConfigPattern<DeviceConfig, UnityDeviceConfig>
{
    public enum GroupId
    {
        LowEnd,
        MidLevelBlobShadow
    }

    public GroupId CurrentGroupId
    {
        get { throw new NotImplementedException(); }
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

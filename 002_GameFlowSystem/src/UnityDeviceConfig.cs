using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The device groups' config asset: the device models of each group, and the group of the others.
/// </summary>
public class UnityDeviceConfig : ScriptableObject
{
    [Serializable]
    public class DeviceGroup
    {
        public DeviceConfig.GroupId Id;
        public List<string> DeviceModels = new List<string>();
    }

    public List<DeviceGroup> Groups = new List<DeviceGroup>();

    public DeviceConfig.GroupId DefaultGroupId = DeviceConfig.GroupId.Regular;
}

using UnityEngine;

/// <summary>
/// The device groups' config asset.
/// </summary>
public class UnityDeviceConfig : ScriptableObject
{
}

using UnityEngine;

/// <summary>
/// The server connection's config asset.
/// </summary>
public class UnityWWWConfig : ScriptableObject
{
    public bool DebugCloudDataViaGuest;
    public string ServerUrl;
}

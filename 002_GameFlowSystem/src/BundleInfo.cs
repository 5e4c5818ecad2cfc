using UnityEngine;

/// <summary>
/// One asset bundle of the dictionaries: its versions and size, its download progress and, once
/// loaded, its asset.
/// </summary>
public class BundleInfo
{
    public enum ErrorCode
    {
        NotFound,
        LoadFailed,
        DownloadFailed
    }

    public string ID;
    public int LocalVersion;
    public int RemoteVersion;
    public long RemoteSize;
    public float DownloadProgress;
    public bool HasLocalBundle;
    public bool IsInitialAsset;
    public AssetBundle Bundle;
    public Object Asset;

    public void UnloadBundle(bool unloadAllLoadedObjects = false)
    {
        Bundle = null;
        Asset = null;
    }
}

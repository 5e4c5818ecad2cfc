using System;

/// <summary>
/// Loads a bundle, downloading its remote version first when allowed and newer, then calls back.
/// </summary>
public class BundleDownloadManager : UnityService<BundleDownloadManager>
{
    public void LoadBundle(string id, bool updateIfAvailable, Action<BundleInfo, object> onSucceeded, Action<BundleInfo, BundleInfo.ErrorCode, string, object> onFailed, object customData = null)
    {
        throw new NotImplementedException();
    }
}

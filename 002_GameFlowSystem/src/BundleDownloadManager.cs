/*
 * The load runs as a coroutine on UnityServiceManager, so LoadBundle returns at once. The result
 * arrives through onSucceeded or onFailed, with customData passed back unchanged. BundleLibrary
 * supplies the bundle's info, its remote URL and its local bytes, and stores a download as the new
 * local copy.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads a bundle, downloading its remote version first when allowed and newer, then calls back.
/// </summary>
public class BundleDownloadManager : UnityService<BundleDownloadManager>
{
    public void LoadBundle(string id, bool updateIfAvailable, Action<BundleInfo, object> onSucceeded, Action<BundleInfo, BundleInfo.ErrorCode, string, object> onFailed, object customData = null)
    {
        UnityServiceManager.Instance.StartCoroutine(Load(id, updateIfAvailable, onSucceeded, onFailed, customData));
    }

    private IEnumerator Load(string id, bool updateIfAvailable, Action<BundleInfo, object> onSucceeded, Action<BundleInfo, BundleInfo.ErrorCode, string, object> onFailed, object customData)
    {
        BundleLibrary library = UnityService<BundleLibrary>.Instance;
        BundleInfo bundleInfo = library.GetBundleInfo(id, true);
        if (bundleInfo == null)
        {
            onFailed(null, BundleInfo.ErrorCode.NotFound, "Bundle not in the dictionaries: " + id, customData);
            yield break;
        }

        byte[] bytes;
        // Downloads only when the caller allows it and the remote version is higher. For example,
        // local 2 and remote 3 downloads, while a bundle with no remote version (0) never does.
        bool download = updateIfAvailable && bundleInfo.RemoteVersion > bundleInfo.LocalVersion;
        if (download)
        {
            WWW www = new WWW(library.GetRemoteUrl(id));
            while (!www.isDone)
            {
                // Progress is copied to the info each frame so that callers can show it while the
                // download runs.
                bundleInfo.DownloadProgress = www.progress;
                yield return null;
            }

            if (!string.IsNullOrEmpty(www.error))
            {
                onFailed(bundleInfo, BundleInfo.ErrorCode.DownloadFailed, www.error, customData);
                yield break;
            }
            bytes = www.bytes;
        }
        else
        {
            bytes = bundleInfo.HasLocalBundle ? library.GetLocalBundleBytes(bundleInfo) : null;
        }

        // When there are no bytes, an empty array is passed instead of null, and the null
        // assetBundle check below reports the failure.
        AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(bytes ?? new byte[0]);
        yield return request;
        if (request.assetBundle == null)
        {
            onFailed(bundleInfo, BundleInfo.ErrorCode.LoadFailed, "Bundle not loaded: " + id, customData);
            yield break;
        }

        if (download)
        {
            // The download is saved only after it has loaded, so bytes that fail to load never
            // become the local copy.
            library.SaveDownloadedBundle(bundleInfo, bytes);
        }
        bundleInfo.DownloadProgress = 1f;
        bundleInfo.Bundle = request.assetBundle;
        bundleInfo.Asset = request.assetBundle.mainAsset;
        onSucceeded(bundleInfo, customData);
    }
}

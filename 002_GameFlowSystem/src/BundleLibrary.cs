using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The local and remote bundle dictionaries (bundle id to versions and size), and the lookup of a
/// bundle in them.
/// </summary>
public class BundleLibrary : UnityService<BundleLibrary>
{
    public class BundleDictionary : Dictionary<string, BundleInfo>
    {
    }

    private Dictionary<string, BundleDictionary> _bundleInfos = new Dictionary<string, BundleDictionary>();

    public event Action<BundleInfo, object> OnLocalDictionarySucceeded;
    public event Action<BundleInfo, BundleInfo.ErrorCode, string, object> OnLocalDictionaryFailed;
    public event Action<BundleInfo, object> OnRemoteDictionarySucceeded;
    public event Action<BundleInfo, BundleInfo.ErrorCode, string, object> OnRemoteDictionaryFailed;

    public bool LocalBundleDictionaryLoaded { get; private set; }
    public bool RemoteBundleDictionaryDownloaded { get; private set; }

    public Dictionary<string, BundleDictionary> BundleInfos
    {
        get { return _bundleInfos; }
    }

    public BundleInfo GetBundleInfo(string id, bool logErrorIfMissing)
    {
        foreach (BundleDictionary dictionary in _bundleInfos.Values)
        {
            BundleInfo bundleInfo;
            if (dictionary.TryGetValue(id, out bundleInfo))
            {
                return bundleInfo;
            }
        }

        if (logErrorIfMissing)
        {
            Debug.LogError("Bundle not found in dictionary: " + id);
        }
        return null;
    }

    public void RefreshRemoteBundleDictionnary()
    {
        throw new NotImplementedException();
    }
}

/*
 * Keeps a table of asset bundles and where to get each one. Start reads the dictionary shipped in
 * Resources and raises the local success or failure event. When BundleConfig allows it, Start also
 * begins a coroutine that fetches the remote dictionary. Both dictionaries go through
 * AddToDictionaries into _bundleInfos, so a bundle listed in both has one BundleInfo holding its
 * local and remote versions. BundleDownloadManager relies on GetBundleInfo, GetRemoteUrl,
 * GetLocalBundleBytes and SaveDownloadedBundle. PlayerPrefs records which version was downloaded
 * for each id, and that record survives restarts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The local and remote bundle dictionaries (bundle id to versions and size), and the lookup of a
/// bundle in them. The local one ships in Resources/Bundles with the bundles it lists; the remote
/// one and newer bundles come from the server; downloaded bundles are kept under
/// persistentDataPath/Bundles and become the local ones.
/// </summary>
public class BundleLibrary : UnityService<BundleLibrary>
{
    public class BundleDictionary : Dictionary<string, BundleInfo>
    {
    }

    private const string kDictionaryName = "BundleDictionary";
    /// <summary>
    /// Prefix of the PlayerPrefs key, per bundle id, that holds the version of the downloaded copy
    /// as a string; "0" means none.
    /// </summary>
    private const string kDownloadedVersionKey = "DownloadedBundleVersion_";

    /// <summary>
    /// Maps a group name to its bundles by id; lookups search every group.
    /// </summary>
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

    public override void Start()
    {
        BundleInfo dictionaryInfo = new BundleInfo { ID = kDictionaryName };
        TextAsset dictionary = Resources.Load("Bundles/" + kDictionaryName, typeof(TextAsset)) as TextAsset;
        if (dictionary == null)
        {
            if (OnLocalDictionaryFailed != null)
            {
                // Without a shipped dictionary, LocalBundleDictionaryLoaded stays false, but the
                // remote dictionary can still fill the table.
                OnLocalDictionaryFailed(dictionaryInfo, BundleInfo.ErrorCode.NotFound, "No local bundle dictionary", null);
            }
        }
        else
        {
            AddToDictionaries(dictionary.text, false);
            LocalBundleDictionaryLoaded = true;
            if (OnLocalDictionarySucceeded != null)
            {
                OnLocalDictionarySucceeded(dictionaryInfo, null);
            }
        }

        // The local events fire synchronously inside Start, so only handlers subscribed before
        // Start receive them.
        if (BundleConfig.Instance.UseRemoteDictionary)
        {
            RefreshRemoteBundleDictionary();
        }
    }

    public BundleInfo GetBundleInfo(string id, bool logErrorIfMissing)
    {
        // Returns the first group found holding the id.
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

    public void RefreshRemoteBundleDictionary()
    {
        // Reset first so the flag reads false for as long as this download runs.
        RemoteBundleDictionaryDownloaded = false;
        UnityServiceManager.Instance.StartCoroutine(DownloadRemoteBundleDictionary());
    }

    private IEnumerator DownloadRemoteBundleDictionary()
    {
        BundleInfo dictionaryInfo = new BundleInfo { ID = kDictionaryName };
        WWW www = new WWW(GetRemoteUrl(kDictionaryName));
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (OnRemoteDictionaryFailed != null)
            {
                OnRemoteDictionaryFailed(dictionaryInfo, BundleInfo.ErrorCode.DownloadFailed, www.error, null);
            }
            yield break;
        }

        // On failure the method returned above, leaving the entries from earlier dictionaries as
        // they were.
        AddToDictionaries(www.text, true);
        RemoteBundleDictionaryDownloaded = true;
        if (OnRemoteDictionarySucceeded != null)
        {
            OnRemoteDictionarySucceeded(dictionaryInfo, null);
        }
    }

    /// <summary>
    /// Reads {group: {id: {"version", "size"}}}: a local dictionary gives the local versions, a
    /// remote one the remote versions. A bundle downloaded before, newer than the shipped one, is
    /// the local one.
    /// </summary>
    private void AddToDictionaries(string json, bool remote)
    {
        using (JsonDocument document = JsonDocument.Parse(json))
        {
            foreach (JsonProperty group in document.RootElement.EnumerateObject())
            {
                foreach (JsonProperty bundle in group.Value.EnumerateObject())
                {
                    int version = bundle.Value.GetProperty("version").GetInt32();
                    // An entry read from an earlier dictionary is updated in place, so its local
                    // version and loaded Bundle are kept.
                    BundleInfo bundleInfo = GetBundleInfo(bundle.Name, false);
                    if (bundleInfo == null)
                    {
                        // For example, version 3 in the shipped dictionary gives LocalVersion 3
                        // and a local bundle. A bundle listed only remotely starts at LocalVersion
                        // 0 with no local bundle.
                        bundleInfo = new BundleInfo { ID = bundle.Name, IsInitialAsset = !remote, HasLocalBundle = !remote, LocalVersion = remote ? 0 : version };
                        int downloadedVersion = int.Parse(PlayerPrefs.GetString(kDownloadedVersionKey + bundle.Name, "0"));
                        // For example, shipped 3 with PlayerPrefs 5 and the file present gives
                        // LocalVersion 5, while a stored 2 is ignored. int.Parse throws if the
                        // stored value is not a number.
                        if (downloadedVersion > bundleInfo.LocalVersion && File.Exists(GetDownloadedBundlePath(bundle.Name)))
                        {
                            bundleInfo.LocalVersion = downloadedVersion;
                            bundleInfo.HasLocalBundle = true;
                        }

                        if (!_bundleInfos.ContainsKey(group.Name))
                        {
                            _bundleInfos[group.Name] = new BundleDictionary();
                        }
                        _bundleInfos[group.Name][bundle.Name] = bundleInfo;
                    }

                    // The size comes from whichever dictionary was read last, so after the remote
                    // one it is the remote size.
                    bundleInfo.RemoteSize = bundle.Value.GetProperty("size").GetInt64();
                    if (remote)
                    {
                        // When a local dictionary is read for an entry that is already present,
                        // only the size changes.
                        bundleInfo.RemoteVersion = version;
                    }
                }
            }
        }
    }

    public string GetRemoteUrl(string name)
    {
        return WWWConfig.Instance.ServerUrl + "/bundles/" + name;
    }

    /// <summary>
    /// The local bundle: the downloaded one when it is the local version, else the shipped one.
    /// </summary>
    public byte[] GetLocalBundleBytes(BundleInfo bundleInfo)
    {
        string path = GetDownloadedBundlePath(bundleInfo.ID);
        // The downloaded file is used only when its recorded version, compared as text, equals
        // LocalVersion. Otherwise the shipped asset is used, and null comes back if that is
        // missing too.
        if (PlayerPrefs.GetString(kDownloadedVersionKey + bundleInfo.ID, "0") == bundleInfo.LocalVersion.ToString() && File.Exists(path))
        {
            return File.ReadAllBytes(path);
        }

        TextAsset bundle = Resources.Load("Bundles/" + bundleInfo.ID, typeof(TextAsset)) as TextAsset;
        return bundle != null ? bundle.bytes : null;
    }

    /// <summary>
    /// Keeps a downloaded bundle as the local one of its remote version.
    /// </summary>
    public void SaveDownloadedBundle(BundleInfo bundleInfo, byte[] bytes)
    {
        string path = GetDownloadedBundlePath(bundleInfo.ID);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
        // Recording the version lets the next start's AddToDictionaries treat the file as local.
        // Updating LocalVersion in memory keeps the bundle from being downloaded again this
        // session.
        PlayerPrefs.SetString(kDownloadedVersionKey + bundleInfo.ID, bundleInfo.RemoteVersion.ToString());
        bundleInfo.LocalVersion = bundleInfo.RemoteVersion;
        bundleInfo.HasLocalBundle = true;
    }

    private static string GetDownloadedBundlePath(string id)
    {
        // Downloaded bundles are stored as persistentDataPath/Bundles/<id>.json.
        return Path.Combine(Application.persistentDataPath, "Bundles", id + ".json");
    }
}

using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public class DownloaderDebug
{
    private const string TAG = "DOWNLOADER";

    #region Public methods

    [Conditional("DOWNLOADER_DEBUG_ON")]
    public static void Log(object message)
    {
    }

    [Conditional("DOWNLOADER_DEBUG_ON")]
    [Conditional("DEBUG_WARNING_ENABLED")]
    [Conditional("UNITY_EDITOR")]
    public static void LogWarning(object message)
    {
    }

    [Conditional("DOWNLOADER_DEBUG_ON")]
    [Conditional("DEBUG_WARNING_ENABLED")]
    [Conditional("UNITY_EDITOR")]
    public static void LogError(bool show, object message)
    {
    }

    [Conditional("DOWNLOADER_DEBUG_ON")]
    [Conditional("DEBUG_WARNING_ENABLED")]
    [Conditional("UNITY_EDITOR")]
    public static void LogError(object message)
    {
    }

    [Conditional("DOWNLOADER_DEBUG_ON")]
    public static void LogBundleDictionary()
    {
        string bundleList = "Bundles list in dictionary:\n";

        string initialBundles = "\n--- Initial Assets ---\n";
        string remoteBundles = "\n--- Remote Assets ---\n";

        foreach (KeyValuePair<string, BundleLibrary.BundleDictionary> bundleGroup in UnityService<BundleLibrary>.Instance.BundleInfos)
        {
            foreach (KeyValuePair<string, BundleInfo> bundle in bundleGroup.Value)
            {
                if (bundle.Value.IsInitialAsset)
                {
                    initialBundles += bundle.Value.ID + "(" + bundle.Value.LocalVersion + ", " + bundle.Value.RemoteVersion + ")\n";
                }
                else
                {
                    remoteBundles += bundle.Value.ID + "(" + bundle.Value.LocalVersion + ", " + bundle.Value.RemoteVersion + ")\n";
                }
            }
        }
    }

#if !PRODUCTION_RELEASE && (DEV_BUILD || UNITY_EDITOR)
    [Conditional("DEV_BUILD")]
    [Conditional("UNITY_EDITOR")]
    public static void ShowErrorPopup(string bundleName)
    {
        MessagePopup.Instance.Show("Fail to load bundle: <" + bundleName + ">. \nPlease notify a programmer.", "OK", null, string.Empty, false);
    }
#endif
    #endregion
}

/*
 * Base for configs whose ScriptableObject lives in an asset bundle named ConfigName. LoadConfig
 * asks the subclass whether to update first, stores the answer and asks BundleDownloadManager for
 * the bundle, which calls the abstract success or failure handler. ReloadBundle repeats the
 * request after a delay with a new update flag. ExecuteOnLoadConfigCompleted reports success
 * together with the flag in force. Loading on creation is turned off, so nothing loads until
 * LoadConfig is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BundleConfigPattern<M, T> : ConfigPattern<M, T> where M : class,  new() where T : ScriptableObject
{
    public event Action<bool, bool> OnLoadConfigCompleted;

    /// <summary>
    /// Holds the flag of the most recent load request. ReloadBundle overwrites it, so handlers and
    /// listeners see the value used by the latest load.
    /// </summary>
    protected bool _updateIfAvailable = true;

    public override void LoadConfig()
    {
        _updateIfAvailable = ShouldUpdateIfAvailableOnLoad();
        LoadBundle();
    }

    protected virtual void LoadBundle()
    {
        UnityService<BundleDownloadManager>.Instance.LoadBundle(
            ConfigName,
            _updateIfAvailable,
            OnLoadConfigSucceeded,
            OnLoadConfigFailed,
            null);
    }

    protected IEnumerator ReloadBundle(bool updateIfAvailable)
    {
        // This is a coroutine, so it only runs when started with StartCoroutine, as the subclasses
        // do. The one-second wait comes before the flag changes and the load starts.
        yield return new WaitForSeconds(1.0f);
        _updateIfAvailable = updateIfAvailable;
        LoadBundle();
    }

    protected virtual void UnloadBundle()
    {
        // When ConfigName is not in the dictionary, only _config is cleared.
        BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(ConfigName, false);
        if (bundleInfo != null)
        {
            bundleInfo.UnloadBundle(true);
        }

        _config = null;
    }

    public override void UnloadConfig()
    {
        UnloadBundle();
    }

    #region Protected Callbacks

    protected abstract bool ShouldUpdateIfAvailableOnLoad();
    protected abstract void OnLoadConfigSucceeded(BundleInfo bundleInfo, object customData);
    protected abstract void OnLoadConfigFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string errorMsg, object customData);

    protected override bool ShouldLoadConfigOnCreation()
    {
        return false;
    }

    protected virtual void ExecuteOnLoadConfigCompleted(bool succeeded)
    {
        if (OnLoadConfigCompleted != null)
        {
            try
            {
                // Listeners receive success and the current update flag. An exception from a
                // listener is caught here, so the caller's code after this call still runs.
                OnLoadConfigCompleted(succeeded, _updateIfAvailable);
            }
            catch (Exception)
            {
            }
        }
    }
    #endregion
}

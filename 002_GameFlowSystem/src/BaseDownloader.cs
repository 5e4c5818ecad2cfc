/*
 * Base downloader service that waits for BundleLibrary's local and remote bundle dictionaries
 * before allowing downloads, then hands one result to listeners. Start subscribes to the library's
 * dictionary events, and OnDestroy, which also runs on application quit, unsubscribes them and
 * drops the listeners. ResetDownloadStatus puts the state into WaitForDictionary and counts
 * resets. CheckDictionaryStatus moves the state to DictionaryReady, and SetDownloadResult moves it
 * to Completed and notifies OnDownloadCompleted once. Dictionary load failures are recorded in
 * flags that subclasses can read through IsDictionaryLoadSucceeded.
 */
using System;
using UnityEngine;

public class BaseDownloader<T> : UnityService<T> where T : class, IUnityService
{
    /// <summary>
    /// Seconds to wait for the remote dictionary, measured from the first IsRemoteDictionaryTimeOut
    /// call in the current wait.
    /// </summary>
    const float kRemoteDictionaryWaitTime = 10f;

    /// <summary>
    /// Each ResetDownloadStatus increments this. IsFirstDownload accepts 0 or 1, so the download
    /// started by the first reset still counts as the first.
    /// </summary>
    protected int _downloadStatusResetCount;

    protected DownloadState _downloadState;
    protected DownloadResult _downloadResult = DownloadResult.Unknown;

    protected bool _localDictionaryLoadFailed;
    protected bool _remoteDictionaryLoadFailed;
    protected bool _refreshRemoteDictionary;
    /// <summary>
    /// Zero means the timeout clock has not started. Entering WaitForDictionary zeroes it, so each
    /// wait gets a fresh ten seconds.
    /// </summary>
    protected float _waitForRemoteDictionaryStartTime;

    protected DownloaderFeedback _downloaderFeedback = new DownloaderFeedback();

    public event Action<DownloadResult> OnDownloadCompleted;

    #region Public Callbacks

    public override void Start()
    {
        _localDictionaryLoadFailed = false;
        _remoteDictionaryLoadFailed = false;

        UnityService<BundleLibrary>.Instance.OnLocalDictionarySucceeded += OnLoadLocalDictionarySucceeded;
        UnityService<BundleLibrary>.Instance.OnLocalDictionaryFailed += OnLoadLocalDictionaryFailed;
        UnityService<BundleLibrary>.Instance.OnRemoteDictionarySucceeded += OnLoadRemoteDictionarySucceeded;
        UnityService<BundleLibrary>.Instance.OnRemoteDictionaryFailed += OnLoadRemoteDictionaryFailed;
    }

    public virtual void Reset()
    {
        ResetDownloadStatus();
        _refreshRemoteDictionary = false;
        _remoteDictionaryLoadFailed = false;
    }

    public override void Update()
    {
        _downloaderFeedback.Update();
    }

    public override void OnApplicationQuit()
    {
        OnDestroy();
    }

    #endregion


    #region Protected Callbacks

    protected virtual void OnDestroy()
    {
        // Clearing the event before unsubscribing means no listener is told about a result after
        // shutdown.
        OnDownloadCompleted = null;

        UnityService<BundleLibrary>.Instance.OnLocalDictionarySucceeded -= OnLoadLocalDictionarySucceeded;
        UnityService<BundleLibrary>.Instance.OnLocalDictionaryFailed -= OnLoadLocalDictionaryFailed;
        UnityService<BundleLibrary>.Instance.OnRemoteDictionarySucceeded -= OnLoadRemoteDictionarySucceeded;
        UnityService<BundleLibrary>.Instance.OnRemoteDictionaryFailed -= OnLoadRemoteDictionaryFailed;
    }

    protected virtual void ChangeDownloadState(DownloadState state)
    {
        _downloadState = state;
        switch (_downloadState)
        {
            case DownloadState.WaitForDictionary:
                // Restarts the remote-dictionary timeout for this wait. IsRemoteDictionaryTimeOut
                // starts the clock on its next call.
                _waitForRemoteDictionaryStartTime = 0f;
                break;
        }
    }

    public virtual void ResetDownloadStatus()
    {
        ChangeDownloadState(DownloadState.WaitForDictionary);
        // Example: after two resets the count is 2, so IsFirstDownload returns false.
        _downloadStatusResetCount++;
    }

    public virtual bool IsFirstDownload()
    {
        return _downloadStatusResetCount <= 1;
    }

    protected virtual void SetDownloadResult(DownloadResult result)
    {
        _downloadResult = result;
        ChangeDownloadState(DownloadState.Completed);

        if (OnDownloadCompleted != null)
        {
            // A throwing listener is logged and the next one still runs, so the state still
            // reaches Completed and every listener gets the result before the event is cleared.
            foreach (Action<DownloadResult> listener in OnDownloadCompleted.GetInvocationList())
            {
                try
                {
                    listener(result);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            // The event is one-shot. Each download needs its listeners subscribed again after the
            // previous result.
            OnDownloadCompleted = null;
        }
    }

    protected virtual void ResetDownloadResult()
    {
        _downloadResult = DownloadResult.Unknown;
    }

    protected virtual void CheckDictionaryStatus()
    {
        if (IsLocalDictionaryReady())
        {
            // Leaves the wait only once the local dictionary is loaded and the remote one is
            // ready, the internet is unreachable, or the wait has timed out. The timeout is
            // measured only when this method runs again, because it is checked here.
            if (IsRemoteDictionaryReady() || UnityService<InternetChecker>.Instance.IsInternetNotReachable || IsRemoteDictionaryTimeOut())
            {
                ChangeDownloadState(DownloadState.DictionaryReady);
                // Closes the popup that RefreshRemoteDictionary opens.
                _downloaderFeedback.HideRefreshPopup();
            }
        }
    }

    protected virtual bool IsDictionaryReady()
    {
        // As CheckDictionaryStatus: lookups below need the remote dictionary too unless remote
        // dictionaries are disabled, or it can't be had (offline, or its wait timed out, which
        // marks the internet unreachable).
        return IsLocalDictionaryReady() && (IsRemoteDictionaryReady() || UnityService<InternetChecker>.Instance.IsInternetNotReachable);
    }

    protected virtual bool IsLocalDictionaryReady()
    {
        return UnityService<BundleLibrary>.Instance.LocalBundleDictionaryLoaded;
    }

    protected virtual bool IsRemoteDictionaryReady()
    {
        // When BundleConfig disables remote dictionaries, the remote side counts as ready at once.
        return !BundleConfig.Instance.UseRemoteDictionary || UnityService<BundleLibrary>.Instance.RemoteBundleDictionaryDownloaded;
    }

    protected virtual bool IsDictionaryLoadSucceeded()
    {
        return !_localDictionaryLoadFailed && !_remoteDictionaryLoadFailed;
    }

    protected virtual bool IsRemoteDictionaryTimeOut()
    {
        // Example: a first call at Time.time 5 starts the clock. A call at 15.5 gives 10.5 > 10
        // and returns true.
        if (_waitForRemoteDictionaryStartTime == 0f)
        {
            _waitForRemoteDictionaryStartTime = Time.time;
        }

        if (Time.time - _waitForRemoteDictionaryStartTime > kRemoteDictionaryWaitTime)
        {
            // Marking the internet unreachable lets IsDictionaryReady accept the local dictionary
            // alone after a timeout.
            UnityService<InternetChecker>.Instance.SetToNotReachable();
            return true;
        }

        return false;
    }

    public virtual bool IsExistInDictionary(string name)
    {
        if (IsDictionaryReady())
        {
            BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(name, false);
            return bundleInfo != null;
        }

        return false;
    }

    public virtual bool IsFileExisted(string name)
    {
        if (IsDictionaryReady())
        {
            BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(name, false);
            // A bundle listed in the dictionary but without a local copy returns false. Before the
            // dictionaries are ready, both lookups return false.
            return bundleInfo != null ? bundleInfo.HasLocalBundle : false;
        }

        return false;
    }

    public virtual void RefreshRemoteDictionary()
    {
        _remoteDictionaryLoadFailed = false;
        // Only Reset clears this flag again.
        _refreshRemoteDictionary = true;

        // Re-entering WaitForDictionary restarts the timeout, so CheckDictionaryStatus waits for
        // the refreshed remote dictionary again.
        ChangeDownloadState(DownloadState.WaitForDictionary);

        UnityService<BundleLibrary>.Instance.RefreshRemoteBundleDictionary();
        _downloaderFeedback.ShowRefreshPopup();
    }

    // From BundleLibrary
    protected virtual void OnLoadLocalDictionarySucceeded(BundleInfo bundleInfo, object customData)
    {
    }

    // From BundleLibrary
    protected virtual void OnLoadLocalDictionaryFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
    {
        // Only Start clears this flag. The remote flag is also cleared by Reset and
        // RefreshRemoteDictionary.
        _localDictionaryLoadFailed = true;
    }

    // From BundleLibrary
    protected virtual void OnLoadRemoteDictionarySucceeded(BundleInfo bundleInfo, object customData)
    {
    }

    // From BundleLibrary
    protected virtual void OnLoadRemoteDictionaryFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
    {
        _remoteDictionaryLoadFailed = true;
    }

    #endregion

    public virtual bool IsDownloadCompleted()
    {
        return _downloadState == DownloadState.Completed;
    }
}

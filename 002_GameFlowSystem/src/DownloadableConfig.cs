/*
 * Loads a bundled config, trying the update path first unless the server is reported unreachable.
 * If that load fails or yields no asset, it retries once without updating. Completion is reported
 * after a success or after the retry also fails. Example: an update load fails,
 * ReloadBundle(false) runs, that load fails too, and listeners get false.
 */
using UnityEngine;

public class DownloadableConfig<M, T> : BundleConfigPattern<M, T>
    where M : class,  new()
    where T : ScriptableObject
{
    #region Public methods
    protected override void OnLoadConfigSucceeded(BundleInfo bundleInfo, object customData)
    {
        _config = bundleInfo.Asset as T;

        if (_config != null)
        {
            ExecuteOnLoadConfigCompleted(true);
        }
        else
        {
            // The retry sets _updateIfAvailable to false, so a second failure takes the else
            // branch. This limits each LoadConfig to one retry.
            if (_updateIfAvailable)
            {
                // The local bundle may be corrupted, we need to download the remote version.
                UnityServiceManager.Instance.StartCoroutine(ReloadBundle(false));
            }
            else
            {
                ExecuteOnLoadConfigCompleted(false);
            }
        }
    }

    protected override void OnLoadConfigFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string errorMsg, object customData)
    {
        if (_updateIfAvailable)
        {
            // The local bundle may be corrupted, we need to download the remote version.
            UnityServiceManager.Instance.StartCoroutine(ReloadBundle(false));
        }
        else
        {
            ExecuteOnLoadConfigCompleted(false);
        }
    }

    protected override bool ShouldUpdateIfAvailableOnLoad()
    {
        // Updating is attempted only while WWWStashboard does not report the server as
        // unreachable.
        return !WWWStashboard.IsServerNotReachable;
    }

    #endregion

    public virtual bool IsLoaded(int targetProgression, int progressionDelay = 0, int progressionDelta = 1)
    {
        // Every call sets the ContextProgression target as a side effect before it reports the
        // load state.
        UnityService<ContextProgression>.Instance.SetTargetProgression(targetProgression, progressionDelay, progressionDelta);
        return IsLoaded();
    }
}

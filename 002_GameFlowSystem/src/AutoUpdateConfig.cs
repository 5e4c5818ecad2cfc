/*
 * Loads a ScriptableObject config from a bundle without asking for a remote update first. The
 * first load uses the local bundle and passes it to OnLocalConfigLoaded. If the dictionary lists a
 * newer remote version, a second load with updating enabled is scheduled, and that load reports
 * through OnRemoteConfigLoaded. Success and failure counts feed IsLoaded, and UnloadConfig clears
 * them.
 */
using UnityEngine;

public abstract class AutoUpdateConfig<M, T> : BundleConfigPattern<M, T>
    where M : class,  new()
    where T : ScriptableObject
{
    /// <summary>
    /// Counts successful loads since the last UnloadConfig. A failed reload after one success
    /// leaves IsLoaded true.
    /// </summary>
    protected int _loadSucceededCount;
    protected int _loadFailedCount;

    #region Protected callbacks

    protected override void OnLoadConfigSucceeded(BundleInfo bundleInfo, object customData)
    {
        _config = bundleInfo.Asset as T;

        if (_config != null)
        {
            if (_updateIfAvailable)
            {
                OnRemoteConfigLoaded();
            }
            else
            {
                OnLocalConfigLoaded();

                // Refresh the local bundle for next load.
                if (bundleInfo.RemoteVersion > bundleInfo.LocalVersion)
                {
                    // ReloadBundle waits one second and then sets _updateIfAvailable to true, so
                    // the reload's success takes the OnRemoteConfigLoaded branch.
                    UnityServiceManager.Instance.StartCoroutine(ReloadBundle(true));
                }
            }

            // UnloadBundle sets _config to null, so subclasses must copy what they need inside the
            // callbacks above. Completion listeners run afterwards and see no config.
            UnloadBundle();

            ExecuteOnLoadConfigCompleted(true);
        }
        else
        {
            ExecuteOnLoadConfigCompleted(false);
        }
    }

    protected override void OnLoadConfigFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string errorMsg, object customData)
    {
        ExecuteOnLoadConfigCompleted(false);
    }

    protected override bool ShouldUpdateIfAvailableOnLoad()
    {
        return false;
    }

    protected override void ExecuteOnLoadConfigCompleted(bool succeeded)
    {
        base.ExecuteOnLoadConfigCompleted(succeeded);

        if (succeeded)
        {
            _loadSucceededCount++;
        }
        else
        {
            _loadFailedCount++;
        }
    }

    public override bool IsLoaded()
    {
        return _loadSucceededCount > 0;
    }

    public override void UnloadConfig()
    {
        base.UnloadConfig();

        _loadSucceededCount = 0;
        _loadFailedCount = 0;

    }

    #endregion

    protected abstract void OnLocalConfigLoaded();
    protected abstract void OnRemoteConfigLoaded();
}

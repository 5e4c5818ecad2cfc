/// <summary>
/// At boot, waits for the bundle dictionaries, then loads the configs kept in bundles and reports
/// one download result: Success when every config loaded.
/// </summary>
public class ConfigDownloader : BaseDownloader<ConfigDownloader>
{
    /// <summary>
    /// Waits in the dictionary state until the base reports the dictionaries ready, then loads the
    /// ball and club configs together; each completion folds its success into _allConfigsLoaded and
    /// counts down _pendingConfigCount, and the last one sets a single result.
    /// </summary>
    private int _pendingConfigCount;
    private bool _allConfigsLoaded;

    public override void Start()
    {
        base.Start();
        BallConfig.Instance.OnLoadConfigCompleted += OnLoadConfigCompleted;
        ClubConfig.Instance.OnLoadConfigCompleted += OnLoadConfigCompleted;
        ResetDownloadStatus();
    }

    public override void Update()
    {
        base.Update();
        if (_downloadState != DownloadState.WaitForDictionary)
        {
            return;
        }

        if (_localDictionaryLoadFailed)
        {
            SetDownloadResult(DownloadResult.Failed);
            return;
        }

        CheckDictionaryStatus();
        if (_downloadState == DownloadState.DictionaryReady)
        {
            // The count must match the two loads below, and both fields are set before them so
            // that a completion raised inside LoadConfig is already counted.
            _pendingConfigCount = 2;
            _allConfigsLoaded = true;
            BallConfig.Instance.LoadConfig();
            ClubConfig.Instance.LoadConfig();
        }
    }

    private void OnLoadConfigCompleted(bool succeeded, bool updated)
    {
        // One failure makes the result Failed: ball true, then club false, leaves false.
        _allConfigsLoaded &= succeeded;
        if (--_pendingConfigCount == 0)
        {
            SetDownloadResult(_allConfigsLoaded ? DownloadResult.Success : DownloadResult.Failed);
        }
    }
}

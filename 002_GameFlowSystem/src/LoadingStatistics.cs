/// <summary>
/// Names the loading steps; the only one is the slow-loading popup.
/// </summary>
public class LoadingStatistics
{
    public enum LoadingSteps
    {
        ShowLoadingTooSlowPopup,
    }
}

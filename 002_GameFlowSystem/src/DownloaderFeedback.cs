/// <summary>
/// Shows or hides the popup telling the player the bundle list is being refreshed.
/// </summary>
public class DownloaderFeedback
{
    private bool _refreshPopupShown;

    public bool IsRefreshPopupShown
    {
        get { return _refreshPopupShown; }
    }

    public void Update()
    {
    }

    public void ShowRefreshPopup()
    {
        _refreshPopupShown = true;
    }

    public void HideRefreshPopup()
    {
        _refreshPopupShown = false;
    }
}

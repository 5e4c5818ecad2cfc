/// <summary>
/// Knows whether the internet is reachable.
/// </summary>
public class InternetChecker : UnityService<InternetChecker>
{
    private bool _isInternetNotReachable;

    public bool IsInternetNotReachable
    {
        get { return _isInternetNotReachable; }
    }

    public void SetToNotReachable()
    {
        _isInternetNotReachable = true;
    }
}

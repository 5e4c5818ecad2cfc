using UnityEngine;

/// <summary>
/// Knows whether the internet is reachable: the device says so, or it was marked unreachable (the
/// fake-offline cheat overrides both).
/// </summary>
public class InternetChecker : UnityService<InternetChecker>
{
    private bool _isInternetNotReachable;

    public bool IsInternetNotReachable
    {
        get
        {
            if (Cheats.UseFakeOfflineConnection)
            {
                return Cheats.FakeOfflineConnection;
            }
            return _isInternetNotReachable || Application.internetReachability == NetworkReachability.NotReachable;
        }
    }

    public void SetToNotReachable()
    {
        _isInternetNotReachable = true;
    }
}

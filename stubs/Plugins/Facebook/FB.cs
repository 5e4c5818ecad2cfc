// Stand-in for the Facebook Unity SDK's FB class: never logged in; the deep link it reports is the
// FB_DEEP_LINK setting (empty when unset).
using System;

public static class FB
{
    public static bool IsInitialized { get; private set; }

    public static bool IsLoggedIn
    {
        get { return false; }
    }

    public static void Init(Action onInitComplete)
    {
        IsInitialized = true;
        onInitComplete();
    }

    public static void ResetInitFlag()
    {
        IsInitialized = false;
    }

    public static void GetDeepLink(Action<FBResult> callback)
    {
        callback(new FBResult(Environment.GetEnvironmentVariable("FB_DEEP_LINK") ?? string.Empty));
    }
}

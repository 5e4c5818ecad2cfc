// Stand-in for the Facebook Unity SDK's FB class: logged in only when the FB_USER_ID setting is set (a
// logout lasts until the next login; a login without the setting is cancelled); the account's name is the
// FB_USER_NAME setting, its picture a blank placeholder file; the deep link it reports is the FB_DEEP_LINK
// setting (empty when unset).
using System;
using System.IO;
using System.Text.Json.Nodes;

public static class FB
{
    public static bool IsInitialized { get; private set; }

    private static bool s_loggedOut;

    public static bool IsLoggedIn
    {
        get { return !s_loggedOut && !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("FB_USER_ID")); }
    }

    public static void Login(string scope, Action<FBResult> callback)
    {
        s_loggedOut = false;
        callback(IsLoggedIn ? new FBResult("{}") : new FBResult(string.Empty, "Login cancelled"));
    }

    public static void Logout()
    {
        s_loggedOut = true;
    }

    /// <summary>Answers "/me" with the account's id, name and picture.</summary>
    public static void API(string query, Action<FBResult> callback)
    {
        string id = Environment.GetEnvironmentVariable("FB_USER_ID");
        callback(IsLoggedIn && query.StartsWith("/me", StringComparison.Ordinal)
            ? new FBResult(new JsonObject { ["id"] = id, ["name"] = Environment.GetEnvironmentVariable("FB_USER_NAME"),
                ["picture"] = new JsonObject { ["data"] = new JsonObject { ["url"] = Picture(id) } } }.ToJsonString())
            : new FBResult(string.Empty, "Not logged in"));
    }

    // The account's picture: a blank placeholder file in the temp directory, by its file:// address.
    private static string Picture(string id)
    {
        string path = Path.Combine(Path.GetTempPath(), "facebook-picture-" + id + ".png");
        if (!File.Exists(path))
            File.WriteAllBytes(path, new byte[0]);
        return new Uri(path).AbsoluteUri;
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

using System;

/// <summary>
/// What the client knows of its session with the server: the logged-in user, the cookie and the
/// server clock.
/// </summary>
public class WWWCache
{
    private static WWWCache _instance;

    public static WWWCache Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WWWCache();
            }
            return _instance;
        }
    }

    public string LoginUserId { get; set; } = string.Empty;
    public bool IsCookieValid { get; set; }
    public bool IsServerTimeValid { get; set; }

    /// <summary>
    /// Server time minus local UTC time, as last learned from the server.
    /// </summary>
    public TimeSpan ServerTimeOffset { get; set; }

    public DateTime GetServerTime()
    {
        if (Cheats.ServerTimeOverride.HasValue)
        {
            return Cheats.ServerTimeOverride.Value;
        }
        return DateTime.UtcNow + ServerTimeOffset;
    }
}

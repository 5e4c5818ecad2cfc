using System;

public class WWWConfig : ConfigPattern<WWWConfig, UnityWWWConfig>
{
    public bool DebugCloudDataViaGuest
    {
        get { return Config.DebugCloudDataViaGuest; }
    }

    /// <summary>
    /// The game server's base address, without a trailing slash: the GAME_SERVER_URL setting, else the asset's.
    /// </summary>
    public string ServerUrl
    {
        get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? Config.ServerUrl; }
    }
}

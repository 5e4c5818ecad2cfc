/// <summary>
/// The game server's status as the status page reports it, and whether the client reached the server.
/// </summary>
public static class WWWStashboard
{
    private static ServerStatus _serverStatus = ServerStatus.Unknown;

    public static ServerStatus ServerCurrentStatus
    {
        get { return Cheats.EnableStashboardDebug ? Cheats.StashboardServerStatus : _serverStatus; }
    }

    public static bool IsConnectedToServer { get; private set; }
    public static bool HasFailedToConnectServer { get; private set; }
    public static bool IsServerNotReachable { get; private set; }
}

/// <summary>
/// The game server's status as the status page reports it, and whether the client reached the server:
/// each exchange with the server (a request, the status page) records whether it was answered.
/// </summary>
public static class WWWStashboard
{
    private static ServerStatus _serverStatus = ServerStatus.Unknown;
    private static bool? _answered;

    public static ServerStatus ServerCurrentStatus
    {
        get
        {
            // The debug menu's fake server down, once used, stands for the status page.
            if (Cheats.UseFakeServerDownConnection)
            {
                return Cheats.FakeServerDownConnection ? ServerStatus.Down : ServerStatus.Up;
            }
            return Cheats.EnableStashboardDebug ? Cheats.StashboardServerStatus : _serverStatus;
        }
    }

    public static bool IsConnectedToServer
    {
        get { return _answered == true && ServerCurrentStatus != ServerStatus.Down; }
    }

    /// <summary>
    /// The last exchange went unanswered, or the status page reports the server down.
    /// </summary>
    public static bool HasFailedToConnectServer
    {
        get { return _answered == false || ServerCurrentStatus == ServerStatus.Down; }
    }

    public static bool IsServerNotReachable
    {
        get { return _answered == false; }
    }

    public static void SetServerStatus(ServerStatus status)
    {
        _serverStatus = status;
    }

    public static void SetServerAnswered(bool answered)
    {
        _answered = answered;
    }
}

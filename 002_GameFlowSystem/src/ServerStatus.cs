/// <summary>
/// The game server's state as the status page reports it.
/// </summary>
public enum ServerStatus
{
    Up,
    Warning,
    Down,
    Unknown
}

/// <summary>
/// An error code a server reply may carry; only None exists.
/// </summary>
public enum RequestErrorCode
{
    None
}

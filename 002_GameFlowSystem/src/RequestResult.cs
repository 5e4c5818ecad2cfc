/// <summary>
/// How a request ended: success, failure or cancellation.
/// </summary>
public enum RequestResult
{
    Success,
    Failed,
    Cancelled
}

using UnityEngine;

/// <summary>
/// Logger of the push-notification code, reached through Out.
/// </summary>
public class PNLogger
{
    public static readonly PNLogger Out = new PNLogger();

    public void Error(string message)
    {
        Debug.LogError(message);
    }
}

using Swrve.Messaging;

/// <summary>
/// The game's listener of Swrve in-app messages.
/// </summary>
public class SwrveCustomMessageListener : ISwrveMessageListener
{
}

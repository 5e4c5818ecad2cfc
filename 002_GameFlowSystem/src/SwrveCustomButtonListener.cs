using Swrve.Messaging;

/// <summary>
/// The game's listener of the custom buttons of Swrve in-app messages.
/// </summary>
public class SwrveCustomButtonListener : ISwrveCustomButtonListener
{
}

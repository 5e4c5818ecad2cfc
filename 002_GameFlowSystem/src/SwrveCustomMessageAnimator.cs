using Swrve.Messaging;

/// <summary>
/// The game's animator of Swrve in-app messages.
/// </summary>
public class SwrveCustomMessageAnimator : ISwrveMessageAnimator
{
}

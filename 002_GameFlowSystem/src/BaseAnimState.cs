/// <summary>
/// Base of the golfer's animation states.
/// </summary>
public class BaseAnimState
{
    public delegate void OnAnimHandler();
}

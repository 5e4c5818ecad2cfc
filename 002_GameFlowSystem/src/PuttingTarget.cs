/// <summary>
/// The marker placed where the putt would stop, set by PuttingManager.SetPull.
/// </summary>
public class PuttingTarget : BaseTarget<PuttingTarget>
{
}

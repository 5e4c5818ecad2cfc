/// <summary>
/// The marker on the ground around the hole while putting.
/// </summary>
public class HoleTarget : BaseTarget<HoleTarget>
{
    public void Show()
    {
        Activate();
        SetPosition(ManagerSingleton<Hole>.Instance.CachedTransform.position);
    }
}

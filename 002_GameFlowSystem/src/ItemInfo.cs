/// <summary>
/// An item that can be unlocked.
/// </summary>
public class ItemInfo
{
}

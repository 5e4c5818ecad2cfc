/// <summary>
/// Where a purchase is started from: Menu or Swrve.
/// </summary>
public enum PurchaseLocation
{
    Menu,
    Swrve,
}

/// <summary>
/// The kind of product bought, sent in a PurchaseVerifyRequest.
/// </summary>
public enum PurchaseProductType
{
    None,
    HardCurrency,
    SoftCurrency,
    Unlockable,
    PowerUp,
}

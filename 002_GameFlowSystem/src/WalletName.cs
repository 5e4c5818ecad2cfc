/// <summary>
/// The currencies a Wallet can keep a balance for.
/// </summary>
public enum WalletName
{
    SoftCurrency
}

/// <summary>
/// The providers an account can come from; None is the only value.
/// </summary>
public enum AccountProvider
{
    None
}

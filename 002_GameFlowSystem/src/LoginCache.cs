/// <summary>
/// The account the player last signed in with.
/// </summary>
public static class LoginCache
{
    public static AccountProvider ActiveAccountProvider;
}

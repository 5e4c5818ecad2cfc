/// <summary>
/// The player's Facebook session.
/// </summary>
public class FacebookManager
{
    /// <summary>
    /// Created on first access and reused after; it stores no session state.
    /// </summary>
    private static FacebookManager _instance = null;
    public static FacebookManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FacebookManager();
            }
            return _instance;
        }
    }

    public bool IsLoggedIn()
    {
        // Login state is read from the Facebook SDK on every call.
        return FB.IsLoggedIn;
    }
}

// Stand-in for the GameAnalytics SDK's settings: the keys and the user id it is given.
public class GA_Settings
{
    public string GameKey = string.Empty;
    public string SecretKey = string.Empty;
    public string ApiKey = string.Empty;
    public string CustomUserID;

    public void SetCustomUserID(string customID)
    {
        CustomUserID = customID;
    }
}

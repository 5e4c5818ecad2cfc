// Stand-in for the GameAnalytics SDK's submitter: keeps the keys it is set up with; sends nothing.
public class GA_Submit
{
    public enum CategoryType
    {
        Design,
        Business
    }

    public string GameKey, SecretKey;

    public void SetupKeys(string gameKey, string secretKey)
    {
        GameKey = gameKey;
        SecretKey = secretKey;
    }
}

/// <summary>
/// Settings of the bundle download.
/// </summary>
public class BundleConfig : ConfigPattern<BundleConfig, UnityBundleConfig>
{
    public bool UseRemoteDictionary
    {
        get { return Config.UseRemoteDictionary; }
    }
}

public class WWWConfig : ConfigPattern<WWWConfig, UnityWWWConfig>
{
    public bool DebugCloudDataViaGuest
    {
        get { return Config.DebugCloudDataViaGuest; }
    }
}

/// <summary>
/// The clubs, loaded from their bundle.
/// </summary>
public class ClubConfig : DownloadableConfig<ClubConfig, UnityClubConfig>
{
    /// <summary>
    /// Returns 0 for an unknown name.
    /// </summary>
    public int GetClubStatsIndex(string name)
    {
        int index = Config.ClubStatList.FindIndex(x => x.Name == name);
        return index >= 0 ? index : 0;
    }
}

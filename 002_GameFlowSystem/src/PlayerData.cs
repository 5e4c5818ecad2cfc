using System.Collections.Generic;

/// <summary>
/// The saved list of the players of this device and which one is active.
/// </summary>
public class PlayerData
{
    public List<WWWPlayer.Player> PlayerList = new List<WWWPlayer.Player>();
    public string ActivePlayerSubFolder = string.Empty;

    /// <summary>
    /// The folder name the active player's data had before players got sub-folders.
    /// </summary>
    public string ActivePlayerName;

    public WWWPlayer.Player FindPlayerBySubFolder(string subFolder)
    {
        return PlayerList.Find(x => x.SubFolder == subFolder);
    }

    public void Reset()
    {
        PlayerList.Clear();
        ActivePlayerSubFolder = string.Empty;
        ActivePlayerName = null;
    }
}

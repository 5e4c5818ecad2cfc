/// <summary>
/// Records the hole being played and shares or edits the video.
/// </summary>
public class EveryplayManager : UnityService<EveryplayManager>
{
    public bool CanRecord
    {
        get { return Everyplay.IsRecordingSupported(); }
    }

    /// <summary>
    /// Shares the last recording with the hole's details.
    /// </summary>
    public void ShareVideo(string gameName, string gameMode, string playerName, string scoreDescription)
    {
        Everyplay.SetMetadata("game_name", gameName);
        Everyplay.SetMetadata("game_mode", gameMode);
        Everyplay.SetMetadata("player_name", playerName);
        Everyplay.SetMetadata("score", scoreDescription);
        Everyplay.ShowSharingModal();
    }

    public void EditVideo()
    {
        Everyplay.PlayLastRecording();
    }
}

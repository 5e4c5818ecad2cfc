using System;

/// <summary>
/// Records the hole being played and shares or edits the video.
/// </summary>
public class EveryplayManager : UnityService<EveryplayManager>
{
    public bool CanRecord
    {
        get { return Everyplay.IsRecordingSupported(); }
    }

    public void ShareVideo(string gameName, string gameMode, string playerName, string scoreDescription)
    {
        throw new NotImplementedException();
    }

    public void EditVideo()
    {
        throw new NotImplementedException();
    }
}

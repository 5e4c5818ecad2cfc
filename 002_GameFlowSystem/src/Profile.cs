using System.Collections.Generic;

/// <summary>
/// The save state of the profile sections: which are flagged for saving, and whether saving also
/// goes to the server.
/// </summary>
public class Profile
{
    private HashSet<ProfileName> _flaggedForSave = new HashSet<ProfileName>();

    public bool IsSaveOnlineEnabled { get; private set; }

    public void FlagForSave(ProfileName profileName)
    {
        _flaggedForSave.Add(profileName);
    }

    public bool IsFlaggedForSave(ProfileName profileName)
    {
        return _flaggedForSave.Contains(profileName);
    }

    public void EnableSaveOnline(bool enable)
    {
        IsSaveOnlineEnabled = enable;
    }
}

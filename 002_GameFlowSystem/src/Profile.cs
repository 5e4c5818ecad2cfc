using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// The save state of the profile sections: which are flagged for saving, and whether saving also
/// goes to the server. Each section is one file in the active player's folder, written on the
/// update after it was flagged; with the online save, the logged-in player's flagged sections also go
/// to the server as the player's state.
/// </summary>
public class Profile : BasePersistentHandler
{
    private Dictionary<ProfileName, object> _sections = new Dictionary<ProfileName, object>();
    private HashSet<ProfileName> _flaggedForSave = new HashSet<ProfileName>();
    private string _subFolder = string.Empty;

    public bool IsSaveOnlineEnabled { get; private set; }

    /// <summary>
    /// Reads a section from its file in the player's folder (a new one when there is none) and
    /// keeps it, to be saved there when flagged.
    /// </summary>
    public T Load<T>(string subFolder, ProfileName profileName) where T : new()
    {
        FlagLocalLoading();
        _subFolder = subFolder;
        T section = LoadFromFile<T>(subFolder);
        _sections[profileName] = section;
        _flaggedForSave.Remove(profileName);
        FlagLocalLoaded();
        return section;
    }

    public override void Update()
    {
        if (!IsLocalLoading() && !IsLocalSaving() && IsFlagToLocalSave())
        {
            Save();
        }
    }

    private void Save()
    {
        FlagLocalSaving();
        foreach (ProfileName profileName in _flaggedForSave)
        {
            object section;
            if (_sections.TryGetValue(profileName, out section))
            {
                SaveToFile(section, _subFolder);
                if (IsSaveOnlineEnabled && !string.IsNullOrEmpty(WWWCache.Instance.LoginUserId))
                {
                    SaveOnline(profileName, section);
                }
            }
        }
        _flaggedForSave.Clear();
        FlagLocalSaved();
    }

    private static void SaveOnline(ProfileName profileName, object section)
    {
        StringWriter state = new StringWriter();
        new XmlSerializer(section.GetType()).Serialize(state, section);
        UpdatePlayerStateRequest request = new UpdatePlayerStateRequest();
        request.SetupRequest(profileName, state.ToString());
        UnityService<WWWManager>.Instance.Commit(request);
    }

    public void FlagForSave(ProfileName profileName)
    {
        _flaggedForSave.Add(profileName);
        FlagForLocalSave();
    }

    /// <summary>
    /// The callers change sections without flagging them and then enable the online save, which
    /// takes the whole profile: every section is flagged.
    /// </summary>
    public void EnableSaveOnline(bool enable)
    {
        IsSaveOnlineEnabled = enable;
        if (enable)
        {
            foreach (ProfileName profileName in _sections.Keys)
            {
                FlagForSave(profileName);
            }
        }
    }
}

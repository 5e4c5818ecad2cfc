using System.Collections.Generic;

/// <summary>
/// A club and its levels.
/// </summary>
[System.Serializable]
public class ClubStats
{
    public string Name;
    public ClubType Type;
    public string LocalizeName;
    public List<ClubLevel> ClubLevels = new List<ClubLevel>();
}

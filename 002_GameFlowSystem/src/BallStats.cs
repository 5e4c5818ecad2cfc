using System.Collections.Generic;

/// <summary>
/// A ball and its levels.
/// </summary>
[System.Serializable]
public class BallStats
{
    public string Name;
    public BallType Type;
    public string LocalizeName;
    public List<BallLevel> BallLevels = new List<BallLevel>();
}

using System;
using System.Collections.Generic;

/// <summary>
/// Strokes, points and golf score of the hole being played.
/// </summary>
public class ScoreManager : UnityService<ScoreManager>
{
    public enum Score
    {
        HoleInOne,
        Albatross,
        Eagle,
        Birdie,
        Par,
        Bogey,
        DoubleBogey,
        TripleBogey,
        Plus
    }

    public int ShotsForLevel { get; set; }

    public int LastShotsForLevel { get; private set; }

    public int PointsForLevel { get; private set; }

    public List<WWWPlayer.TurnBasedMatchScoreInformation> CurrentPointActions { get; private set; }

    public Score FinalScoreForLevel { get; private set; }

    public int FromParForLevel { get; private set; }

    public int GetGolfScore(int levelNumber, int strokes)
    {
        throw new NotImplementedException();
    }

    public string GetGolfScoreStr(int levelNumber, int strokes)
    {
        throw new NotImplementedException();
    }
}

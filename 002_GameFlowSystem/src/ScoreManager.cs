using System;
using System.Collections.Generic;
using UnityEngine;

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

    /// <summary>
    /// A new hole: no stroke yet.
    /// </summary>
    public void ResetForLevel()
    {
        ShotsForLevel = 0;
        LastShotsForLevel = 0;
    }

    /// <summary>
    /// A stroke is played; the count before it is kept, so a stroke taken back can restore it.
    /// </summary>
    public void AddShot()
    {
        LastShotsForLevel = ShotsForLevel;
        ShotsForLevel++;
    }

    /// <summary>
    /// The ball is sunk: the strokes against par name the score (one stroke is a hole in one; four
    /// or more over par is Plus).
    /// </summary>
    public void ComputeFinalScore(int levelNumber)
    {
        FromParForLevel = GetGolfScore(levelNumber, ShotsForLevel);
        FinalScoreForLevel = ShotsForLevel == 1 ? Score.HoleInOne : (Score)Mathf.Clamp((int)Score.Par + FromParForLevel, (int)Score.Albatross, (int)Score.Plus);
    }

    /// <summary>
    /// Strokes against the hole's par: below 0 under par.
    /// </summary>
    public int GetGolfScore(int levelNumber, int strokes)
    {
        return strokes - GameProgressionMapSettings.Instance.GetLevelInfoByLevelNumber(levelNumber).Par;
    }

    /// <summary>
    /// The golf score as the score cards write it, signed when over par ("-1", "0", "+2").
    /// </summary>
    public string GetGolfScoreStr(int levelNumber, int strokes)
    {
        int golfScore = GetGolfScore(levelNumber, strokes);
        return golfScore > 0 ? "+" + golfScore : golfScore.ToString();
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One hole of a course: its number, par, objectives, hole placement, tee and wind.
/// </summary>
[Serializable]
public class LevelInfo
{
    public enum HoleDifficulty
    {
        Easy,
        Medium,
        Hard
    }

    /// <summary>
    /// The debug menu steps through the 4 speeds and the 9 orientations (none, then the 8 directions).
    /// </summary>
    public enum WindSpeed
    {
        None,
        Low,
        Medium,
        High
    }

    public enum WindOrientation
    {
        None,
        North,
        NorthEast,
        East,
        SouthEast,
        South,
        SouthWest,
        West,
        NorthWest
    }

    public enum StartPosition
    {
        TEE_TEE_POSITION_0
    }

    public int LevelNumber;
    public string CourseName;
    public int Par;
    public bool IsMirror;
    public float CupSize;
    public HoleDifficulty HolePlacementDifficulty;
    public StartPosition TeePosition;
    public WindSpeed LevelWindSpeed;
    public Vector3 WindDirection;
    public float WindForce;
    public List<ObjectiveData> Objectives = new List<ObjectiveData>();

    public LevelInfo()
    {
    }

    public LevelInfo(LevelInfo other)
    {
        LevelNumber = other.LevelNumber;
        CourseName = other.CourseName;
        Par = other.Par;
        IsMirror = other.IsMirror;
        CupSize = other.CupSize;
        HolePlacementDifficulty = other.HolePlacementDifficulty;
        TeePosition = other.TeePosition;
        LevelWindSpeed = other.LevelWindSpeed;
        WindDirection = other.WindDirection;
        WindForce = other.WindForce;
        Objectives = new List<ObjectiveData>(other.Objectives);
    }

    public List<ObjectiveData> ObjectivesForCurrentHole()
    {
        return Objectives;
    }

    public StartPosition GetTeePosition()
    {
        return TeePosition;
    }

    public void SetTeePosition(StartPosition teePosition)
    {
        TeePosition = teePosition;
    }

    /// <summary>
    /// Clears the wind, so the hole draws a new one.
    /// </summary>
    public void ResetWind()
    {
        WindDirection = Vector3.zero;
        WindForce = 0f;
    }

    /// <summary>
    /// The position of the hole on its course's map, 1 to 18: level numbers run 18 to a course.
    /// </summary>
    public int GetDisplayIndexForCurrentHole()
    {
        return (LevelNumber - 1) % 18 + 1;
    }
}

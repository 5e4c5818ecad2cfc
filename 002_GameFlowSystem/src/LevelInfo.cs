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

    public enum WindSpeed
    {
    }

    public enum WindOrientation
    {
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
    /// The position of the hole on the map.
    /// </summary>
    public int GetDisplayIndexForCurrentHole()
    {
        throw new NotImplementedException();
    }
}

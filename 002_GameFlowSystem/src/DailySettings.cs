using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dailies' config asset: the week's days in order, each its hole and its reward lines.
/// </summary>
public class DailySettings : ScriptableObject
{
    [System.Serializable]
    public class DayData
    {
        public LevelInfo.HoleDifficulty HoleDifficulty;
        public int CupPlacementIndex;
        public List<DailyData> DailyDataList = new List<DailyData>();
    }

    public List<DayData> Days = new List<DayData>();
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The achievements' data asset: for each identifier its description, reward and goal.
/// </summary>
public class AchievementSettings : ScriptableObject
{
    public List<AchievementHandler.LocalAchievementRecord> Achievements = new List<AchievementHandler.LocalAchievementRecord>();
}

/*
 * Tracks progress toward each achievement listed in the AchievementSettings asset. When a record
 * first reaches its goal, it marks the record completed in the profile's stats and raises both
 * events. The constructor copies each shipped record into new objects, so progress counted here
 * never changes the asset's own records. IncrementAchievement finds a record by identifier, adds
 * to it and checks the goal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts the progress of the local achievements and announces the ones completed.
/// </summary>
public class AchievementHandler : UnityService<AchievementHandler>
{
    /// <summary>
    /// Serializable, so these records can be stored in the AchievementSettings asset's list.
    /// </summary>
    [Serializable]
    public class LocalAchievementRecord
    {
        public string Identifier;
        public string AchievedDescription;
        public int RewardAmount;
        /// <summary>
        /// With the default goal of 1, a single increment of 1 completes the record. A goal of 0
        /// counts as completed from the start, so it never raises the events.
        /// </summary>
        public int Goal = 1;
        public int Progress;

        public bool IsCompleted
        {
            // With Goal 3 and Progress 2, this is false; adding 2 gives 4, which is at least 3, so
            // it is true, and the overshoot is kept.
            get { return Progress >= Goal; }
        }
    }

    public List<LocalAchievementRecord> Achievements = new List<LocalAchievementRecord>();

    public event Action<string> AchievementCompleted;
    public event Action<string> AchievementNotificationUpdate;

    /// <summary>
    /// One record for each achievement of the shipped data (Resources/AchievementSettings.json).
    /// </summary>
    public AchievementHandler()
    {
        // The asset must exist under Resources; otherwise settings is null and the loop throws.
        AchievementSettings settings = (AchievementSettings)Resources.Load("AchievementSettings", typeof(AchievementSettings));
        foreach (LocalAchievementRecord shipped in settings.Achievements)
        {
            // Copies the fields but not Progress, so each record starts at 0 whatever the asset
            // holds.
            LocalAchievementRecord achievement = new LocalAchievementRecord();
            achievement.Identifier = shipped.Identifier;
            achievement.AchievedDescription = shipped.AchievedDescription;
            achievement.RewardAmount = shipped.RewardAmount;
            achievement.Goal = shipped.Goal;
            Achievements.Add(achievement);
        }
    }

    public LocalAchievementRecord GetAchievementByIdentifier(string identifier)
    {
        // Returns the first record with that identifier, or null for an unknown one.
        return Achievements.Find(x => x.Identifier == identifier);
    }

    public void IncrementAchievement(string identifier, int amount)
    {
        LocalAchievementRecord achievement = GetAchievementByIdentifier(identifier);
        // Unknown and already completed records are ignored, so the completion step runs at most
        // once for each record.
        if (achievement == null || achievement.IsCompleted)
        {
            return;
        }

        // Nothing clamps the amount, so a negative amount lowers the progress.
        achievement.Progress += amount;
        if (achievement.IsCompleted)
        {
            // Updates the stats before the events fire, so handlers already see the record as
            // completed.
            UnityService<PersistentManager>.Instance.ProfileAchievementStats.SetAchievementCompleted(identifier);
            if (AchievementCompleted != null)
            {
                AchievementCompleted(identifier);
            }
            if (AchievementNotificationUpdate != null)
            {
                AchievementNotificationUpdate(identifier);
            }
        }
    }
}

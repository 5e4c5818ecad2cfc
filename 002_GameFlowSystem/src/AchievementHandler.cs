using System;
using System.Collections.Generic;

/// <summary>
/// Counts the progress of the local achievements and announces the ones completed.
/// </summary>
public class AchievementHandler : UnityService<AchievementHandler>
{
    [Serializable]
    public class LocalAchievementRecord
    {
        public string Identifier;
        public string AchievedDescription;
        public int RewardAmount;
        public int Goal = 1;
        public int Progress;

        public bool IsCompleted
        {
            get { return Progress >= Goal; }
        }
    }

    public List<LocalAchievementRecord> Achievements = new List<LocalAchievementRecord>();

    public event Action<string> AchievementCompleted;
    public event Action<string> AchievementNotificationUpdate;

    /// <summary>
    /// One record for each achievement the game names, completed at its first step.
    /// </summary>
    public AchievementHandler()
    {
        foreach (AchievementIdentifier identifier in Enum.GetValues(typeof(AchievementIdentifier)))
        {
            LocalAchievementRecord achievement = new LocalAchievementRecord();
            achievement.Identifier = identifier.ToString();
            Achievements.Add(achievement);
        }
    }

    public LocalAchievementRecord GetAchievementByIdentifier(string identifier)
    {
        return Achievements.Find(x => x.Identifier == identifier);
    }

    public void IncrementAchievement(string identifier, int amount)
    {
        LocalAchievementRecord achievement = GetAchievementByIdentifier(identifier);
        if (achievement == null || achievement.IsCompleted)
        {
            return;
        }

        achievement.Progress += amount;
        if (achievement.IsCompleted)
        {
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

/*
 * Three lists of achievement identifiers. Through the setters here, the completed and feedback
 * lists each hold an identifier at most once. The count of achievements completed but not yet
 * rewarded is derived from the first two lists.
 */
using System.Collections.Generic;

/// <summary>
/// Which achievements the player completed, got the reward of, and was told about.
/// </summary>
public class AchievementStats
{
    public List<string> CompletedAchievements = new List<string>();
    public List<string> RewardedAchievements = new List<string>();
    public List<string> RewardFeedbackShown = new List<string>();

    public void SetAchievementCompleted(string identifier)
    {
        if (!CompletedAchievements.Contains(identifier))
        {
            CompletedAchievements.Add(identifier);
        }
    }

    public int GetAchievementCompletedNotRewardedCount()
    {
        // With completed {A,B,C} and rewarded {B}, the count is 2. A rewarded identifier that is
        // not in the completed list does not lower the count.
        return CompletedAchievements.FindAll(x => !RewardedAchievements.Contains(x)).Count;
    }

    public bool IsAchievementRewardFeedbackShown(string identifier)
    {
        return RewardFeedbackShown.Contains(identifier);
    }

    public void SetAchievementRewardFeedbackShown(string identifier)
    {
        if (!RewardFeedbackShown.Contains(identifier))
        {
            RewardFeedbackShown.Add(identifier);
        }
    }
}

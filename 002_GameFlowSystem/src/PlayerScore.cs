using System;
using System.Collections.Generic;

/// <summary>
/// The player's course progression and best scores. It is saved as a profile section and is also
/// the state the server keeps for each player, so friends' copies come from the server.
/// LastUnlockedLevel (holes counted across all courses) is the old format; LastUnlockedCourse is
/// -1 when the per-course lists are used instead.
/// </summary>
public class PlayerScore
{
    public class LeaderboardScoreToPost
    {
        public int Value1;
        public string LeaderboardId;
    }

    public int LastUnlockedCourse = -1;
    public int LastUnlockedLevel;
    public List<bool> UnlockedCourses = new List<bool>();
    public List<int> LastUnlockedLevelList = new List<int>();

    /// <summary>
    /// Best shot count per level, indexed by level number - 1; 0 means never played.
    /// </summary>
    public List<int> LevelShots = new List<int>();

    public List<LeaderboardScoreToPost> PendingVersusLeaderboardScores = new List<LeaderboardScoreToPost>();

    public void AddToPendingVersusLeaderboardScore(LeaderboardScoreToPost score)
    {
        PendingVersusLeaderboardScores.Add(score);
    }

    public int GetBestLevelShots(int levelNumber)
    {
        return levelNumber - 1 < LevelShots.Count ? LevelShots[levelNumber - 1] : 0;
    }

    public bool IsCourseUnlocked(int courseIndex)
    {
        return courseIndex < UnlockedCourses.Count && UnlockedCourses[courseIndex];
    }

    public int GetLastUnlockedHoleInCourse(int courseIndex)
    {
        return courseIndex < LastUnlockedLevelList.Count ? LastUnlockedLevelList[courseIndex] : 0;
    }

    public int GetLastUnlockedHoleInCurrentCourse()
    {
        return GetLastUnlockedHoleInCourse(UnityService<TransientDataManager>.Instance.CurrentCourseIndex);
    }

    public string GetLastUnlockedCourseAndHole()
    {
        throw new NotImplementedException();
    }

    public int GetNbObjectivesEarnedPerLevel(int levelNumber)
    {
        throw new NotImplementedException();
    }

    public int GetTotalObjectivesEarned()
    {
        throw new NotImplementedException();
    }

    public bool IsCourseCompletedWithCondition(int courseIndex, List<ClubHouseConditions.Condition> conditions)
    {
        throw new NotImplementedException();
    }

    public bool HaveEnoughStarsWithCondition(int totalObjectives, List<ClubHouseConditions.Condition> conditions)
    {
        throw new NotImplementedException();
    }

    public int GetLevelPositionOfPicture(int courseIndex, int levelNumber)
    {
        throw new NotImplementedException();
    }

    public int GetBallsLevelBought()
    {
        throw new NotImplementedException();
    }

    public int GetClubsLevelBought()
    {
        throw new NotImplementedException();
    }

    public int ComputeLbScoreCourse(int courseNumber)
    {
        throw new NotImplementedException();
    }

    public int ComputeLbScoreLevel(int levelNumber, int courseNumber)
    {
        throw new NotImplementedException();
    }
}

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

    /// <summary>
    /// Objectives (stars) earned per level, indexed by level number - 1; 0 means none.
    /// </summary>
    public List<int> LevelObjectives = new List<int>();

    /// <summary>
    /// Ball and club levels bought in the shop, saved with the scores (the shop is not in this part).
    /// </summary>
    public int BallsLevelBought;
    public int ClubsLevelBought;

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

    /// <summary>
    /// Records a hole reached on the map: its course becomes unlocked, the hole (a 1-based display
    /// position) becomes the course's last unlocked one when it is further on, and each hole up to it
    /// has a best shot count (0 until played).
    /// </summary>
    public void UnlockHole(int courseIndex, int hole)
    {
        while (UnlockedCourses.Count <= courseIndex)
        {
            UnlockedCourses.Add(false);
        }
        while (LastUnlockedLevelList.Count <= courseIndex)
        {
            LastUnlockedLevelList.Add(0);
        }
        while (LevelShots.Count < courseIndex * 18 + hole)
        {
            LevelShots.Add(0);
        }
        UnlockedCourses[courseIndex] = true;
        LastUnlockedLevelList[courseIndex] = Math.Max(LastUnlockedLevelList[courseIndex], hole);
    }

    /// <summary>
    /// The furthest unlocked course and its last unlocked level, as "course index_level number".
    /// </summary>
    public string GetLastUnlockedCourseAndHole()
    {
        int courseIndex = Math.Max(UnlockedCourses.LastIndexOf(true), 0);
        return string.Format("{0}_{1}", courseIndex, courseIndex * 18 + GetLastUnlockedHoleInCourse(courseIndex));
    }

    public int GetNbObjectivesEarnedPerLevel(int levelNumber)
    {
        return levelNumber >= 1 && levelNumber - 1 < LevelObjectives.Count ? LevelObjectives[levelNumber - 1] : 0;
    }

    public int GetTotalObjectivesEarned()
    {
        int total = 0;
        foreach (int objectives in LevelObjectives)
        {
            total += objectives;
        }
        return total;
    }

    /// <summary>
    /// A course opens once the course before it is completed: each of its 18 holes earned a star.
    /// The first course has none before it, so it never is: it is open from the start.
    /// </summary>
    public bool IsCourseCompletedWithCondition(int courseIndex, List<ClubHouseConditions.Condition> conditions)
    {
        for (int levelNumber = (courseIndex - 1) * 18 + 1; levelNumber <= courseIndex * 18; levelNumber++)
        {
            if (GetNbObjectivesEarnedPerLevel(levelNumber) == 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The course's first condition holds the stars it needs (the second, its clubhouse's).
    /// </summary>
    public bool HaveEnoughStarsWithCondition(int totalObjectives, List<ClubHouseConditions.Condition> conditions)
    {
        return totalObjectives >= conditions[0].StarsNeeded;
    }

    /// <summary>
    /// Holes are numbered in map order within a course, so a player's picture goes on their last
    /// unlocked hole.
    /// </summary>
    public int GetLevelPositionOfPicture(int courseIndex, int levelNumber)
    {
        return levelNumber;
    }

    public int GetBallsLevelBought()
    {
        return BallsLevelBought;
    }

    public int GetClubsLevelBought()
    {
        return ClubsLevelBought;
    }

    /// <summary>
    /// The course's hits in the leaderboard format once each of its holes has been played, else
    /// no score (0). The profile keeps no points, so the value carries none.
    /// </summary>
    public int ComputeLbScoreCourse(int courseNumber)
    {
        int hits = 0;
        foreach (LevelInfo level in GameProgressionMapSettings.Instance.Courses[courseNumber - 1].Levels)
        {
            if (GetBestLevelShots(level.LevelNumber) == 0)
            {
                return 0;
            }
            hits += GetBestLevelShots(level.LevelNumber);
        }
        return LeaderboardLegacyConvertor.ToLbScore(hits, 0);
    }

    /// <summary>
    /// The hole's best hits in the leaderboard format; 0 (no score) if never played.
    /// </summary>
    public int ComputeLbScoreLevel(int levelNumber, int courseNumber)
    {
        return LeaderboardLegacyConvertor.ToLbScore(GetBestLevelShots(levelNumber), 0);
    }
}

/*
 * Shows a short social leaderboard for the current hole or, when LoadCourseLb is set, for the
 * current course. Awake starts a fetch through the base class. SendLeaderboardRequest first
 * resolves _level and _course, then fetches online or falls back to showing only the player's own
 * slot. The completion handler drops responses whose uid is stale. The conversion hooks turn
 * legacy online scores into score and points using _course and _level.
 */
using UnityEngine;

public class LeaderboardWidget : LeaderboardWidgetBase<ShortLeaderboardDisplayItem>
{
	public bool LoadCourseLb = false;

	private LevelInfo _level;
	private CourseInfo _course;

	protected override void Awake()
	{
		base.Awake();


		// The fetch starts as soon as the widget wakes, before any menu opens it.
		RetrieveLeaderboardFromServer();
		DontDisplayMark = true;
	}
	
	//Override parent
	protected override void SendLeaderboardRequest()
	{
        // During the tutorial on its main menu, before hole 1 is finished, the widget hides itself
        // and sends nothing.
        if (NFtueManager.Instance.InFtue == true && !UnityService<PersistentManager>.Instance.ProfileFtue.IsFinishHole1Completed && UnityService<GameFlowService>.Instance.GetCurrentContextUid() == (uint)ContextType.FtueMainMenu)
        {
            gameObject.SetActive(false);
            return;
        }

        // With a current level, the course is looked up by that level's number. Otherwise _level
        // keeps whatever value it already had.
        if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null)
        {
            _level = UnityService<TransientDataManager>.Instance.CurrentLevelInfo;
            _course = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses[ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseIndexByLevelNumber(_level.LevelNumber)];
           

        }
        else
        {
            // Without a level, the course comes from the map menu, then the main menu, then
            // transient data if it is still null.
            if (MapMenu.Instance != null)
            {
                _course = MapMenu.Instance.GetCurrentSelectedCourseInfo();
            }
            else if (MainMenu.Instance != null)
            {
                _course = MainMenu.Instance.GetCurrentSelectedCourseInfo();
            }
            if (_course == null)
            {
                _course = UnityService<TransientDataManager>.Instance.CurrentCourseInfo;
            }
           
        }

        if (WWWStashboard.IsConnectedToServer)
		{
			if(LoadCourseLb == true)
			{
				FetchCourseLeaderboard();
			}
			else
			{
				FetchHoleLeaderboard();
			}
		}
		else
		{
			// When there is no connection, only the player's slot is shown, computed from local
			// progress.
			DisplayOfflineLeaderboard(false);
		}
	}
	
	private void FetchHoleLeaderboard()
	{
		// Reads the level number from CurrentLevelInfo directly, so a hole fetch needs a current
		// level.
		FetchLeaderboard(LevelInfoExtension.RetrieveHoleLeaderboardName(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber), LeaderboardCollection.SOCIAL);
	}

	private void FetchCourseLeaderboard()
	{
		FetchLeaderboard(CourseInfoExtension.RetrieveCourseLeaderboardName(_course.CourseNumber-1), LeaderboardCollection.SOCIAL);
	}

	protected override void OnFetchLeaderboardCompleted(RequestResult result, FetchLeaderboardRequest request)
	{
		//Do not proceed if the leaderboard menu is closed or the widget destroyed or disabled.

        if (request != null && request.RequestUid != _requestUid)
        {
            ExecuteLeaderboardFetchCompletedCallback(RequestResult.Failed);
            return;
        }


		base.OnFetchLeaderboardCompleted(result, request);

		if (result == RequestResult.Success)
		{

            // A reply with no leaderboard keeps the previous _leaderboard.
            if (request != null && request.ResponseLeaderboard != null)
            {
                _leaderboard = request.ResponseLeaderboard;
            }
			
			if ((_leaderboard != null) && _leaderboard.HasPlayerEntries())
			{
				DisplayOnlineLeaderboard();
			}
			else 
			{
                        
				// Success without entries still shows only the player's own slot; isOnline true
				// lets it look for the player's online entry first.
				DisplayOfflineLeaderboard(true);
			}
		}
		else
		{
			DisplayOfflineLeaderboard(false);
		}

		// Listeners are notified only after the display has been built.
		ExecuteLeaderboardFetchCompletedCallback(result);
	}

	protected override LeaderboardPlayerSlot CreateSlot(WWWPlayer.LeaderboardEntry entry)
	{
		int? score, points;

		// Conversion can yield null values; the slot constructor then sets the rank to null.
		ConvertFromLeaderboardScore(entry.Value, out score, out points);
		return new LeaderboardPlayerSlot(entry.Rank, entry.Player.Id, entry.Player.Name, score, points, entry.Player.AvatarImageUrl, entry.Appended);
	}

	protected override LeaderboardPlayerSlot CreateMySlotWithOnlineEntry(WWWPlayer.LeaderboardEntry myEntry)
	{
		int? score, points;

		ConvertFromLeaderboardScore(myEntry.Value, out score, out points);


        // Only done for a hole's leaderboard, where _level is set; a course's total hits are not
        // one hole's.
        if (_level != null && !LoadCourseLb)
        {
            BackfillLevelShotsFromOnlineScore(score, _level.LevelNumber);
        }

		// The name shown comes from the local profile rather than from the server entry.
		return new LeaderboardPlayerSlot(myEntry.Rank, myEntry.Player.Id, GetMyName(), score, points, myEntry.Player.AvatarImageUrl, myEntry.Appended);
	}

	protected override LeaderboardPlayerSlot CreateMySlotOffline()
	{

        // A rank of 0 fails IsRankValid until the base class ranks the slot.
        int rank = 0;
        string id = WWWCache.Instance.LoginUserId;
        string URI = string.Empty;
		int? score, points;
		int lbScore;

		if(LoadCourseLb == true)
		{
			// Course mode needs _course to be set, and hole mode needs both _level and _course.
			lbScore = UnityService<PersistentManager>.Instance.ProfilePlayerScore.ComputeLbScoreCourse(_course.CourseNumber);
		}
		else
		{
			lbScore = UnityService<PersistentManager>.Instance.ProfilePlayerScore.ComputeLbScoreLevel(_level.LevelNumber, _course.CourseNumber);
		}

		ConvertFromLeaderboardScore(lbScore, out score, out points);
		return new LeaderboardPlayerSlot(rank, id, GetMyName(), score, points, URI, false);
	}

	protected override void DisplayPlayerSlotProgression(LeaderboardPlayerSlot slot, ShortLeaderboardDisplayItem displayItem, bool hasScore, bool hasPoints)
	{ 
		// A missing value means in progress for a course (called with 18) and not started for a
		// hole.
		if((hasScore == false || hasPoints == false) && LoadCourseLb == true)
		{
			displayItem.DisplayPlayerInProgress(18);
		}
		else if((hasScore == false || hasPoints == false) && LoadCourseLb == false)
		{
			displayItem.DisplayPlayerNotStarted();
		}
		else
		{
			displayItem.DisplayPlayerCompleted(slot);
		}
	}

	private void BackfillLevelShotsFromOnlineScore(int? score, int levelNumber)
	{
        // Shots are written only in single player, and only if the hole's stored shots are 0. The
        // index is the level number minus 1, so level 3 uses LevelShots[2].
        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.SinglePlayer && UnityService<PersistentManager>.Instance.ProfilePlayerScore.LevelShots[levelNumber - 1] == 0)
        {
            int shots = LeaderboardLegacyConvertor.GolfScoreToLevelHits(score, _level);
            UnityService<PersistentManager>.Instance.ProfilePlayerScore.LevelShots[levelNumber - 1] = shots;
        }
	}

	//Specialized conversion for legacy scores of online LB
	protected override void ConvertFromLeaderboardScore(int lbScore, out int? score, out int? points)
	{
        var scorePoints = LeaderboardLegacyConvertor.ConvertLbScore(lbScore, LoadCourseLb, _course, _level);
        // A null pair from the converter makes both outputs null.
        score = scorePoints != null ? (int?)scorePoints.Value.Key : null;
        points = scorePoints != null ? (int?)scorePoints.Value.Value : null;
	}

	//No need to implement for legacy
	protected override void ConvertToLeaderboardScore(int? score, int? points, out int lbScore)
	{
		// Always 0. When there is no online entry, ExtrapolateMyRank therefore treats the score
		// gap as the whole last top value.
		lbScore = 0;
	}
}

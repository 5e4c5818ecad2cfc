/*
 * Holds game-flow state shared between screens: the current level and course, the game mode and
 * versus sub-mode, the restart mode, versus match and opponent data, loading text, objectives
 * earned and per-shot emotes. SetupLevel fills the course index, course info, localized course
 * name, mode and level from progression configuration, and it resets the unlock count and the
 * level's wind. Restart clears the earned-objective flags and the emote list so the same hole can
 * be played again. The Is… queries derive the kind of game from CurrentGameMode together with
 * CurrentVersusMode, so both should be assigned before those queries are read.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class TransientDataManager : UnityService<TransientDataManager>
{
    public enum GameMode
    {
        SinglePlayer = 0,
        Daily,
        Versus,
        Replay
    }

    public enum RestartMode
    {
        None = 0,
        Tally,
        Replay,
    }

    public enum VersusMode
    {
        Friendly = 0,
        Ranked
    }

    /// <summary>
    /// Pairs a shot index with an emote description; SetEmoteDescriptionOnShotIndex adds at most
    /// one of these per shot index.
    /// </summary>
    public class EmoteShotInfo
    {
        public int ShotIndex;

        public string EmoteDescription;
       
        public EmoteShotInfo(int shotIndex, string emoteDescription)
        {
            ShotIndex = shotIndex;
            EmoteDescription = emoteDescription;
        }
    }

    private int _previousBestOnCurrentLevel;
    private string _selectedCourseName;
    /// <summary>
    /// Starts at -1, unlike the other integer fields, which start at 0.
    /// </summary>
    private int _replayedLevelNumber = -1;
    [XmlIgnore]
    private LevelInfo _currentLevelInfo;
    private int _currentGameTypeId;
    private GameMode _currentGameMode;
    private GameFlowContextGroup.ContextID _previousContextID;
    private ScoreBonusData _scoreBonusData;
    private CourseInfo _currentCourseInfo;
    private int _currentCourseIndex;
    private int _numberOfObjectivesUnlockedThisTime;
    private bool _objectivesUnlockedThisTimeShown;
    private string _playerIdToChallenge;
    private LevelReplay _currentLevelReplay;
    private bool _returnToVersusGameScore;
    private bool _returnToVersusActiveGames;
    private int _lastChosenHoleIndex;
    private bool _randomizeLevelParameters;
    private bool _IAPShopMenuButtonAvailable;
    /// <summary>
    /// One flag per objective kind, indexed 0 to 2; the array is created once, and Restart resets
    /// its elements in place rather than replacing it.
    /// </summary>
    private bool[] _earnedObjectivesThisLevel = new bool[3];
    private bool _duringLevelLoading = false;
    /// <summary>
    /// Set to true by every LoadingText assignment; in this class it goes back to false only
    /// through the LoadingTextDirty setter.
    /// </summary>
    private bool _loadingTextDirty = false;
    private string _loadingText = string.Empty;
    private bool _finishedSinglePlayerHole = false;
    private bool _onQuitSinglePlayerHole = false;
    private bool _isLastObjectiveRegistering = false;
    private VersusMode _currentVersusMode;
    private RestartMode _currentRestartMode;
    private DailyMainMenu.DailyMenuType _previousDailyMenuType;
    private bool _lastDailyCompletedDuringWeekIsOver = false;
    private bool _beatPreviousDailyHighscore = false;
    private int _currentBettingReward = 0;
    private string _currentOpponentName = string.Empty;

    private string _currentJoiningMatchId = string.Empty;
    private string _matchIdToSetInProgress = string.Empty;
    public int PreviousScreenPositionIndex { get; set; }
    
    /// <summary>
    /// Created once and never replaced; ResetEmoteDescription empties it instead.
    /// </summary>
    private List<EmoteShotInfo> _emotesInfoThisLevel = new List<EmoteShotInfo>();

    public MyGolferMenu.FocusMenuType MyGolferFocusMenuType { get; set; }

    public TransientDataManager()
    {
        
    }

    public int PreviousBestOnCurrentLevel
    {
        get { return _previousBestOnCurrentLevel; }
        set { _previousBestOnCurrentLevel = value; }
    }

    public LevelInfo CurrentLevelInfo
    {
        get { return _currentLevelInfo; }
        set { _currentLevelInfo = value; } 
    }
    
    public int CurrentGameTypeId
    {
        get { return _currentGameTypeId; }
        set { _currentGameTypeId = value; }
    }

    public int ReplayedLevelNumber
    {
        get { return _replayedLevelNumber; }
        set { _replayedLevelNumber = value;}
    }

    public string SelectedCourseName
    {
        get { return _selectedCourseName;}
        set { _selectedCourseName = value; }
    }

    public GameMode CurrentGameMode 
    { 
        get { return _currentGameMode; } 
        set { _currentGameMode = value; } 
    }

    public GameFlowContextGroup.ContextID PreviousContextID
    {
        get { return _previousContextID; }
        set { _previousContextID = value; }
    }
    
    public ScoreBonusData CurrentScoreBonusData 
    { 
        get { return _scoreBonusData; } 
        set { _scoreBonusData = value; } 
    }

    public CourseInfo CurrentCourseInfo
    {
        get { return _currentCourseInfo; }
        set { _currentCourseInfo = value; }
    }

    public string CurrentCourseThemeName 
    {
        get
        {
            // Falls back to an empty string when no course info has been set, so callers get a
            // string without a null check.
            return ((null != CurrentCourseInfo) ? CurrentCourseInfo.CourseThemeName : string.Empty);
        }
    }
    
    public int CurrentCourseIndex
    {
        get { return _currentCourseIndex; }
        set { _currentCourseIndex = value; }
    }

    public int NumberOfObjectivesUnlockedThisTime
    {
        get { return _numberOfObjectivesUnlockedThisTime; }
        set { _numberOfObjectivesUnlockedThisTime = value; }
    }

    public bool ObjectivesUnlockedThisTimeShown
    {
        get { return _objectivesUnlockedThisTimeShown; }
        set { _objectivesUnlockedThisTimeShown = value; }
    }

    public string PlayerIdToChallenge
	{
		get { return _playerIdToChallenge; }
		set { _playerIdToChallenge = value; }
	}

	public LevelReplay CurrentLevelReplay 
	{
		get {return _currentLevelReplay;}
		set {_currentLevelReplay = value;}
	}

    public bool ReturnToVersusGameScore
    {
        get { return _returnToVersusGameScore; }
        set { _returnToVersusGameScore = value; }
    }

    public bool ReturnToVersusActiveGames
    {
        get { return _returnToVersusActiveGames;}
        set { _returnToVersusActiveGames = value; }
    }

    public int LastChosenHoleIndex
    {
        get { return _lastChosenHoleIndex;}
        set { _lastChosenHoleIndex = value;}
    }

    public bool RandomizeLevelParameters
    {
        get { return _randomizeLevelParameters;}
        set { _randomizeLevelParameters = value; }
    }

    public bool IAPShopMenuButtonAvailable
    {
        get { return _IAPShopMenuButtonAvailable; }
        set { _IAPShopMenuButtonAvailable = value; }
    }

    /// <summary>
    /// Has no setter and returns the array itself, so callers change objective flags by writing its
    /// elements directly.
    /// </summary>
    public bool[] EarnedObjectivesThisLevel
    {
        get { return _earnedObjectivesThisLevel; }
    }

    public bool DuringLevelLoading
    {
        get { return _duringLevelLoading; }
        set { _duringLevelLoading = value; }
    }

    public bool LoadingTextDirty
    {
        get { return _loadingTextDirty; }
        set { _loadingTextDirty = value; }
    }

    public string LoadingText
    {
        get { return _loadingText; }
        // The assigned text gets a suffix when Cheats.EmulateProviderDown is true. The dirty flag
        // is raised even when the new text equals the old one.
        set { _loadingText = value; _loadingText += (Cheats.EmulateProviderDown?"(Emulating provider down)":string.Empty); _loadingTextDirty = true; }
    }

    public bool FinishedSinglePlayerHole
    {
        get { return _finishedSinglePlayerHole; }
        set { _finishedSinglePlayerHole = value; }
    }

    public bool OnQuitSinglePlayerHole
    {
        get { return _onQuitSinglePlayerHole; }
        set { _onQuitSinglePlayerHole = value; }
    }

    public bool IsLastObjectiveRegistering
    {
        get { return _isLastObjectiveRegistering; }
        set { _isLastObjectiveRegistering = value; }
    }

    public VersusMode CurrentVersusMode
    {
        get { return _currentVersusMode; }
        set { _currentVersusMode = value; }
    }

    public bool LoadFromContext
    {
        get;
        set;
    }

    public RestartMode CurrentRestartMode
    {
        get { return _currentRestartMode; }
        set { _currentRestartMode = value; }
    }

    public DailyMainMenu.DailyMenuType PreviousDailyMenuType
    {
        get { return _previousDailyMenuType; }
        set { _previousDailyMenuType = value; }
    }

    public bool LastDailyCompletedDuringWeekIsOver
    {
        get { return _lastDailyCompletedDuringWeekIsOver; }
        set { _lastDailyCompletedDuringWeekIsOver = value; }
    }  

    public bool BeatPreviousDailyHighscore
    {
        get { return _beatPreviousDailyHighscore; }
        set { _beatPreviousDailyHighscore = value; }
    }

    public int CurrentBettingReward
    {
        get { return _currentBettingReward; }
        set { _currentBettingReward = value; }
    }
    public string CurrentOpponentName
    {
        get { return _currentOpponentName; }
        set { _currentOpponentName = value; }
    }

    public string CurrentJoiningMatchId
    {
        get { return _currentJoiningMatchId; }
        set { _currentJoiningMatchId = value; }
    }

    public string MatchIdToSetInProgress
    {
        get { return _matchIdToSetInProgress; }
        set { _matchIdToSetInProgress = value; }
    }

    public List<EmoteShotInfo> EmoteInfoThisLevel
    {
        get { return _emotesInfoThisLevel;}
    }

    /// <summary>
    /// Sets the course, mode and level for a new hole; levelInfo must not be null and its level number
    /// must map to a course.
    /// </summary>
    public void SetupLevel(LevelInfo levelInfo, GameMode gameMode)
    {
        // Looks up the course index from the level number in progression configuration, then uses
        // that index to select the entry in Courses.
        CurrentCourseIndex = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseIndexByLevelNumber(levelInfo.LevelNumber);
        CurrentCourseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses[CurrentCourseIndex];

        // Stores the localized display name, not the raw course name key held by levelInfo.
        SelectedCourseName = Localization.instance.Get(levelInfo.CourseName);

        CurrentGameMode = gameMode;

        // Resets the unlock count for the new hole, so counts from an earlier hole do not carry
        // over.
        NumberOfObjectivesUnlockedThisTime = 0;

        // Stores a reference to the caller's object, so the ResetWind call below resets wind on
        // that same LevelInfo.
        CurrentLevelInfo = levelInfo;

        CurrentLevelInfo.ResetWind();
    }

    public void Restart()
    {
        // The bound of 3 matches the size of the earned-objectives array.
        for (int objKind=0; objKind<3; ++objKind)
        {
            EarnedObjectivesThisLevel[objKind] = false;
        }
        // Also drops the emotes recorded during the previous attempt, so a restarted hole starts
        // with no per-shot emotes.
        ResetEmoteDescription();
    }

    public bool IsSinglePlayerGame()
    {
        return _currentGameMode == GameMode.SinglePlayer;
    }

    public bool IsDailyGame()
    {
        return _currentGameMode == GameMode.Daily;        
    }

    public bool IsFriendlyGame()
    {
        // A replay is judged by its versus mode as well. Friendly is value 0, so a Versus or
        // Replay game whose versus mode was never assigned counts as friendly. In SinglePlayer or
        // Daily mode this returns false whatever the versus mode is.
        return (_currentGameMode == GameMode.Versus && _currentVersusMode == VersusMode.Friendly)
            || (_currentGameMode == GameMode.Replay && _currentVersusMode == VersusMode.Friendly);
    }

    public bool IsRankedGame()
    {
        // Same check as IsFriendlyGame but for Ranked; for any Versus or Replay game, exactly one
        // of the two is true.
        return (_currentGameMode == GameMode.Versus && _currentVersusMode == VersusMode.Ranked)
            || (_currentGameMode == GameMode.Replay && _currentVersusMode == VersusMode.Ranked);
    }

    public bool IsVersusGame()
    {
        // Replay counts as a versus game, so IsVersusGame and IsReplay are both true during a
        // replay.
        return _currentGameMode == GameMode.Versus || _currentGameMode == GameMode.Replay;
    }

    public bool IsReplay()
    {
        return _currentGameMode == GameMode.Replay;
    }

    public string CurrentCourseId()
    {
        // Returns an empty string until a level has been set, whether by SetupLevel or by the
        // CurrentLevelInfo setter.
        if (_currentLevelInfo == null)
        {
            return string.Empty;
        }
        else
        {
            // Uses the stored course index, which SetupLevel computed. For example, course index 2
            // with level number 14 gives "2_14".
            return string.Format("{0}_{1}", _currentCourseIndex, _currentLevelInfo.LevelNumber);
        }
    }

    /// <summary>
    /// Computes the course index afresh from configuration, without touching current state; levelInfo must
    /// not be null.
    /// </summary>
    public string GetCourseIdByLevelInfo(LevelInfo levelInfo)
    {
        // Produces the same "index_level" format as CurrentCourseId, so ids built either way can
        // be compared.
        int courseIndex = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseIndexByLevelNumber(levelInfo.LevelNumber);
        return string.Format("{0}_{1}", courseIndex, levelInfo.LevelNumber);
    }

    public void ResetEmoteDescription()
    {
        // Sets each entry to null before Clear; afterwards Count is zero and later lookups return
        // nothing.
        for (int i=0; i < _emotesInfoThisLevel.Count; ++i)
        {
            _emotesInfoThisLevel[i] = null;
        }
        _emotesInfoThisLevel.Clear();
    }

	public string GetEmoteDescriptionOnShotIndex(int shotIndex) 
	{
		// Both operands make the same null test on the list.
		if (_emotesInfoThisLevel != null && null != _emotesInfoThisLevel)
		{
	        // Linear scan that returns the first entry whose shot index matches. It returns an
	        // empty string when nothing matches or the list is empty.
	        for (int i = 0; i < _emotesInfoThisLevel.Count; ++i)
	        {
	            if (_emotesInfoThisLevel[i].ShotIndex == shotIndex)
	            {
	                return _emotesInfoThisLevel[i].EmoteDescription;
	            }
        	}
		}

        return string.Empty;

	}

    public void SetEmoteDescriptionOnShotIndex(int shotIndex, string emoteDescription) 
    {
	    if (_emotesInfoThisLevel != null)
	     {
	        // The first description stored for a shot is kept. Later calls with the same shot
	        // index are ignored and do not overwrite it.
	        if(!HasEmoteDescriptionOnShotIndex(shotIndex))
	        {
	            _emotesInfoThisLevel.Add(new EmoteShotInfo(shotIndex, emoteDescription));
	        }
	     }
    }

	public bool HasEmoteDescriptionOnShotIndex(int shotIndex) 
	{
		bool hasEmote = false;

		if (_emotesInfoThisLevel != null)
		{
			// Scans every entry without stopping at the first match; the result is true if any
			// entry has the given shot index.
			for (int i = 0; i < _emotesInfoThisLevel.Count; ++i) 
			{
				if (_emotesInfoThisLevel[i].ShotIndex == shotIndex) 
				{
					hasEmote = true;
				}
			}
		}

		return hasEmote;
	}
}

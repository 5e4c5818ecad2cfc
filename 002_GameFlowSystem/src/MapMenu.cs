/*
 * Drives the golf course map screen. Awake logs the visit and Start sets up the course select
 * popup and calls EnteringMap, which refreshes scrolling, friend pictures and course-unlock
 * popups, or tries an interstitial ad instead. After SetReadyForNetworkRequests, the next Update
 * runs a chain of requests: the friend list, then the player's own info, then a per-frame refresh
 * of each level's friend pictures. VerifyProgression and the three Chartboost callbacks then
 * update hole unlocks and map info once play results are known or the ad has finished. Static
 * counters and flags keep their values across map instances for the whole launch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WWWTypes;
using ChartboostSDK;

public class MapMenu : TopMenu
{
	public GameObject BackToCourseSelectButtonGO = null;
	public GameObject BackToMainMenuButtonGO = null;
	public GameObject BackToCourseSelectNotificationGO = null;
	public GameObject BackToMainMenuNotificationGO = null;
	public UILabel BackToCourseSelectNotificationLabel = null;
	public UILabel BackToMainMenuNotificationLabel = null;
	public Animation BackToMainMenuFtueAnim = null;
	public List<MapLevelController> LevelPrefabs;
	public List<MapPropController> PropPrefabs;
	public MapClubHouseController ClubHouse = null;
	public CourseSelectPopup CourseSelectPopup = null;
	public GameObject MapFadeBackGround;
	public UIDraggablePanel MapDragPanel;

	#region Network requests
	/// <summary>
	/// One-shot trigger: set by SetReadyForNetworkRequests and cleared by Update after it starts
	/// the friend requests and the progression check.
	/// </summary>
	private bool _readyForNetworkRequests = false;
	#endregion

	#region Course selection popup menu data
	/// <summary>
	/// Records whether the course popup was open when a fade-out transition left the map; it is
	/// only exposed through IsCourseSelectMenuPopupOpen.
	/// </summary>
	private bool _isCourseSelectMenuPopupOpen = false;
	#endregion

	/// <summary>
	/// Keyed by the display level number a picture sits on; each entry pairs a player id with an
	/// avatar image URL.
	/// </summary>
	private Dictionary<int, List<KeyValuePair<string, string>>> _friendProgression = null;  //id_facebook associated to ressource home_page_picture
	/// <summary>
	/// Static, so the one-time unlock check in VerifyProgression stays done across map instances
	/// until ResetVerificationFlag clears it.
	/// </summary>
	private static bool _verificationFlag = false;

	/// <summary>
	/// Static per launch: Awake increments it, so the first map visit sees 1.
	/// </summary>
	private static int _visitMapMenuCountThisLaunch = 0;

	#region Chartboost
	/// <summary>
	/// Set true in Start and false by the first ShowChartboostInterstitial call, so each map
	/// instance tries at most one interstitial.
	/// </summary>
	private bool _canShowChartboostInterstitial = false;
	private bool _requestingChartboostInterstitial = false;
	/// <summary>
	/// Lets a load failure reported after the ad has shown be ignored, leaving cleanup to the
	/// dismiss handler.
	/// </summary>
	private bool _interstitialIsDisplaying = false;
	#endregion

	public bool IsCourseSelectMenuPopupOpen
	{
		get{ return _isCourseSelectMenuPopupOpen;}
	}

	/// <summary>
	/// Publique flag telling wether ads are being loaded
	/// </summary>
	/// <value></value>
	public bool RequestingChartboostInterstitial
	{
		get{ return _requestingChartboostInterstitial;}
	}

	public static bool HasVisitedMapMenuThisLaunch
	{
		get{ return _visitMapMenuCountThisLaunch > 0;}
	}

	public static int VisitMapMenuCountThisLaunch
	{
		get{ return _visitMapMenuCountThisLaunch;}
	}

	#region TopMenu overrides

	#region Instance
	private static MapMenu _instance = null;
	/// <summary>
	/// Looked up lazily with FindObjectOfType and cleared in OnDestroy, so a later map scene finds
	/// its own instance.
	/// </summary>
	public static MapMenu Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<MapMenu>();
			}
			
			return _instance;
		}
	}
	#endregion

	protected override void Awake()
	{
		base.Awake();

		// The visit count is incremented before LogMenuEvent, so the event carries 1 on the first
		// visit.
		UnityService<MarketingServices>.Instance.LogVisitMenu("Map");
		_visitMapMenuCountThisLaunch++;
		UnityService<MarketingServices>.Instance.LogMenuEvent(MenuEventLocation.MapMenu, _visitMapMenuCountThisLaunch);
		// Online saving is switched on only when the map was reached from somewhere other than the
		// main menu or settings.
		if( UnityService<GameFlowService>.Instance.GetPreviousContextUid() != (uint)GameFlowContextGroup.ContextID.Main
			&& UnityService<GameFlowService>.Instance.GetPreviousContextUid() != (uint)GameFlowContextGroup.ContextID.Settings )
		{
			UnityService<PersistentManager>.Instance.Profile.EnableSaveOnline(true);
		}

		BackToCourseSelectButtonGO.SetActive(false);

		BackToCourseSelectNotificationGO.SetActive(false);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
		// An interstitial still loading when the map goes must not call back into it.
		Chartboost.didFailToLoadInterstitial -= ChartboostInterstitialFailedToLoad;
		Chartboost.didDismissInterstitial -= ChartboostInterstitialDismissed;
		Chartboost.didDisplayInterstitial -= ChartboostInterstitialDisplay;

		// Only the list slots are nulled; the list itself is kept.
		for(int i = 0; i < LevelPrefabs.Count; i++)
		{
			LevelPrefabs[i] = null;
		}
		for(int i = 0; i < PropPrefabs.Count; i++)
		{
			PropPrefabs[i] = null;
		}

		ClubHouse = null;
		BackToCourseSelectButtonGO = null;
		BackToMainMenuButtonGO = null;
		BackToCourseSelectNotificationGO = null;
		BackToMainMenuNotificationGO = null;
	}
	
	protected override void Start()
	{
		// Arms the single interstitial attempt before EnteringMap below may use it.
		_canShowChartboostInterstitial = true;

		#region Course select popup menu setup
		// LastCourseIndexSelected is used directly as an index into Courses, so it has to be in
		// range.
		CourseInfo selectedCourse = GameProgressionMapSettings.Instance.Courses[UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastCourseIndexSelected];
		CourseSelectPopup.InitInfo(
			selectedCourse, 
			true, 
			true);
		CourseSelectPopup.InitLastCourseInfoIndex(selectedCourse);
		#endregion
		// Coming back from a single-player hole with course 0 unlocked takes the plain path, which
		// tries the interstitial; otherwise the map focuses on the last unlocked hole. Both calls
		// skip map info and picture updates, which wait for the network step.
		if( UnityService<PersistentManager>.Instance.ProfilePlayerScore.IsCourseUnlocked(0) 
			&& (UnityService<TransientDataManager>.Instance.FinishedSinglePlayerHole || UnityService<TransientDataManager>.Instance.OnQuitSinglePlayerHole))
		{
			EnteringMap(false, false, true, false);
		}
		else
		{
			EnteringMap(false, false, true, false, true);
		}

		UnityService<MapMenuController>.Instance.InitMapMenu(LevelPrefabs);
		// CourseNumber is 1-based, so this means the first course.
		if(selectedCourse.CourseNumber == 1 && NFtueManager.Instance.InFtue)
		{
			NFtueManager.Instance.ExecuteTutorial();
		}
			
		base.Start();
	}

	protected override void Update()
	{
		base.Update();

		// Runs the friend requests and progression check once per SetReadyForNetworkRequests call,
		// then disarms.
		if (_readyForNetworkRequests)
		{
			InitFriendProgression();
			VerifyProgression();

			_readyForNetworkRequests = false;
		}		

		// If we've hit the back button, push back to main menu
		if(UnityService<GameFlowService>.Instance.GetCurrentContextUid() == (uint)GameFlowContextGroup.ContextID.Map &&
			Input.GetKeyDown(KeyCode.Escape) && !MessagePopup.Instance.IsShowing() )
		{
            // Escape acts only in the Map context with no message popup up; an open course popup
            // is closed first, so a second press is needed to go back to the main menu.
            if (CourseSelectPopup.IsOpened)
            {
                CourseSelectPopup.OnBehindPopupClick();
            }
            else
            {

                OnBackToMainMenuSelect();
            }
		}
	}

	protected override void UpdateScheduledNotification()
	{

		// Badge totals are recomputed on every scheduled notification update.
		UpdateTotalNotificationsWidget();
	}

	#endregion

	public void SetReadyForNetworkRequests()
	{
		_readyForNetworkRequests = true;
	}

	/// <summary>
	/// Rebuilds the dictionary before any request so the callbacks have somewhere to store
	/// pictures; when not logged in it stays empty and no request is sent.
	/// </summary>
	public void InitFriendProgression()
	{
		_friendProgression = new Dictionary<int, List<KeyValuePair<string, string>>>();
		if (FacebookManager.Instance.IsLoggedIn())
		{
			RetrieveFriendList();
		}
	}

	private void RetrieveFriendList()
	{
		GetFriendsRequest request = new GetFriendsRequest();
		request.SetupRequest(ProfileName.PlayerScore);
		// Starts the chain: the friend list reply triggers the player info request, whose reply
		// starts UpdateLevelFriends.
		request.OnCompleted += OnGetFriendsRequestComplete;
		UnityService<WWWManager>.Instance.Commit(request);
	}

	#region Events
	public void OnSettingsSelected()
	{
		// InputAvailable blocks repeat taps during the 0.3 s fade; the callback restores it,
		// records and closes the popup, then changes context.
		if (InputAvailable)
		{
			InputAvailable = false;
			Fader.FadeOut(0.3f,
			              () =>
			              {
				InputAvailable = true;
				_isCourseSelectMenuPopupOpen = IsCourseSelectPopupMenuActive();
				EnableCourseSelectPopupMenu(false);
				RequestContextTransition(GameFlowContextGroup.ContextID.Settings, false);
			});
		}
	}

	public void OnCurrencySelected()
	{
		// Same fade-then-transition pattern as OnSettingsSelected, leading to the shop.
		if (InputAvailable)
		{
			InputAvailable = false;
			Fader.FadeOut(0.3f,
			              () =>
			              {
				InputAvailable = true;
				_isCourseSelectMenuPopupOpen = IsCourseSelectPopupMenuActive();
				EnableCourseSelectPopupMenu(false);
				RequestContextTransition(GameFlowContextGroup.ContextID.IAPShop, false);
			});
		}
	}
	
	public void OnLevelButtonClicked(LevelInfo levelInfo)
	{
		if (InputAvailable)
		{
			InputAvailable = false;
			Fader.FadeOut(0.3f, 
			              () =>
			              {
				InputAvailable = true;
                    _isCourseSelectMenuPopupOpen = IsCourseSelectPopupMenuActive();
                    EnableCourseSelectPopupMenu(false);
                    // CurrentLevelInfo must be set before ShowLevelInfo, which reads it back from
                    // TransientDataManager.
                    UnityService<TransientDataManager>.Instance.CurrentLevelInfo = levelInfo ;
				if(NFtueManager.Instance.InFtue)
				{
					NFtueManager.Instance.ExecuteTutorial();
				}
				ShowLevelInfo();
                MenuSoundHelper.PlayMapSelectSFX();
			});
		}
	}
	
	private void ShowLevelInfo()
	{
   		// The saved map position is the level's display index, not its logical level number.
   		int levelPosition = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.GetDisplayIndexForCurrentHole();
        UnityService<TransientDataManager>.Instance.SetupLevel(UnityService<TransientDataManager>.Instance.CurrentLevelInfo, TransientDataManager.GameMode.SinglePlayer);
    	UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetLastMapPosition(levelPosition);
		// Show the level info 
		RequestContextTransition(GameFlowContextGroup.ContextID.LevelInfo, false);
	}

	private void OnDownloadLevelNotification(bool succeeded)
	{
		// A failed download leaves the map as it is.
		if( succeeded )
		{
			ShowLevelInfo();
		}
	}
	
	public void OnLeaderboardSelected()
	{
		if (InputAvailable)
		{
			InputAvailable = false;
			Fader.FadeOut(0.3f,
			              () =>
			              {
				// Clearing CurrentLevelInfo means the clubhouse is opened with no level in play.
				InputAvailable = true;
				_isCourseSelectMenuPopupOpen = IsCourseSelectPopupMenuActive();
				EnableCourseSelectPopupMenu(false);
				UnityService<TransientDataManager>.Instance.CurrentLevelInfo = null;
				RequestContextTransition(GameFlowContextGroup.ContextID.Clubhouse, false);
			});
		}
	}
	
	public void OnBackToCourseSelect()
	{
		if (InputAvailable)
		{
			// Unlike the other buttons this does not clear InputAvailable, because there is no
			// fade.
			EnteringCourseSelectPopup();
		}
	}

	public void OnBackToMainMenuSelect()
	{
		if (InputAvailable)
		{
			// Clearing the navigation stack first means going back from the main menu cannot come
			// back to this map.
			UnityService<GameFlowService>.Instance.ClearNavigationStack();
			RequestContextTransition(GameFlowContextGroup.ContextID.Main, true);
		}
	}

	#endregion
	
	// Hack to draw the gizmos in the editor only (the scene correctly initialized after LoadLevel on device)
	private void OnDrawGizmos()
	{
		// Every course runs UpdateInfosFromScene before any course runs MergeInfosFromScene.
		if (GameProgressionMapSettings.Instance.Courses != null)
		{
			for (int i = 0; i < GameProgressionMapSettings.Instance.Courses.Length; i++)
			{
				GameProgressionMapSettings.Instance.Courses[i].UpdateInfosFromScene(this, i);
			}

			for (int i = 0; i < GameProgressionMapSettings.Instance.Courses.Length; i++)
			{
				GameProgressionMapSettings.Instance.Courses[i].MergeInfosFromScene(this, i);
			}
		}
	}

	#region Friends progressions pictures

	/// <summary>
	/// Retrieve users friends and their home page picture (if the user allow it).
	/// </summary>
	private void OnGetFriendsRequestComplete(RequestResult result, GetFriendsRequest request)
	{
		// Friends are processed only on success, but the player info request below is sent in
		// every case so the chain keeps going.
		if (result == RequestResult.Success)
		{
			foreach (WWWPlayer.Friend friend in request.RequestFriendsList.Result)
			{
				PlayerScore serverData = friend.PlayerState<PlayerScore>();
				if (serverData != null)
				{
					// Each friend is placed on the course currently shown; levelIndex 0 means no
					// picture.
					int courseIndex = UnityService<TransientDataManager>.Instance.CurrentCourseIndex;
					
					int levelIndex = 0;
					// First time playing
					if (serverData.LastUnlockedCourse == -1)
					{
						// When LastUnlockedCourse is -1, a friend with a completed or locked
						// course gets 0, and otherwise gets the per-course entry from
						// LastUnlockedLevelList.
						if (IsCourseCompleted(courseIndex, serverData))
							levelIndex = 0;
						else if (!serverData.UnlockedCourses[courseIndex])
							levelIndex = 0;
						else
							levelIndex = serverData.LastUnlockedLevelList[courseIndex];
					}
					// Old format
					else
					{
						// A global level number gives the course by integer division: with
						// LastUnlockedLevel 40, the course is 2, and for course 2 the result is 40
						// - (36 - 1) = 5; any other course gives 0.
						int lastUnlockedCourse = serverData.LastUnlockedLevel / 18; 
						if (lastUnlockedCourse > courseIndex)
							levelIndex = 0;
						else if (lastUnlockedCourse < courseIndex)
							levelIndex = 0;
						else
							levelIndex = serverData.LastUnlockedLevel - (18 * (lastUnlockedCourse) - 1);
					}
						
					// Only a positive index is turned into a display position and stored.
					if (levelIndex > 0)
					{
						int displayLevelIndex = GetDisplayLevelForPicture(courseIndex, levelIndex);
						SaveFriendProgression(friend.AvatarImageUrl, friend.Id, displayLevelIndex);
					}
				}
			}
		}

		// After that, we need to query our progression
		FetchPlayerInfoRequest playerInfoRequest = new FetchPlayerInfoRequest();
		// Sent after the friend list is handled so the player's own picture goes in last.
		playerInfoRequest.SetupRequest();
		playerInfoRequest.OnCompleted += OnFetchPlayerInfoComplete;
		UnityService<WWWManager>.Instance.Commit(playerInfoRequest);
	}

	private void OnFetchPlayerInfoComplete(RequestResult result, FetchPlayerInfoRequest request)
	{
		if (result == RequestResult.Success)
		{
			int courseIndex = UnityService<TransientDataManager>.Instance.CurrentCourseIndex;
			int levelIndex = 0;

			// A completed course gives the player no picture, matching the friend rule.
			if (IsCourseCompleted(courseIndex, UnityService<PersistentManager>.Instance.ProfilePlayerScore))
			{
				levelIndex = 0;
			}
			else
			{
				levelIndex = GetDisplayLevelForPicture(courseIndex, 
				                                       UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedHoleInCourse(courseIndex));
			}

			if (levelIndex > 0)
			{
				SaveFriendProgression(request.ResponsePlayer.AvatarImageUrl, request.ResponsePlayer.Id, levelIndex);
			}
		}

		// Started whether or not the request worked, so friend pictures already stored still show.
		StartCoroutine(UpdateLevelFriends());
	}

	private bool IsCourseCompleted(int courseIndex, PlayerScore scoreData)
	{
		// A course counts as complete only when all 18 of its levels pass the test in
		// GetNbUnlockLevelForCourse.
		if (GetNbUnlockLevelForCourse(courseIndex, scoreData) == 18)
		{
			return true;
		}
		return false;
	}

	private int GetNbUnlockLevelForCourse(int courseIndex, PlayerScore scoreData)
	{
		int nbLevelUnlock = 0;
		// Level numbers are 1-based and global, 18 per course: course 1 covers levels 19 to 36.
		int currentLevelIndex = (courseIndex * 18) + 1;
		int endLevelIndex = (courseIndex * 18) + 18;
		for (int i = currentLevelIndex; i <= endLevelIndex; i++)
		{
			// A level counts only when it has a best shot count above 0 and at least one objective
			// earned.
			if (scoreData.GetBestLevelShots(i) > 0
				&& scoreData.GetNbObjectivesEarnedPerLevel(i) > 0)
			{
				nbLevelUnlock++;
			}
		}
		return nbLevelUnlock;
	}

	private int GetDisplayLevelForPicture(int lastUnlockedCourseNumber, int lastUnlockedLevelNumber)
	{
		return UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLevelPositionOfPicture(lastUnlockedCourseNumber, lastUnlockedLevelNumber);
	}


	private void SaveFriendProgression(string url, string id, int levelNumber)
	{
		// Entries with an empty URL or null id are dropped; _friendProgression must already exist,
		// which InitFriendProgression ensures.
		if(!string.IsNullOrEmpty(url) && id != null)
		{
			if(!_friendProgression.ContainsKey(levelNumber))
			{
				List<KeyValuePair<string, string>> friendList = new List<KeyValuePair<string, string>>();
				KeyValuePair<string, string> friend = new KeyValuePair<string,string>(id, url);
				friendList.Add(friend);
				_friendProgression.Add(levelNumber, friendList);
			}
			else
			{
				// The same id is kept once per level; a later entry for that id is ignored.
				if(!_friendProgression[levelNumber].Exists(c => c.Key == id))
				{
					_friendProgression[levelNumber].Add(new KeyValuePair<string, string>(id, url));
				}
			}
		}
	}

	public IEnumerator UpdateLevelFriends()
	{
		foreach(MapLevelController target in LevelPrefabs)
		{
			target.RefreshFriendsProgression();
			// Refreshes one level per frame.
			yield return null;
		}
	}

	public void ClearFriends()
	{
		// Expects _friendProgression to exist; EnteringMap calls this just before
		// InitFriendProgression builds a new one.
		_friendProgression.Clear();
		foreach(MapLevelController target in LevelPrefabs)
		{
			target.RemoveFriendsProgression();
		}
	}

	public void UnlockedFriendProgressionUpdate(int levelNumber)
	{
		int lastLevel = 18;
		int newLevel = levelNumber;
		int previousLevel = levelNumber - 1;
		
		// Moves the last picture from the previous level to the new one, for levels up to 18 only:
		// with levelNumber 5, the last entry of level 4 goes to level 5.
		if(_friendProgression != null && _friendProgression.ContainsKey(previousLevel) && newLevel <= lastLevel)
		{
			List<KeyValuePair<string, string>> previousLevelFriends = _friendProgression[previousLevel];
			int lastElement = previousLevelFriends.Count - 1;
			
			if(!_friendProgression.ContainsKey(newLevel))
			{
				List<KeyValuePair<string, string>> newLevelFriends = new List<KeyValuePair<string, string>>();
				newLevelFriends.Add(previousLevelFriends[lastElement]);
				_friendProgression.Add(newLevel, newLevelFriends);
			}
			else
			{
				KeyValuePair<string, string> friend = previousLevelFriends[lastElement];
				_friendProgression[newLevel].Add(friend);
			}
			previousLevelFriends.RemoveAt(lastElement);
			// Prefab slots are 0-based, so level 5 refreshes slot 4 and level 4 refreshes slot 3.
			LevelPrefabs[(newLevel - 1) % 18].GetComponent<MapLevelController>().RefreshFriendsProgression();
			LevelPrefabs[(previousLevel - 1) % 18].GetComponent<MapLevelController>().RefreshFriendsProgression();
			
		}
		
	}
	
	public List<KeyValuePair<string, string>> RetrieveHoleFriends(int hole)
	{
		if (_friendProgression != null && _friendProgression.ContainsKey(hole))
		{
			// Returns the stored list itself, so changes made by a caller change the stored
			// progression; an unknown hole gets a new empty list.
			return _friendProgression[hole];
		}
		return new List<KeyValuePair<string, string>>();
	}
	#endregion

	public void VerifyProgression()
	{
		int currentCourse = UnityService<TransientDataManager>.Instance.CurrentCourseIndex;
		// lastUnlockHole is a display index, so it is mapped to the logical level before
		// objectives are read.
		int lastUnlockHole = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedHoleInCourse(currentCourse);
		
		int logicalHoleNumber = LevelInfoExtension.GetLogicalIndexForCurrentHoleDisplayIndex(lastUnlockHole);
		int totalStarObj = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetNbObjectivesEarnedPerLevel(logicalHoleNumber);
		
		bool levelIsCompleted = (totalStarObj > 0) ? true : false;

		// The unlock repair below runs once until ResetVerificationFlag is called.
		if (!_verificationFlag)
		{
			// Normal state
			if (levelIsCompleted && lastUnlockHole > 0)
			{
				// Slot lastUnlockHole % 18 is the hole after the last unlocked one: with hole 5,
				// slot 5 (hole 6) is unlocked and slot 4 is refreshed; with hole 18 nothing is
				// unlocked and slot 17 is refreshed.
				if (lastUnlockHole % 18 != 0)
				{
					LevelPrefabs[lastUnlockHole % 18].Unlock(true, true);
				}

				MapLevelController currentLevel = LevelPrefabs[(lastUnlockHole - 1) % 18];
				currentLevel.UpdateLevelInfo(currentLevel.CurrentLevelInfo);
			}
			
			_verificationFlag = true;
		}
		
		// The finished and quit flags are consumed here, so each feedback is offered at most once
		// per hole played.
		if (UnityService<TransientDataManager>.Instance.FinishedSinglePlayerHole)
		{
			// Hole was sunk (best shots above 0) but earned no objective.
			if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber == logicalHoleNumber 
			    && totalStarObj == 0 
			    && UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetBestLevelShots(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber) > 0)
			{
				UnityService<FeedbackManager>.Instance.AddNoStarsEarnedFeedback();
			}
			UnityService<TransientDataManager>.Instance.FinishedSinglePlayerHole = false;
		}
		else if (UnityService<TransientDataManager>.Instance.OnQuitSinglePlayerHole)
		{
			// Objectives exist on the hole but it was never sunk.
			if ((UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null)
			    && (UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber == logicalHoleNumber)
			    && UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetBestLevelShots(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber) <= 0
			    && totalStarObj > 0)
			{
				UnityService<FeedbackManager>.Instance.AddNeedToSinkTheBallFeedback();
			}
			UnityService<TransientDataManager>.Instance.OnQuitSinglePlayerHole = false;
		}
	}

	public static void ResetVerificationFlag()
	{
		_verificationFlag = false;
	}

	#region Notifications
	protected override void SetupNotificationListeners()
	{
		// Paired with UnsetupNotificationListeners, which removes the same three handlers.
		UnityService<MenuBadgeManager>.Instance.OnNewBadge += OnNewBadge;
		UnityService<MenuBadgeManager>.Instance.OnBadgeCountChanged += OnBadgeCountChanged;

		UnityService<AchievementHandler>.Instance.AchievementNotificationUpdate += HandleAchievementNotificationUpdate;
	}
	
	protected override void UnsetupNotificationListeners()
	{
		UnityService<MenuBadgeManager>.Instance.OnNewBadge -= OnNewBadge;
		UnityService<MenuBadgeManager>.Instance.OnBadgeCountChanged -= OnBadgeCountChanged;

		UnityService<AchievementHandler>.Instance.AchievementNotificationUpdate -= HandleAchievementNotificationUpdate;
	}

	private void HandleAchievementNotificationUpdate(string identifier)
	{
		UpdateTotalNotificationsWidget();
	}
	
	private void OnNewBadge(BadgeCategory category, int badgeCount, System.Collections.IDictionary data)
	{
		if (data != null)
		{
		} 
	}

	private void OnBadgeCountChanged(BadgeCategory category, int newCount)
	{
		UpdateTotalNotificationsWidget();
	}
	
	protected override void InitBadges()
	{
		base.InitBadges();
		
		UpdateTotalNotificationsWidget();
	}
	
	private void UpdateTotalNotificationsWidget()
	{
		int totalNotifCount = 0;

		// Allos a 2 p1 / 2 p2 to have a badge notification
		totalNotifCount += UnityService<MenuBadgeManager>.Instance.BadgeCounts.GetBadgeCount(BadgeCategory.OneVSOne);

		// Allos a ranked challenge (?vs ?) to have a badge notification
		totalNotifCount += UnityService<MenuBadgeManager>.Instance.BadgeCounts.GetBadgeCount(BadgeCategory.Ranked);

		// Allos a golfer to have a badge notification
		totalNotifCount += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kMyGolferIds);

		// Allos a daily map to have a badge notification
		totalNotifCount += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kDailyMapNotificationIds);

		// Allos new limited time jobs (daily and monthly) to have a badge notification
		totalNotifCount += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kNewJobsIds);

		// Achievement notification
		totalNotifCount += UnityService<PersistentManager>.Instance.ProfileAchievementStats.GetAchievementCompletedNotRewardedCount();
		
		// When any of these references is missing the widget is left untouched; otherwise the main
		// menu button is shown and its badge only for a positive total.
		if (BackToMainMenuButtonGO != null && BackToCourseSelectNotificationLabel != null && BackToMainMenuNotificationLabel != null)
		{
			BackToMainMenuButtonGO.SetActive(true);
			if (totalNotifCount > 0)
			{
				BackToMainMenuNotificationLabel.text = totalNotifCount.ToString();
				BackToMainMenuNotificationGO.SetActive(true);
			}
			else
			{
				BackToMainMenuNotificationLabel.text = 0.ToString();
				BackToMainMenuNotificationGO.SetActive(false);
			}
		}
	}
	#endregion

	
	#region Controlling menu
	public void UnlockFirstHole()
	{
		// Also switches off the clubhouse before unlocking slot 0, the first hole.
		BackToCourseSelectButtonGO.SetActive(true);
		ClubHouse.EnableClubhouse(false);
		LevelPrefabs[0].Unlock(true, true);

		// Marks the UI dirty through the static instance, not through this object directly.
		if (Instance != null)
		{
			Instance.SetUIDirty();
		}
	}

	/// <summary>
	/// Wether the course select popup menu is currently active.
	/// </summary>
	/// <returns></returns>
	public bool IsCourseSelectPopupMenuActive()
	{
		if (CourseSelectPopup != null && CourseSelectPopup.gameObject != null)
		{
			// activeSelf reflects the popup object's own flag, not whether its parents are active.
			return CourseSelectPopup.gameObject.activeSelf;
		}

		return false;
	}

	/// <summary>
	/// Enable the course select popup menu by setting the popup gameobject to active
	/// </summary>
	/// <param name="enable"></param>
	public void EnableCourseSelectPopupMenu(bool enable)
	{
		if (enable)
		{
			CourseSelectPopup.Open();
		}
		else
		{
			CourseSelectPopup.Close();
		}
	}

	public void EnteringMap(bool unlockFirstHole = false, bool updateMapInfo = true, bool updateScrollingManager = true,  bool updatePictures = true, bool focusOnLastUnlockHole = false)
	{
		EnableCourseSelectPopupMenu(false);
		BackToCourseSelectButtonGO.SetActive(true);
		// The three branches are exclusive: unlocking the first hole resets the map position to 0,
		// focusing stores the last unlocked hole, and only the plain case tries an interstitial.
		if (unlockFirstHole)
		{
			UnlockFirstHole();
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetLastMapPosition(0);
		}
		else if (focusOnLastUnlockHole)
		{
			int lastUnlockedHoleIndex = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedHoleInCurrentCourse();
			// Values outside 0 to 18 fall back to 1: -1 or 19 becomes 1, while 0 is kept.
			if(lastUnlockedHoleIndex < 0 || lastUnlockedHoleIndex > 18)
			{
				lastUnlockedHoleIndex = 1;
			}
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetLastMapPosition(lastUnlockedHoleIndex);
		}
		else
		{
			ShowChartboostInterstitial();
		}

		if (updateScrollingManager)
		{
			MapScrollingManager.Instance.InitMapScrollingManager();
		}

		// Re-enables the collider that EnteringCourseSelectPopup and OnlyAllowBackToMainMenu turn
		// off.
		MapScrollingManager.Instance.EnableMapCollider(true);

		if (updateMapInfo)
		{
			// BroadcastMessage reaches UpdateMapInfo on the scrolling manager's object and all its
			// children.
			FindObjectOfType<MapScrollingManager>().BroadcastMessage("UpdateMapInfo");
		}
		if (updatePictures)
		{
			// Pictures are cleared before the dictionary is rebuilt and requested again.
			ClearFriends();
			InitFriendProgression();
		}

		// s'il y a un nouveau cours deverouille par les conditions du club house qui n'a pas ete affiche
		for (int i = 0; i < GameProgressionMapSettings.Instance.Courses.Length; i++)
		{
			// Checks each course that is still locked and whose unlock popup has not yet been
			// shown.
			PlayerScore scoreData = UnityService<PersistentManager>.Instance.ProfilePlayerScore;
			PlayerStats statsData = UnityService<PersistentManager>.Instance.ProfilePlayerStats;
			List<ClubHouseConditions.Condition> conditions = ClubHouseConditionsManager.Instance.RetrieveCourseConditions(i);
			bool isCourseUnlocked = scoreData.IsCourseUnlocked(i);
			// le cours n'est pas deverouille
			if (!isCourseUnlocked && !statsData.HaveDisplayCourseUnlockPopup[i])
			{
				// A course is announced only when both its completion and star conditions hold.
				bool isCourseCompleted = scoreData.IsCourseCompletedWithCondition(i, conditions);
				int totalObjectives = scoreData.GetTotalObjectivesEarned();
				bool haveEnoughStars = scoreData.HaveEnoughStarsWithCondition(totalObjectives, conditions);

				if (isCourseCompleted && haveEnoughStars)
				{
					// The flag is saved before the popup so the announcement is not repeated; the
					// break below limits each call to one popup.
					statsData.HaveDisplayCourseUnlockPopup[i] = true;
					UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
					CourseInfo currentCourse = GameProgressionMapSettings.Instance.Courses[i];
					MessagePopup.OnButtonClickHandler button1Handler = UnlockCourseNotificationPopupCallback;
					MessagePopup.Instance.Show
						(
							string.Format(Localization.instance.Get("id_new_course_unlock_description"), 
                                      Localization.instance.Get(currentCourse.CourseName)),
							Localization.instance.Get("id_common_ok"),
							button1Handler,
							Localization.instance.Get("id_new_course_unlock_title"),
							false
						);
					break;
				}
			}
		}
	}

	private void ShowChartboostInterstitial()
	{
		if (_canShowChartboostInterstitial)
		{
			_canShowChartboostInterstitial = false;
			_interstitialIsDisplaying = false;
			if (UnityService<ChartboostManager>.Instance != null)
			{
				// Removing handlers before adding them stops a second subscription; the dismiss
				// handler is added only once the ad is displayed.
				Chartboost.didFailToLoadInterstitial -= ChartboostInterstitialFailedToLoad;
				Chartboost.didDismissInterstitial -= ChartboostInterstitialDismissed;
				Chartboost.didDisplayInterstitial -= ChartboostInterstitialDisplay;
				Chartboost.didFailToLoadInterstitial += ChartboostInterstitialFailedToLoad;
				Chartboost.didDisplayInterstitial += ChartboostInterstitialDisplay;

				// When the manager declines to show, all handlers are removed and the requesting
				// flag stays false.
				if (UnityService<ChartboostManager>.Instance.ShowInterstitial(ChartboostManager.MapMenuLocation))
				{
					_requestingChartboostInterstitial = true;
				}
				else
				{
					Chartboost.didFailToLoadInterstitial -= ChartboostInterstitialFailedToLoad;
					Chartboost.didDismissInterstitial -= ChartboostInterstitialDismissed;
					Chartboost.didDisplayInterstitial -= ChartboostInterstitialDisplay;
				}
			}
		}
	}

	private void ChartboostInterstitialFailedToLoad(CBLocation location, CBImpressionError error)
	{
		Chartboost.didFailToLoadInterstitial -= ChartboostInterstitialFailedToLoad;
		// A failure reported after display is ignored and ChartboostInterstitialDismissed finishes
		// the work.
		if (!_interstitialIsDisplaying)
		{
			Chartboost.didDismissInterstitial -= ChartboostInterstitialDismissed;
			ChartboostDone();
		}
	}

	private void ChartboostInterstitialDismissed(CBLocation location)
	{
		_interstitialIsDisplaying = false;
		Chartboost.didFailToLoadInterstitial -= ChartboostInterstitialFailedToLoad;
		Chartboost.didDismissInterstitial -= ChartboostInterstitialDismissed;
		Chartboost.didDisplayInterstitial -= ChartboostInterstitialDisplay;
		ChartboostDone();
	}

	private void ChartboostInterstitialDisplay(CBLocation location)
	{
		// Swaps the display handler for the dismiss handler, so dismissal is only handled for an
		// ad that actually showed.
		_interstitialIsDisplaying = true;
		Chartboost.didDisplayInterstitial -= ChartboostInterstitialDisplay;
		Chartboost.didDismissInterstitial += ChartboostInterstitialDismissed;
	}

	private void ChartboostDone()
	{
		Chartboost.didFailToLoadInterstitial -= ChartboostInterstitialFailedToLoad;
		Chartboost.didDismissInterstitial -= ChartboostInterstitialDismissed;
		Chartboost.didDisplayInterstitial -= ChartboostInterstitialDisplay;

		_requestingChartboostInterstitial = false;

		// Map unlock info is refreshed only after the ad finished or failed to load.
		FindObjectOfType<MapScrollingManager>().BroadcastMessage("UpdateUnlockMapInfo");
	}

	private void UnlockCourseNotificationPopupCallback(int buttonIndex, string buttonText)
	{
		// do nothing
	}

	private void EnteringCourseSelectPopup()
	{
		// Passes false for both flags, where Start passed true.
		CourseSelectPopup.InitInfo(UnityService<TransientDataManager>.Instance.CurrentCourseInfo, false, false);
		EnableCourseSelectPopupMenu(true);
		BackToCourseSelectButtonGO.SetActive(false);
		// The map collider stays off while the popup is open, until EnteringMap turns it back on.
		MapScrollingManager.Instance.EnableMapCollider(false);
	}

	/// <summary>
	/// Return the current selected course info.
	/// </summary>
	/// <returns></returns>
	public CourseInfo GetCurrentSelectedCourseInfo()
	{
		// Returns the popup's focused course, or null when there is no popup or no focus.
		if (CourseSelectPopup != null && (CourseSelectPopup.CurrentFocusMenuCourseInfo != null))
		{
			return CourseSelectPopup.CurrentFocusMenuCourseInfo;
		}

		return null;
	}

	public void MapIsReady()
	{
		// si c'est le premier cours
		CourseInfo currentCourse = GameProgressionMapSettings.Instance.Courses[UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastCourseIndexSelected];
		// CourseNumber is 1-based, hence the -1; a course with no unlocked hole gets its first
		// hole unlocked and the map position reset to 0.
		if (UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedHoleInCourse(currentCourse.CourseNumber - 1) == 0)
		{
			Instance.UnlockFirstHole();
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetLastMapPosition(0);
		}
	}

	#endregion

	#region Methods for FTUE
	public void OnlyAllowBackToMainMenu()
	{
		// Leaves only the main menu route: the course button, map collider and every level's
		// button and tweener are disabled.
		BackToCourseSelectButtonGO.SetActive(false);
		MapScrollingManager.Instance.EnableMapCollider(false);
		for (int i = 0; i < LevelPrefabs.Count; i++)
		{
			LevelPrefabs[i].DisableButtonCallback(true);
			LevelPrefabs[i].DisableTweener(true);
		}
		BackToMainMenuFtueAnim.Play();
	}

	public void BlockMapMenu()
	{
		// Shows the fade background over the map; UnBlockMapMenu hides it again.
		MapFadeBackGround.SetActive(true);
	}

	public void UnBlockMapMenu()
	{
		MapFadeBackGround.SetActive(false);
	}

	public void DisableCourseSelection()
	{
		BackToCourseSelectButtonGO.SetActive(false);
	}

	#endregion
}

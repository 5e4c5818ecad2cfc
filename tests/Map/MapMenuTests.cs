/*
 * Runs the course map through the running service stack. Each test boots a UnityServiceManager
 * pointed at the shared game server fixture, moves the game flow into the Map context from a
 * chosen earlier context, builds the map scene and advances frames through PlayerLoop. Restart
 * wipes the profile and session fields that outlive a test. Dispose returns the flow to the title
 * screen and clears the environment variables, login id, badge counts and unread notifications, so
 * the next test starts from the same state. Friend tests register players and upload their states
 * with WWWManager requests, pumping frames until the server answers.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using ChartboostSDK;
using UnityEngine;
using WWWPlayer;
using Xunit;

/// <summary>
/// The course map as the program runs it: a UnityServiceManager with the game's services, the map scene
/// (the example's MapRun.Build) entered from a context of the game flow, frames run by the player loop.
/// </summary>
public class MapMenuTests : IClassFixture<GameServerFixture>, IDisposable
{
    /// <summary>
    /// The order matters: PlayerLoop.Reset drops any frame state left by an earlier test, the URL
    /// is set before the service manager exists, one frame lets the new services start, and only
    /// then does Restart write into their profile data.
    /// </summary>
    public MapMenuTests(GameServerFixture server)
    {
        PlayerLoop.Reset();
        // Set before the UnityServiceManager is created, so it is already in place when the
        // services start on the following frame.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
        PlayerLoop.Frame();
        Restart();
    }

    public void Dispose()
    {
        // The game flow goes back to its first context, where it starts.
        GameFlowService flow = UnityService<GameFlowService>.Instance;
        // Transitions from whatever context the test ended in. The RunUntil result is not
        // asserted, so the teardown continues even if the title screen is not reached within 10
        // frames.
        flow.RequestTransition(flow.GetCurrentContextUid(), FlowState.TitleScreen);
        PlayerLoop.RunUntil(() => Context == FlowState.TitleScreen, 10);
        // Drops the back-navigation history, so the next test's Escape presses do not return to
        // this test's contexts.
        flow.ClearNavigationStack();
        Restart();
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        Environment.SetEnvironmentVariable("FB_USER_ID", null);
        // Register, SaveState and LogIn change who is logged in. These lines undo that, along with
        // the FB_USER_ID set by the friends test.
        UnityService<PersistentManager>.Instance.Players.RevertActivePlayerName();
        WWWCache.Instance.LoginUserId = string.Empty;
        // The badge test raises both versus badges. Zeroing them here keeps its "0" label check
        // valid for whichever test runs next.
        UnityService<MenuBadgeManager>.Instance.NotifyBadgeCountChanged(BadgeCategory.OneVSOne, 0);
        UnityService<MenuBadgeManager>.Instance.NotifyBadgeCountChanged(BadgeCategory.Ranked, 0);
        UnityService<ScheduledNotification>.Instance.Unread.Clear();
    }

    // The profile and the session state outlive a test: each starts from a new player on course 1.
    private static void Restart()
    {
        PersistentManager persistent = UnityService<PersistentManager>.Instance;
        PlayerScore score = persistent.ProfilePlayerScore;
        score.UnlockedCourses.Clear();
        score.LastUnlockedLevelList.Clear();
        score.LevelShots.Clear();
        score.LevelObjectives.Clear();
        persistent.ProfilePlayerStats.LastCourseIndexSelected = 0;
        // A new all-false two-element array, so the course-unlock popup checked at index 1 can
        // show again.
        persistent.ProfilePlayerStats.HaveDisplayCourseUnlockPopup = new bool[2];
        persistent.ProfileFtue.IsFinishHole1Completed = false;
        persistent.ProfileAchievementStats.CompletedAchievements.Clear();
        // Starts with online saving off, so tests can tell that entering the map after a hole
        // turned it on.
        persistent.Profile.EnableSaveOnline(false);
        TransientDataManager transient = UnityService<TransientDataManager>.Instance;
        transient.CurrentCourseIndex = 0;
        // Session points at course 0 with no level chosen. The progression tests then set
        // CurrentLevelInfo and the finished/quit flags themselves.
        transient.CurrentCourseInfo = GameProgressionMapSettings.Instance.Courses[0];
        transient.CurrentLevelInfo = null;
        transient.FinishedSinglePlayerHole = false;
        transient.OnQuitSinglePlayerHole = false;
        NFtueManager.Instance.InFtue = false;
        // The verification flag on MapMenu is static. Resetting it lets each map entry run its
        // check as if for the first time this launch.
        MapMenu.ResetVerificationFlag();
    }

    /// <summary>
    /// Current flow context uid. Callers compare it with FlowState.TitleScreen or with a ContextID
    /// cast to uint.
    /// </summary>
    private static uint Context
    {
        get { return UnityService<GameFlowService>.Instance.GetCurrentContextUid(); }
    }

    // The game flow goes to the context, as a transition of its own; the map scene is then loaded.
    private static void GoTo(GameFlowContextGroup.ContextID id)
    {
        GameFlowService flow = UnityService<GameFlowService>.Instance;
        flow.RequestTransition(flow.GetCurrentContextUid(), (uint)id);
        // The transition must complete within 10 frames, or the calling test fails here.
        Assert.True(PlayerLoop.RunUntil(() => Context == (uint)id, 10));
    }

    /// <summary>
    /// Entering Map from a given context is what the map reacts to (Loading versus Main). The stack
    /// is cleared first so only that one step is behind Map. One frame after MapRun.Build lets the
    /// scene finish its setup before assertions.
    /// </summary>
    private static MapMenu EnterMapFrom(GameFlowContextGroup.ContextID previous)
    {
        UnityService<GameFlowService>.Instance.ClearNavigationStack();
        GoTo(previous);
        GoTo(GameFlowContextGroup.ContextID.Map);
        MapMenu map = MapRun.Build();
        PlayerLoop.Frame();
        return map;
    }

    private static PlayerScore Score
    {
        get { return UnityService<PersistentManager>.Instance.ProfilePlayerScore; }
    }

    [Fact]
    public void EnteringAfterASinglePlayerHoleLogsTheVisitSavesOnlineAndShowsTheInterstitialOnce()
    {
        Score.UnlockHole(0, 1);
        UnityService<TransientDataManager>.Instance.FinishedSinglePlayerHole = true;
        // The visit counter is static and accumulates across tests in the same run, so only the
        // increment is checked.
        int visits = MapMenu.VisitMapMenuCountThisLaunch;

        MapMenu map = EnterMapFrom(GameFlowContextGroup.ContextID.Loading);

        Assert.Equal(visits + 1, MapMenu.VisitMapMenuCountThisLaunch);
        Assert.True(UnityService<PersistentManager>.Instance.Profile.IsSaveOnlineEnabled);
        Assert.True(map.RequestingChartboostInterstitial);
        // Prefabs are indexed from 0 while level numbers start at 1: index 2 shows level 3.
        Assert.Equal(3, map.LevelPrefabs[2].CurrentLevelInfo.LevelNumber);
        // UnlockHole(0, 1) leaves only hole 1 open on course 0.
        Assert.True(map.LevelPrefabs[0].IsUnlocked && !map.LevelPrefabs[1].IsUnlocked);
        Assert.False(map.CourseSelectPopup.IsOpened);
        Assert.Same(GameProgressionMapSettings.Instance.Courses[0], map.GetCurrentSelectedCourseInfo());

        // Chartboost (its SDK object) finds no ad; the map then shows what was unlocked meanwhile. No second
        // ad on this map.
        Score.UnlockHole(0, 2);
        // Creating the SDK object lets the pending interstitial request end with no ad. The map
        // then refreshes, so hole 2, unlocked while waiting, shows as unlocked.
        new GameObject("Chartboost", typeof(Chartboost));
        Assert.True(PlayerLoop.RunUntil(() => !map.RequestingChartboostInterstitial, 5));
        Assert.True(map.LevelPrefabs[1].IsUnlocked);
        map.EnteringMap(false, false, false, false);
        Assert.False(map.RequestingChartboostInterstitial);
    }

    [Fact]
    public void EnteringFromTheMainMenuInTheTutorialFocusesAndUnlocksTheFirstHoleOnly()
    {
        NFtueManager.Instance.InFtue = true;
        MapMenu map = EnterMapFrom(GameFlowContextGroup.ContextID.Main);

        // Coming from Main, unlike from Loading, the map leaves online saving off and requests no
        // interstitial.
        Assert.False(UnityService<PersistentManager>.Instance.Profile.IsSaveOnlineEnabled);
        Assert.False(map.RequestingChartboostInterstitial);
        // Restart cleared every unlock, so hole 1 being the last unlocked shows that entering in
        // the tutorial unlocked course 0 and its first hole.
        Assert.Equal(1, Score.GetLastUnlockedHoleInCourse(0));
        Assert.True(Score.IsCourseUnlocked(0));
        Assert.True(map.LevelPrefabs[0].IsUnlocked);
        // Map position 0 focuses the first hole. The back-to-course-select button and the
        // clubhouse button are disabled while in the tutorial.
        Assert.Equal(0, UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastMapPosition);
        Assert.False(map.BackToCourseSelectButtonGO.activeSelf);
        Assert.False(map.ClubHouse.Button.enabled);
    }

    [Fact]
    public void PickingAnUnlockedHoleSetsItUpAsSinglePlayerAfterTheFadeAndShowsItsInfo()
    {
        Score.UnlockHole(0, 3);
        MapMenu map = EnterMapFrom(GameFlowContextGroup.ContextID.Main);

        // Prefab 3 is hole 4, which is still locked: the click is ignored and input stays
        // available.
        map.LevelPrefabs[3].SendMessage("OnClick");
        Assert.True(map.InputAvailable);
        // Prefab 2 is hole 3, which is unlocked: the click blocks input until the fade and the
        // transition to LevelInfo are done.
        map.LevelPrefabs[2].SendMessage("OnClick");
        Assert.False(map.InputAvailable);

        Assert.True(PlayerLoop.RunUntil(() => Context == (uint)GameFlowContextGroup.ContextID.LevelInfo, 20));
        TransientDataManager transient = UnityService<TransientDataManager>.Instance;
        Assert.Equal(3, transient.CurrentLevelInfo.LevelNumber);
        Assert.True(transient.IsSinglePlayerGame());
        // The stored map position is the picked hole's level number, 3.
        Assert.Equal(3, UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastMapPosition);
        Assert.True(Fader.Alpha >= 1f);
        Assert.True(map.InputAvailable);
    }

    [Fact]
    public void TheMapLeadsToSettingsShopClubhouseAndBackToTheCourseSelectionOrTheMainMenu()
    {
        MapMenu map = EnterMapFrom(GameFlowContextGroup.ContextID.Main);

        map.OnBackToCourseSelect();
        Assert.True(map.CourseSelectPopup.IsOpened && map.IsCourseSelectPopupMenuActive());
        // While the course popup is open, the map's scroll collider and the back button are both
        // off. Escape closes the popup and turns them back on.
        Assert.False(MapScrollingManager.Instance.MapCollider.enabled || map.BackToCourseSelectButtonGO.activeSelf);
        PlayerLoop.PressKey(KeyCode.Escape);
        PlayerLoop.Frame();
        Assert.False(map.CourseSelectPopup.IsOpened);
        Assert.True(MapScrollingManager.Instance.MapCollider.enabled && map.BackToCourseSelectButtonGO.activeSelf);

        // With a message popup showing, Escape is taken by the popup, and the flow stays on Map
        // for 15 frames. After Hide, the same key goes back to Main.
        string uid = MessagePopup.Instance.Show("text", "OK");
        PlayerLoop.PressKey(KeyCode.Escape);
        PlayerLoop.Run(15);
        Assert.Equal((uint)GameFlowContextGroup.ContextID.Map, Context);
        MessagePopup.Instance.Hide(uid);
        PlayerLoop.PressKey(KeyCode.Escape);
        Assert.True(PlayerLoop.RunUntil(() => Context == (uint)GameFlowContextGroup.ContextID.Main, 20));

        map.OnSettingsSelected();
        Assert.True(PlayerLoop.RunUntil(() => Context == (uint)GameFlowContextGroup.ContextID.Settings, 20));
        map.OnCurrencySelected();
        Assert.True(PlayerLoop.RunUntil(() => Context == (uint)GameFlowContextGroup.ContextID.IAPShop, 20));
        // Gives the session a level, so that opening the clubhouse can be seen clearing it.
        UnityService<TransientDataManager>.Instance.CurrentLevelInfo = new LevelInfo();
        map.OnLeaderboardSelected();
        Assert.True(PlayerLoop.RunUntil(() => Context == (uint)GameFlowContextGroup.ContextID.Clubhouse, 20));
        Assert.Null(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);
    }

    [Fact]
    public void AStarOnTheLastUnlockedHoleUnlocksTheNextOtherwiseANoticeIsQueuedOnce()
    {
        Score.UnlockHole(0, 2);
        // Two entries with objective 1 give holes 1 and 2 a star each.
        Score.LevelObjectives.AddRange(new[] { 1, 1 });
        MapMenu map = EnterMapFrom(GameFlowContextGroup.ContextID.Main);

        // Makes the map run its progression check. A star on hole 2, the last unlocked hole,
        // unlocks hole 3.
        map.SetReadyForNetworkRequests();
        PlayerLoop.Frame();
        Assert.Equal(3, Score.GetLastUnlockedHoleInCourse(0));
        Assert.True(map.LevelPrefabs[2].IsUnlocked && map.LevelPrefabs[1].Stars[0].activeSelf);

        // Hole 3 was finished without a star; then quit before sinking the ball.
        TransientDataManager transient = UnityService<TransientDataManager>.Instance;
        // Hole 3 finished with 6 shots but without a third objective entry, so no star: nothing
        // new unlocks, the finished flag is cleared and a no-stars notice is queued.
        transient.CurrentLevelInfo = new LevelInfo { LevelNumber = 3 };
        transient.FinishedSinglePlayerHole = true;
        Score.LevelShots.Clear();
        Score.LevelShots.AddRange(new[] { 4, 5, 6 });
        map.SetReadyForNetworkRequests();
        PlayerLoop.Frame();
        Assert.Equal(3, Score.GetLastUnlockedHoleInCourse(0));
        Assert.False(transient.FinishedSinglePlayerHole);

        // Zero shots on hole 3 with an objective present is the quit-before-sinking case. The quit
        // flag is cleared and a second notice is queued.
        Score.LevelShots[2] = 0;
        Score.LevelObjectives.Add(1);
        transient.OnQuitSinglePlayerHole = true;
        map.SetReadyForNetworkRequests();
        PlayerLoop.Frame();
        Assert.False(transient.OnQuitSinglePlayerHole);

        // Notices wait while the map is shown (FeedbackManager), then show in order.
        GoTo(GameFlowContextGroup.ContextID.LevelInfo);
        // Up to 600 frames for the first notice, then up to 200 more for the second. They show one
        // after another, in the order they were queued.
        Assert.True(PlayerLoop.RunUntil(() => Shown(FeedbackType.NoStarsEarned), 600));
        Assert.True(PlayerLoop.RunUntil(() => Shown(FeedbackType.NeedToSinkTheBall), 200));
    }

    [Fact]
    public void ACourseOpenedByTheClubhouseConditionsIsAnnouncedOnceAndItsMapChecksProgressionWithNoHoleUnlocked()
    {
        // All 18 holes of course 0 unlocked, each with objective 2, meet the clubhouse conditions,
        // so entering the map announces course 2 and sets its flag at index 1.
        Score.UnlockHole(0, 18);
        for (int i = 0; i < 18; i++)
        {
            Score.LevelObjectives.Add(2);
        }
        MapMenu map = EnterMapFrom(GameFlowContextGroup.ContextID.Main);

        Assert.Equal("You can now play Course 2!", MessagePopup.Instance.Text);
        Assert.Equal("New course unlocked", MessagePopup.Instance.Title);
        Assert.True(UnityService<PersistentManager>.Instance.ProfilePlayerStats.HaveDisplayCourseUnlockPopup[1]);
        MessagePopup.Instance.OnButtonClicked();
        Assert.False(MessagePopup.Instance.IsShowing());

        // A later entry does not repeat the announcement, because HaveDisplayCourseUnlockPopup[1]
        // is already set.
        map.EnteringMap(false, false, true, false, true);
        Assert.False(MessagePopup.Instance.IsShowing());

        // On the new course no hole is unlocked yet: the progression check still ends (its flags cleared).
        TransientDataManager transient = UnityService<TransientDataManager>.Instance;
        // Course index 1 has no unlocked hole. The check must still run to the end and clear
        // FinishedSinglePlayerHole rather than stop early.
        transient.CurrentCourseIndex = 1;
        transient.CurrentLevelInfo = new LevelInfo { LevelNumber = 19 };
        transient.FinishedSinglePlayerHole = true;
        map.SetReadyForNetworkRequests();
        PlayerLoop.Frame();
        Assert.False(transient.FinishedSinglePlayerHole);
    }

    [Fact]
    public void FriendsLastHolesAreFetchedAndTheirPicturesPlacedOnTheHoles()
    {
        // Cleared in Dispose. With it set, the map fetches friends once it is ready for network
        // requests.
        Environment.SetEnvironmentVariable("FB_USER_ID", "fb-me");
        Player ann = Register("Ann");
        Player bob = Register("Bob");
        Register("NoState");
        // Ann's progress is in the list form, with hole 4 last. Bob's uses the single-value
        // fields, and with LastUnlockedLevel 2 he is expected on hole 3. NoState saves nothing and
        // must not appear.
        SaveState(ann, new PlayerScore { UnlockedCourses = { true }, LastUnlockedLevelList = { 4 } });
        SaveState(bob, new PlayerScore { LastUnlockedCourse = 0, LastUnlockedLevel = 2 });
        // LogIn makes this player the current user. With hole 4 unlocked here as well, hole 4
        // lists Ann and then me.
        string me = GameServerFixture.LogIn();
        Score.UnlockHole(0, 4);
        MapMenu map = EnterMapFrom(GameFlowContextGroup.ContextID.Main);

        map.SetReadyForNetworkRequests();
        // Waits for both friends on hole 4, then 20 frames so the pictures are placed. Picture
        // slots fill from 0: hole 4 (prefab 3) uses slots 0 and 1, and hole 3 (prefab 2) uses slot
        // 0.
        Pump(() => map.RetrieveHoleFriends(4).Count == 2, 600);
        PlayerLoop.Run(20);

        Assert.Equal(new[] { ann.Id, me }, map.RetrieveHoleFriends(4).ConvertAll(x => x.Key).ToArray());
        Assert.Equal(bob.Id, Assert.Single(map.RetrieveHoleFriends(3)).Key);
        Assert.True(map.LevelPrefabs[3].FriendPictures[1].gameObject.activeSelf);
        Assert.False(map.LevelPrefabs[3].FriendPictures[2].gameObject.activeSelf);
        Assert.True(map.LevelPrefabs[2].FriendPictures[0].gameObject.activeSelf);
    }

    [Fact]
    public void BackFromAHoleTheMapSavesMyProgressOnlineAsTheStateMyFriendsGet()
    {
        string me = GameServerFixture.LogIn();
        Score.UnlockHole(0, 3);
        // Entering from Loading turns online saving on, so my progress with hole 3 reaches the
        // server.
        EnterMapFrom(GameFlowContextGroup.ContextID.Loading);

        // A friend's game asks for its friends until my saved progress is among them.
        WWWCache.Instance.LoginUserId = Register("Friend").Id;
        // fetch starts null and answered starts true, so the first pass sends a request. Each
        // later pass, once the previous reply has arrived, looks in it for my entry with a saved
        // state and then sends a new request. This repeats until that state appears or 600 frames
        // pass.
        WWWTypes.GetFriendsRequest fetch = null;
        bool answered = true;
        Friend mine = null;
        Pump(() =>
        {
            if (answered)
            {
                mine = fetch == null ? null : fetch.RequestFriendsList.Result.Find(f => f.Id == me && f.State != null);
                answered = false;
                fetch = new WWWTypes.GetFriendsRequest();
                fetch.SetupRequest(ProfileName.PlayerScore);
                fetch.OnCompleted += (result, completed) => answered = true;
                UnityService<WWWManager>.Instance.Commit(fetch);
            }
            return mine != null;
        }, 600);
        Assert.Equal(3, mine.PlayerState<PlayerScore>().GetLastUnlockedHoleInCourse(0));
    }

    [Fact]
    public void TheMainMenuBadgeSumsVersusBadgesUnreadNotificationsAndUnrewardedAchievements()
    {
        // With no achievements, unread notifications or versus badges, the back-to-main-menu badge
        // is hidden.
        MapMenu map = EnterMapFrom(GameFlowContextGroup.ContextID.Main);
        Assert.False(map.BackToMainMenuNotificationGO.activeSelf);

        UnityService<PersistentManager>.Instance.ProfileAchievementStats.CompletedAchievements.Add("FTUE");
        UnityService<ScheduledNotification>.Instance.Unread.UnionWith(new[] { "MyGolfer", "NewMonthlyJobs", "Other" });
        // Scheduled notifications are counted again when the game comes back from the background.
        PlayerLoop.Pause(true);
        PlayerLoop.Pause(false);
        // One completed achievement and three unread names give a label of 3. Adding Ranked 1 and
        // OneVSOne 2 brings it to 6.
        Assert.Equal("3", map.BackToMainMenuNotificationLabel.text);
        UnityService<MenuBadgeManager>.Instance.NotifyBadgeCountChanged(BadgeCategory.Ranked, 1);
        UnityService<MenuBadgeManager>.Instance.NotifyBadgeCountChanged(BadgeCategory.OneVSOne, 2);
        Assert.Equal("6", map.BackToMainMenuNotificationLabel.text);
        Assert.True(map.BackToMainMenuNotificationGO.activeSelf);

        UnityService<PersistentManager>.Instance.ProfileAchievementStats.CompletedAchievements.Clear();
        UnityService<ScheduledNotification>.Instance.Unread.Clear();
        UnityService<MenuBadgeManager>.Instance.NotifyBadgeCountChanged(BadgeCategory.Ranked, 0);
        UnityService<MenuBadgeManager>.Instance.NotifyBadgeCountChanged(BadgeCategory.OneVSOne, 0);
        // Once every source is cleared, the label reads 0 and the badge object is hidden again.
        Assert.Equal("0", map.BackToMainMenuNotificationLabel.text);
        Assert.False(map.BackToMainMenuNotificationGO.activeSelf);
    }

    private static bool Shown(FeedbackType type)
    {
        return FeedbackPopup.Instance.IsShowing() && FeedbackPopup.Instance.Message.Type == type;
    }

    /// <summary>
    /// The XML that SaveState uploads as a player's PlayerScore state.
    /// </summary>
    private static string Xml(PlayerScore score)
    {
        StringWriter writer = new StringWriter();
        new XmlSerializer(typeof(PlayerScore)).Serialize(writer, score);
        return writer.ToString();
    }

    // Runs frames, as the program does, until the condition holds (the server answers in real time).
    private static void Pump(Func<bool> condition, int maxFrames)
    {
        // The condition is checked before every frame, so it may already hold without any frame
        // running. The 5 ms sleep gives the real server time to answer. The final assert fails the
        // test if the condition still does not hold after maxFrames frames.
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            PlayerLoop.Frame();
            System.Threading.Thread.Sleep(5);
        }
        Assert.True(condition());
    }

    private static Player Register(string name)
    {
        // Cleared so the request creates a new player rather than updating the current one. The
        // returned ResponsePlayer carries the Id the server assigned.
        WWWCache.Instance.LoginUserId = string.Empty;
        UpdatePlayerInfoRequest request = new UpdatePlayerInfoRequest();
        request.SetupRequest(new Player { Name = name, AvatarImageUrl = "http://127.0.0.1/" + name + ".png" });
        bool done = false;
        request.OnCompleted += (result, completed) => done = true;
        UnityService<WWWManager>.Instance.Commit(request);
        Pump(() => done, 600);
        return request.ResponsePlayer;
    }

    // The player's progress as their own game saves it online.
    private static void SaveState(Player player, PlayerScore score)
    {
        // The state is saved under this player. LoginUserId stays set to them afterwards, so
        // callers set it again, as LogIn does.
        WWWCache.Instance.LoginUserId = player.Id;
        UpdatePlayerStateRequest request = new UpdatePlayerStateRequest();
        request.SetupRequest(ProfileName.PlayerScore, Xml(score));
        bool done = false;
        request.OnCompleted += (result, completed) => done = true;
        UnityService<WWWManager>.Instance.Commit(request);
        Pump(() => done, 600);
    }
}

/*
 * Opens the friends leaderboard widget on holes of an eight-hole course written into a temporary
 * resources folder, after posting players and scores to the game server that the fixture runs, and
 * reads back the rows it shows. Register and Post switch the logged-in id around each request and
 * pump until the server answers. Open builds the widget inactive so its fields are set before
 * activation sends the fetch; Show also waits for that fetch's result. Rows turns each displayed
 * item into one string of its non-empty labels. The constructor and Dispose set and clear
 * environment variables, services and folders around each test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The friends leaderboard widget as a menu scene holds it (row prefab, Facebook button), with the game's
/// services running and the server stand-in in-process. Each test plays on holes of its own.
/// </summary>
public class LeaderboardWidgetTests : IClassFixture<GameServerFixture>, IDisposable
{
    /// <summary>
    /// The names are unique per test instance, so tests keep their persisted data and config apart;
    /// Dispose deletes both folders.
    /// </summary>
    private readonly string _data = Path.Combine(Path.GetTempPath(), "lb-data-" + Guid.NewGuid().ToString("N"));
    private readonly string _resources = Path.Combine(Path.GetTempPath(), "lb-res-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Results raised by each opened widget's LeaderboardFetchCompleted, in arrival order; the
    /// tests count them to know that a fetch has ended.
    /// </summary>
    private readonly List<RequestResult> _fetches = new List<RequestResult>();
    private readonly FacebookLoginButton _button;
    private readonly PlayerScore _score;

    public LeaderboardWidgetTests(GameServerFixture server)
    {
        PlayerLoop.Reset();
        // These are set before the services are created further down.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _data);
        // One course of 8 holes, read from a Resources folder of the test's own.
        Directory.CreateDirectory(_resources);
        // Pars for holes 1 to 8 are 3,4,5,4,4,4,4,4; the score column shows hits against these
        // pars.
        File.WriteAllText(Path.Combine(_resources, "GameProgressionCourseSettings.json"), "{\"Courses\": [{\"CourseNumber\": 1, \"Levels\": ["
            + string.Join(",", new[] { 3, 4, 5, 4, 4, 4, 4, 4 }.Select((par, i) => "{\"LevelNumber\": " + (i + 1) + ", \"Par\": " + par + "}")) + "]}]}");
        // The variable is set only for this LoadConfig and cleared right after, so Dispose's
        // LoadConfig reads without it.
        Environment.SetEnvironmentVariable("RESOURCES_PATH", _resources);
        GameProgressionMapSettings.Instance.LoadConfig();
        Environment.SetEnvironmentVariable("RESOURCES_PATH", null);
        Localization.instance.currentLanguage = "English";

        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
        _button = new GameObject("FacebookButton").AddComponent<FacebookLoginButton>();
        PlayerLoop.Frame();
        GameServerFixture.LogIn();
        UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
        // My best hits per hole; 0: not played.
        _score = UnityService<PersistentManager>.Instance.ProfilePlayerScore;
        // Indexes are hole numbers minus one: hole 1's best is 5, and holes 6 to 8 are not played.
        _score.LevelShots.Clear();
        _score.LevelShots.AddRange(new[] { 5, 4, 5, 7, 4, 0, 0, 0 });
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        // Clears the user variables that the login test sets, then logs in again so that a logout
        // made in a test does not carry into the next one.
        Environment.SetEnvironmentVariable("FB_USER_ID", null);
        Environment.SetEnvironmentVariable("FB_USER_NAME", null);
        FB.Login("public_profile", result => { });
        WWWCache.Instance.LoginUserId = string.Empty;
        Cheats.EnableStashboardDebug = false;
        UnityService<TransientDataManager>.Instance.CurrentLevelInfo = null;
        // Reloads the config without RESOURCES_PATH, so the test course does not carry into later
        // tests.
        GameProgressionMapSettings.Instance.LoadConfig();
        Directory.Delete(_resources, true);
        // The data folder is removed only if something created it.
        if (Directory.Exists(_data))
            Directory.Delete(_data, true);
    }

    // A new player: sent without the logged-in user's id.
    private static string Register(string name, string avatar = null)
    {
        // The current id is saved here and restored after the request.
        string me = WWWCache.Instance.LoginUserId;
        WWWCache.Instance.LoginUserId = string.Empty;
        UpdatePlayerInfoRequest request = new UpdatePlayerInfoRequest();
        request.SetupRequest(new WWWPlayer.Player { Name = name, AvatarImageUrl = avatar });
        RequestResult? result = null;
        request.OnCompleted += (r, completed) => result = r;
        UnityService<WWWManager>.Instance.Commit(request);
        // Blocks until this request's result is Success.
        GameServerFixture.Pump(() => result == RequestResult.Success);
        WWWCache.Instance.LoginUserId = me;
        // The id the server gave the new player, used later to post scores for that player.
        return request.ResponsePlayer.Id;
    }

    // The player's best on the hole, as the game posts it (0 hits: no score).
    private static void Post(string playerId, int level, int hits, int points, bool course = false)
    {
        string me = WWWCache.Instance.LoginUserId;
        // Logs in as playerId for this request only, so the score is posted as that player.
        WWWCache.Instance.LoginUserId = playerId;
        PostScoreRequest post = new PostScoreRequest();
        // With course set, the name is the leaderboard of the course that holds the level;
        // otherwise it is the hole's leaderboard.
        post.SetupRequest(course ? CourseInfoExtension.RetrieveCourseLeaderboardName(GameProgressionMapSettings.Instance.GetCourseIndexByLevelNumber(level))
            : LevelInfoExtension.RetrieveHoleLeaderboardName(level), LeaderboardLegacyConvertor.ToLbScore(hits, points), "");
        RequestResult? result = null;
        post.OnCompleted += (r, completed) => result = r;
        UnityService<WWWManager>.Instance.Commit(post);
        GameServerFixture.Pump(() => result == RequestResult.Success);
        WWWCache.Instance.LoginUserId = me;
    }

    // Opens the widget on the hole being played; its Awake sends the request.
    private LeaderboardWidget Open(int level, int nbSlots = 4, bool course = false)
    {
        UnityService<TransientDataManager>.Instance.CurrentLevelInfo = GameProgressionMapSettings.Instance.GetLevelInfoByLevelNumber(level);
        GameObject go = new GameObject("FriendsLeaderboard");
        // AddComponent on an inactive object defers Awake, so every field below is set before the
        // widget's Awake sends its request on SetActive(true).
        go.SetActive(false);
        LeaderboardWidget widget = go.AddComponent<LeaderboardWidget>();
        widget.SlotPrefab = (GameObject)Resources.Load("ShortLeaderboardDisplayItem");
        widget.FacebookButton = _button;
        widget.Owner = go;
        widget.NbSlots = nbSlots;
        widget.LoadCourseLb = course;
        widget.LeaderboardFetchCompleted += result => _fetches.Add(result);
        go.SetActive(true);
        return widget;
    }

    private LeaderboardWidget Show(int level, int nbSlots = 4, bool course = false)
    {
        // The count is taken before opening, so the wait ends on this widget's result and not on
        // an earlier one.
        int fetches = _fetches.Count;
        LeaderboardWidget widget = Open(level, nbSlots, course);
        GameServerFixture.Pump(() => _fetches.Count > fetches);
        return widget;
    }

    private static List<ShortLeaderboardDisplayItem> Items(LeaderboardWidget widget)
    {
        return widget.GetComponentsInChildren<ShortLeaderboardDisplayItem>().ToList();
    }

    // "rank name score points status", "*" on my highlighted row.
    private static string[] Rows(LeaderboardWidget widget)
    {
        // Empty labels are dropped before joining, so rows without a rank or score are shorter.
        return Items(widget).Select(x => string.Join(" ", new[] { x.RankLabel, x.NameLabel, x.ScoreLabel, x.PointsLabel, x.StatusLabel }
            .Select(label => label.text).Where(text => text != "")) + (x.Highlight.activeSelf ? " *" : "")).ToArray();
    }

    [Fact]
    public void TheWidgetShowsTheFriendsOnTheHoleFromTheServerAndOfflineOnlyMyRow()
    {
        string avatar = Path.Combine(_resources, "ann.png");
        File.WriteAllBytes(avatar, new byte[] { 1 });
        // Hole 1 has par 3. Ann's avatar is a local file URL, so the test can check that it loads.
        Post(Register("Ann", "file://" + avatar), 1, 3, 250);
        Post(Register("Bob"), 1, 4, 100);
        Post(WWWCache.Instance.LoginUserId, 1, 5, 0);
        // Cid has a row but no score.
        Post(Register("Cid"), 1, 0, 0);

        LeaderboardWidget widget = Show(1, 5);

        // Exactly one fetch ended, and it succeeded.
        Assert.Equal(new[] { RequestResult.Success }, _fetches);
        // My row, listed, shows the name the server holds for me.
        Assert.Equal(new[] { "1 Ann 0 250", "2 Bob +1 100", "3 LocalUser +2 0 *", "Cid Not started" }, Rows(widget));
        // Rows stand 60 units apart, going down from -94.
        Assert.Equal(new[] { -94f, -154f, -214f, -274f }, Items(widget).Select(x => x.transform.localPosition.y));
        // Waits until Ann's avatar has loaded from its file; Bob has no avatar and does not get
        // that texture.
        GameServerFixture.Pump(() => Items(widget)[0].AvatarTexture.material.mainTexture.name == "file://" + avatar);
        Assert.NotEqual("file://" + avatar, Items(widget)[1].AvatarTexture.material.mainTexture.name);

        Cheats.EnableStashboardDebug = true;
        Cheats.StashboardServerStatus = ServerStatus.Down;
        // With the status cheat reporting the server down, the course widget shows only my row and
        // sends no request, so one fetch result remains.
        LeaderboardWidget offline = Open(1, 5, true);
        Assert.Equal(new[] { "You In progress (18 holes) *" }, Rows(offline));
        Assert.Single(_fetches);
    }

    [Fact]
    public void RowsAreRankedBestFirstWithSharedRanksAndMyRowIsPlacedAgainstTheLastListedOne()
    {
        // Each of the four is registered on their own. Hole 2 has par 4.
        string ann = Register("Ann"), bob = Register("Bob"), cid = Register("Cid"), dan = Register("Dan");
        // Hole 2: I am not on the server; my 4 hits beat Eve, listed last without a score, and are sorted
        // in; a row without a score sorts last.
        Post(ann, 2, 3, 0);
        Post(bob, 2, 4, 100);
        Post(cid, 2, 4, 100);
        Post(dan, 2, 5, 0);
        Post(Register("Eve"), 2, 0, 0);
        LeaderboardWidget sorted = Show(2, 6);
        // Rows rank by hits, then by points. Bob and Cid, each with 4 hits and 100 points, share
        // rank 2, so the next rank is 4. My 4 hits with 0 points come after them, then Dan's 5,
        // then Eve, who has no score.
        Assert.Equal(new int?[] { 1, 2, 2, 4, 5, 6 }, sorted.PlayerSlots.Select(x => x.rank));
        // The order of Bob and Cid within their tie is not checked.
        Assert.Equal(new[] { "Ann", "You", "Dan", "Eve" }, sorted.PlayerSlots.Where((x, i) => i != 1 && i != 2).Select(x => x.name));
        // My 4 hits on par 4 show as 0.
        Assert.Equal("4 You 0 0 *", Rows(sorted)[3]);

        // Hole 3: my 5 hits tie the last listed.
        Post(ann, 3, 4, 100);
        Post(bob, 3, 5, 0);
        Assert.Equal(new[] { "1 Ann -1 100", "2 Bob 0 0", "2 You 0 0 *" }, Rows(Show(3, 3)));

        // Hole 4: my online 7 hits are below the two listed, among 5 players.
        Post(ann, 4, 3, 0);
        Post(bob, 4, 4, 0);
        Post(cid, 4, 5, 0);
        Post(dan, 4, 6, 0);
        Post(WWWCache.Instance.LoginUserId, 4, 7, 0);
        // With 3 slots only two rows are listed above mine, so my real rank of 5 among five
        // players has to be placed from them; the test accepts any rank from 3 to 5.
        LeaderboardWidget extrapolated = Show(4, 3);
        Assert.Equal(3, extrapolated.PlayerSlots.Count);
        Assert.InRange(extrapolated.MySlot.rank.Value, 3, 5);

        // Hole 5: no row listed above mine.
        Post(ann, 5, 3, 0);
        Assert.Equal(new[] { "1 You 0 0 *" }, Rows(Show(5, 1)));
    }

    [Fact]
    public void AnOutdatedAnswerIsIgnoredAFacebookLoginFetchesAgainAndALogoutRenamesMyRow()
    {
        Post(Register("Ann"), 6, 3, 0);
        // Open sends one request and the explicit call sends a second. One answer comes back as
        // Success and the other, outdated, as Failed, in no fixed order.
        LeaderboardWidget widget = Open(6);
        widget.RetrieveLeaderboardFromServer();
        GameServerFixture.Pump(() => _fetches.Count == 2);
        Assert.Equal(new[] { RequestResult.Success, RequestResult.Failed }.OrderBy(x => x), _fetches.OrderBy(x => x));
        // Ann's 3 hits on par 4 show as -1; my hole 6 has no stored hits, so my row shows Not
        // started.
        Assert.Equal(new[] { "1 Ann -1 0", "You Not started *" }, Rows(widget));

        FB.Logout();
        Environment.SetEnvironmentVariable("FB_USER_ID", "fb-eve");
        Environment.SetEnvironmentVariable("FB_USER_NAME", "Eve");
        // Logging in through the button fetches again, and my row takes the logged-in user's name.
        _button.SendMessage("OnClick");
        GameServerFixture.Pump(() => _fetches.Count == 3);
        Assert.Equal(new[] { "1 Ann -1 0", "Eve Not started *" }, Rows(widget));

        // A second click renames my row back to You at once, without waiting for a fetch.
        _button.SendMessage("OnClick");
        Assert.Equal(new[] { "1 Ann -1 0", "You Not started *" }, Rows(widget));
    }

    [Fact]
    public void AHoleWithoutStoredHitsTakesThemFromMyOnlineHoleScoreInTheSinglePlayerGameOnly()
    {
        // My online best on hole 7, which has no stored hits because index 6 is 0.
        Post(WWWCache.Instance.LoginUserId, 7, 6, 0);
        UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Daily;
        Show(7);
        // In the daily mode the online score is not copied into the stored hits.
        Assert.Equal(0, _score.LevelShots[6]);

        UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
        // The course's leaderboard, open on the hole, holds the course's hits, not the hole's.
        Post(WWWCache.Instance.LoginUserId, 7, 40, 0, true);
        Show(7, course: true);
        Assert.Equal(0, _score.LevelShots[6]);
        // In single player, the hole's leaderboard copies my 6 online hits into the stored best
        // for hole 7.
        Show(7);
        Assert.Equal(6, _score.LevelShots[6]);
    }

    [Fact]
    public void AnAnswerReachingAWidgetDestroyedBeforeItIsIgnoredAsOutdated()
    {
        Post(Register("Ann"), 8, 3, 0);
        // The widget is destroyed in the same frame it was opened, before the answer can arrive.
        UnityEngine.Object.Destroy(Open(8).gameObject);
        GameServerFixture.Pump(() => _fetches.Count == 1);
        // The late answer still raises the event, reported as Failed.
        Assert.Equal(new[] { RequestResult.Failed }, _fetches);
    }
}

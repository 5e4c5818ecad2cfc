/*
 * Tests support screens, Facebook deep-link rewards, push payloads that raise menu badges and
 * queue turn notices, and the feedback popup's queue, all against a game server fixture. The
 * constructor points the game at the fixture's URL and a fresh temp data folder through
 * environment variables, boots the service manager, leaves the map for the main menu if needed,
 * and runs 12 frames to drain notices queued at boot. Notices watches the feedback popup frame by
 * frame and is how the tests see what was shown. Dispose resets the loop, clears the variables and
 * deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Helpshift;
using UnityEngine;
using Xunit;

public class SupportTests : IClassFixture<GameServerFixture>, IDisposable
{
    /// <summary>
    /// A new folder per test instance, so a saved profile never carries into another test.
    /// </summary>
    private readonly string _data = Path.Combine(Path.GetTempPath(), "support-" + Guid.NewGuid().ToString("N"));

    public SupportTests(GameServerFixture server)
    {
        PlayerLoop.Reset();
        // Set before the service manager below is created; Dispose clears both again.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _data);
        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
        PlayerLoop.Frame();
        GameFlowService flow = UnityService<GameFlowService>.Instance;
        // Notices wait while on the map (see the map test below), so each test starts from the
        // main menu.
        if (flow.GetCurrentContextUid() == (uint)GameFlowContextGroup.ContextID.Map)
        {
            GoTo(GameFlowContextGroup.ContextID.Main);
        }
        // 12 frames of 2.5 simulated seconds each is 30 seconds, enough to show and clear notices
        // left over from boot.
        Notices(12);
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        Environment.SetEnvironmentVariable("FB_DEEP_LINK", null);
        if (Directory.Exists(_data))
            Directory.Delete(_data, true);
    }

    private static void GoTo(GameFlowContextGroup.ContextID id)
    {
        GameFlowService flow = UnityService<GameFlowService>.Instance;
        // The transition is requested from whatever context is current; the test fails if its
        // handle is not done within the run limit of 5.
        GameFlowSystem.TaskHandle handle = flow.RequestTransition(flow.GetCurrentContextUid(), (uint)id);
        Assert.True(PlayerLoop.RunUntil(() => handle.IsDone, 5));
    }

    // Runs frames of the given step, at least the given count and (the server answers in real time) until
    // the condition holds, and gives the notices the popup showed, in order.
    private static List<FeedbackMessage> Notices(int frames, float step = 2.5f, Predicate<List<FeedbackMessage>> until = null)
    {
        // Frames past the requested count run only while a condition is given, still false, and
        // less than 10 real seconds have passed.
        List<FeedbackMessage> shown = new List<FeedbackMessage>();
        Stopwatch watch = Stopwatch.StartNew();
        for (int i = 0; i < frames || (until != null && !until(shown) && watch.Elapsed < TimeSpan.FromSeconds(10)); i++)
        {
            PlayerLoop.Frame(step);
            // The 5 ms sleep happens only when waiting on a condition, giving the server's
            // real-time answers a chance to arrive.
            Thread.Sleep(until == null ? 0 : 5);
            FeedbackMessage message = FeedbackPopup.Instance.Message;
            // A message visible over several frames is recorded once, so the list keeps one entry
            // per notice in the order shown.
            if (message != null && !shown.Contains(message))
                shown.Add(message);
        }
        return shown;
    }

    [Fact]
    public void SupportScreensCarryTheirContactPolicyThePlayerAndItsMetadataAndTheirEndResumesTheMenuMusic()
    {
        // A fresh service makes the Helpshift object in this scene (the boot's went with the last test's scene).
        new MarketingServices().Start();
        HelpshiftManager support = HelpshiftManager.Instance;
        AudioSource music = new GameObject("Music").AddComponent<AudioSource>();
        // The sound is named MenuMusic in group Menu with this source; the assertion below expects
        // it playing once the support screens end.
        SoundController.Sound sound = new SoundController.Sound { Name = "MenuMusic", Group = "Menu", Source = music };
        new GameObject("Sounds").AddComponent<SoundController>().Sounds = new[] { sound };

        // Each contact policy is expected in the SDK's options as "never", "after_viewing_faqs"
        // and "always" in turn.
        support.ShowSingleFAQ("12", HelpshiftManager.ContactUs.Never);
        support.ShowFAQSection("7", HelpshiftManager.ContactUs.AfterViewingFAQ);
        support.ShowFAQs(HelpshiftManager.ContactUs.Always);
        support.ShowConversation("p-1", "Ann", "ann@example.com", false);

        HelpshiftSdk sdk = support.Support;
        // Only the last four shown screens are compared, so screens shown earlier, such as at
        // boot, do not matter.
        List<KeyValuePair<string, Dictionary<string, object>>> shown = sdk.Shown.GetRange(sdk.Shown.Count - 4, 4);
        Assert.Equal(new[] { "showSingleFAQ 12", "showFAQSection 7", "showFAQs", "showConversation" }, shown.ConvertAll(s => s.Key));
        Assert.Equal(new object[] { "never", "after_viewing_faqs", "always" }, shown.GetRange(0, 3).ConvertAll(s => s.Value["enableContactUs"]));
        Assert.Equal("p-1", sdk.UserIdentifier);
        Assert.Equal("Ann", sdk.UserName);
        Assert.Equal(AppSettingsBinding.GetSupportId(), sdk.MetaData["Support Id"]);
        Assert.True(music.isPlaying);

        // The SDK's crumbs are cleared directly so that only the one left here is checked; the
        // crumb text is formatted with its argument.
        sdk.clearBreadCrumbs();
        support.LeaveBreadCrumb("Visited {0}", "Map");
        Assert.Equal(new[] { "Visited Map" }, sdk.BreadCrumbs);
        support.ClearBreadCrumbs();
        Assert.Empty(sdk.BreadCrumbs);
    }

    [Fact]
    public void AResumeFetchesTheFacebookDeepLinkWhoseRewardIsDepositedOncePerLinkId()
    {
        PersistentManager persistent = UnityService<PersistentManager>.Instance;
        // Online saving is switched off first; the assertion below expects the reward to switch it
        // back on.
        persistent.Profile.EnableSaveOnline(false);
        int before = persistent.ProfileWallet.GetValue(WalletName.SoftCurrency);

        // A link paying 1250 with a new id; two pause-and-resume cycles with the same link must
        // deposit it only once.
        Environment.SetEnvironmentVariable("FB_DEEP_LINK", "pfg://reward_soft_currency/1250/" + Guid.NewGuid().ToString("N") + "?ref=mail");
        PlayerLoop.Pause(true);
        PlayerLoop.Pause(false);
        PlayerLoop.Pause(true);
        PlayerLoop.Pause(false);
        // A second link with a new id and an amount of 0 adds no coins and no second notice.
        Environment.SetEnvironmentVariable("FB_DEEP_LINK", "pfg://reward_soft_currency/0/" + Guid.NewGuid().ToString("N") + "?ref=mail");
        PlayerLoop.Pause(true);
        PlayerLoop.Pause(false);

        Assert.Equal(before + 1250, persistent.ProfileWallet.GetValue(WalletName.SoftCurrency));
        Assert.True(persistent.Profile.IsSaveOnlineEnabled);
        List<FeedbackMessage> notices = Notices(8);
        Assert.Single(notices);
        // The notice shows the amount with a thousands separator.
        Assert.Equal("You received 1,250 coins!", notices[0].MessageText);
    }

    /// <summary>
    /// Builds a next-turn push payload for a match with the given version, match id and opponent
    /// id, and an empty alert.
    /// </summary>
    private static Dictionary<string, object> Payload(string version, string matchId, string opponentId)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("event", "ovo");
        data.Add("action", "nextTurn");
        data.Add("version", version);
        data.Add("matchID", matchId);
        data.Add("opponentID", opponentId);
        data.Add("alert", string.Empty);
        return data;
    }

    [Fact]
    public void PushPayloadsCountBadgesAndShowOneNoticePerMatchWithTheOpponentTheServerGives()
    {
        // Creates a real player on the fixture server, so the turn notice can look up the
        // opponent's name and avatar.
        UpdatePlayerInfoRequest create = new UpdatePlayerInfoRequest();
        create.SetupRequest(new WWWPlayer.Player { Name = "Bob", AvatarImageUrl = "http://avatars/bob.png" });
        UnityService<WWWManager>.Instance.Commit(create);
        GameServerFixture.Pump(() => create.ResponsePlayer != null);
        string bob = create.ResponsePlayer.Id;
        MenuBadgeManager badges = UnityService<MenuBadgeManager>.Instance;
        List<int> counts = new List<int>();
        Action<BadgeCategory, int> changed = (category, count) => counts.Add(count);
        badges.OnBadgeCountChanged += changed;
        int before = badges.BadgeCounts[BadgeCategory.OneVSOne];
        string first = Guid.NewGuid().ToString("N"), second = Guid.NewGuid().ToString("N");

        // One local trigger then three parsed payloads, the second an exact repeat of the first;
        // the second match arrives with version 1.01.
        badges.TriggerOVONextTurn(bob, "local");
        badges.Dispatcher.Parse(Payload("1.0", first, bob));
        badges.Dispatcher.Parse(Payload("1.0", first, bob));
        badges.Dispatcher.Parse(Payload("1.01", second, bob));
        badges.OnBadgeCountChanged -= changed;

        Assert.Equal(new[] { before }, counts);
        Assert.Equal(before + 3, badges.BadgeCounts[BadgeCategory.OneVSOne]);
        // Only the second match is left in the my-turn state; the first match ends with no state.
        Assert.Equal(TurnBasedMatchManager.MatchState.None, TurnNotifier.Instance.GetMatchState(first));
        Assert.Equal(TurnBasedMatchManager.MatchState.MyTurn, TurnNotifier.Instance.GetMatchState(second));
        Predicate<FeedbackMessage> turn = n => n.MessageText == "It's your turn to play against Bob!";
        // Waits until two turn notices were seen or 10 real seconds pass, then six more frames
        // catch any extra notice.
        List<FeedbackMessage> notices = Notices(8, 2.5f, shown => shown.FindAll(turn).Count >= 2);
        notices.AddRange(Notices(6));
        List<FeedbackMessage> turns = notices.FindAll(turn);
        Assert.Equal(2, turns.Count);
        Assert.All(turns, n => Assert.Equal(FeedbackType.VersusGameYourTurn, n.Type));
        Assert.All(turns, n => Assert.Equal("http://avatars/bob.png", n.OpponentAvatarImageUrl));
        Assert.Equal(bob, turns[0].OpponentPlayerId);
    }

    [Fact]
    public void NoticesWaitWhileOnTheMapThenShowOneAtATimeForFourSeconds()
    {
        FeedbackManager feedback = UnityService<FeedbackManager>.Instance;
        GoTo(GameFlowContextGroup.ContextID.Map);
        feedback.AddPushNotificationFeedback("first");
        feedback.AddPushNotificationFeedback("second");
        // 4 frames of 2.5 seconds keep the notices on the map for 10 simulated seconds without
        // showing them.
        PlayerLoop.Run(4, 2.5f);
        Assert.False(FeedbackPopup.Instance.IsShowing());

        GoTo(GameFlowContextGroup.ContextID.Main);
        List<string> seen = new List<string>();
        // 24 frames of half a second cover 12 seconds; "first" must be visible in 7 to 9 of them,
        // that is 3.5 to 4.5 seconds.
        for (int i = 0; i < 24; i++)
        {
            PlayerLoop.Frame(0.5f);
            seen.Add(FeedbackPopup.Instance.MessageLabel.text);
        }
        int shownFor = seen.FindAll(text => text == "first").Count;
        Assert.InRange(shownFor * 0.5f, 3.5f, 4.5f);
        Assert.True(seen.LastIndexOf("first") < seen.IndexOf("second"));
    }

    [Fact]
    public void EachKindOfNoticeIsQueuedWithItsTypeAndAnAchievementOnlyOnce()
    {
        FeedbackManager feedback = UnityService<FeedbackManager>.Instance;
        AchievementHandler.LocalAchievementRecord achievement = UnityService<AchievementHandler>.Instance.GetAchievementByIdentifier("PlayFriendly1");
        // Progress and the shown-reward record are reset, so this achievement can earn and show
        // its notice in this run.
        achievement.Progress = 0;
        UnityService<PersistentManager>.Instance.ProfileAchievementStats.RewardFeedbackShown.Remove("PlayFriendly1");
        // The gear notices take their names from the club and ball configs, which load from the
        // server.
        GameServerFixture.Pump(() => ClubConfig.Instance.IsLoaded() && BallConfig.Instance.IsLoaded());
        ItemInfo item = new ItemInfo();

        // The achievement is both incremented and force-handled, yet only one achievement notice
        // is expected.
        UnityService<AchievementHandler>.Instance.IncrementAchievement("PlayFriendly1", 1);
        feedback.ForceHandleAchievementEarned("PlayFriendly1");
        // This gear check yields two gear notices, a driver and a ball, in that order.
        feedback.CheckNewGearAvailability(10, 10);
        feedback.CheckNewClubhouseAvailability(10, 10);
        feedback.AddFriendlyMatchCompleteFeedback(new WWWPlayer.Player { Id = "b-1", Name = "Bob" }, 2);
        feedback.AddNewUnlockItemFeedback(item);

        // 16 frames of 2.5 seconds give 40 simulated seconds for the six notices to show one at a
        // time.
        List<FeedbackMessage> notices = Notices(16);
        Assert.Equal(new[] { FeedbackType.AchievementEarned, FeedbackType.NewGearAvailable, FeedbackType.NewGearAvailable, FeedbackType.NewClubhouseAvailable, FeedbackType.VersusGameEnd, FeedbackType.UnlockItem },
            notices.ConvertAll(n => n.Type));
        Assert.Equal(new object[] { "First friendly match played", 100 }, new object[] { notices[0].MessageText, notices[0].RewardAmount });
        Assert.Equal(new[] { "New gear available: Driver 2", "New gear available: Distance Ball 1" }, new[] { notices[1].MessageText, notices[2].MessageText });
        Assert.Equal("club_driver_2", notices[1].GearDetailSpriteName);
        Assert.Equal("You lost against Bob!", notices[4].MessageText);
        Assert.Same(item, notices[5].UnlockItemInfo);
    }
}

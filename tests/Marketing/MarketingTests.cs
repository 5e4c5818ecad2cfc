/*
 * Checks what MarketingServices sends to its analytics loggers when its Log methods are called.
 * The constructor boots the service manager with a temporary persistent data path and takes the
 * shared MarketingServices instance. It records how many Swrve events and Helpshift breadcrumbs
 * exist already, so Sent, Params and the breadcrumb checks see only what the current test adds. It
 * also resets the queued menu events and collects Unity log lines, which the SDK objects print, so
 * the order across loggers can be checked. Dispose resets menu events, FTUE and daily state, and
 * deletes the temporary directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ChartboostSDK;
using Helpshift;
using UnityEngine;
using Xunit;

/// <summary>
/// Analytics as the started program sends them: MarketingServices started by the UnityServiceManager, its
/// loggers (Swrve, Helpshift breadcrumbs, GameAnalytics) and the SDK stand-ins, which keep and print what
/// they are sent.
/// </summary>
public class MarketingTests : IDisposable
{
    /// <summary>
    /// A fresh directory per test instance. The "N" format gives a GUID without hyphens.
    /// </summary>
    private readonly string _data = Path.Combine(Path.GetTempPath(), "marketing-" + Guid.NewGuid().ToString("N"));
    private readonly List<string> _log = new List<string>();
    private readonly MarketingServices _marketing;
    private readonly SwrveSDK _sdk;
    /// <summary>
    /// Number of Swrve events sent before this test. Sent and Params skip that many.
    /// </summary>
    private readonly int _mark;
    private readonly int _crumbs;

    public MarketingTests()
    {
        PlayerLoop.Reset();
        // Set before the services start, so profile files such as FtueProgress.xml are written
        // under _data.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _data);
        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
        PlayerLoop.Frame();
        // The service is one for the whole test run: whichever test boots first starts it.
        _marketing = UnityService<MarketingServices>.Instance;
        _sdk = _marketing.SwrveService.SDK;
        _mark = _sdk.Events.Count;
        _crumbs = HelpshiftSdk.getInstance().BreadCrumbs.Count;
        // Clears menu events that an earlier test may have queued for any location, so
        // LogMenuEvent results depend only on the current test.
        ResetMenuEvents();
        // Registered after the boot frame, so _log holds only lines printed during the test body.
        Application.RegisterLogCallback((line, stack, type) => _log.Add(line));
    }

    public void Dispose()
    {
        ResetMenuEvents();
        NFtueManager.Instance.InFtue = false;
        UnityService<DailyManager>.Instance.CurrentDaily = null;
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        if (Directory.Exists(_data))
            Directory.Delete(_data, true);
    }

    private void ResetMenuEvents()
    {
        foreach (MenuEventLocation location in Enum.GetValues(typeof(MenuEventLocation)))
            _marketing.ResetMenuEvents(location);
    }

    private static PlayerStats Stats
    {
        get { return UnityService<PersistentManager>.Instance.ProfilePlayerStats; }
    }

    private List<string> Sent()
    {
        // Ids of the events added by this test, in send order.
        return _sdk.Events.Skip(_mark).Select(e => e.Key).ToList();
    }

    private Dictionary<string, string> Params(string eventId)
    {
        // Parameters of the latest event with this id. Where an id repeats, the earlier ones are
        // ignored.
        return _sdk.Events.Skip(_mark).Last(e => e.Key == eventId).Value;
    }

    [Fact]
    public void StartBootsTheSdksInOrderThenSendsTheNetworkTypeToEachLogger()
    {
        // A separate instance from the shared one. Its own SDK starts with no events, so
        // Assert.Single can see the one network event.
        MarketingServices marketing = new MarketingServices();
        marketing.Start();

        SwrveSDK sdk = marketing.SwrveService.SDK;
        Assert.Same(UnityServiceManager.Instance.transform, marketing.SwrveService.transform.parent);
        Assert.NotEmpty(UnityServiceManager.Instance.GetComponentsInChildren<Chartboost>());
        Assert.Equal(sdk.UserId, AppsFlyer.CustomerUserId);
        Assert.Equal(sdk.UserId, GA.SettingsGA.CustomUserID);
        Assert.Equal("YOUR_GA_GAME_KEY", GA.API.Submit.GameKey);
        Assert.Equal("YOUR_GA_SECRET_KEY", GA.API.Submit.SecretKey);
        Assert.Equal("HelpshiftManager", HelpshiftSdk.getInstance().InstallConfig["unityGameObject"]);
        // The key includes a trailing space, and lookups must use it exactly.
        Assert.Equal("Wi-fi", sdk.UserAttributes["Network "]);
        Assert.Equal("network.connection_type.Wi-fi", Assert.Single(sdk.Events).Key);
        Assert.Equal("network.connection_type.Wi-fi", HelpshiftSdk.getInstance().BreadCrumbs.Last());
        // The whole print sequence: the AppsFlyer launch first, then Swrve's attribute update and
        // event, then the GameAnalytics design event. Helpshift breadcrumbs leave no log line.
        Assert.Equal(new[]
        {
            "AppsFlyer trackAppLaunch",
            "Swrve user update {Network =Wi-fi}",
            "Swrve event network.connection_type.Wi-fi",
            "GameAnalytics Design {CustomEvent=network.connection_type.Wi-fi}",
        }, _log);
    }

    [Fact]
    public void TheStoreAndPurchaseFunnelReachesSwrveHelpshiftGameAnalyticsAndAppsFlyer()
    {
        // 120 soft currency becomes the store-enter parameter "120".
        UnityService<PersistentManager>.Instance.ProfileWallet.FindWallet(WalletName.SoftCurrency).Value = 120;
        _marketing.LogIAPStoreEnter();
        _marketing.LogIAPCompleted("USD", "2", "unknown_pack", 1, "receipt", "signature", "detail");
        _marketing.LogPurchase("SoftCurrency", 300, "Standard", 1);

        // Entering the store also sends a ui.visit for the IAP menu. One completed IAP sends both
        // the raw iap event and the all_items purchase event.
        Assert.Equal(new[] { "monetization.store.enter", "ui.visit", "iap", "monetization.store.complete_purchase.all_items", "purchase" }, Sent());
        Assert.Equal("120", Params("monetization.store.enter")["Soft Currency Remaining"]);
        Assert.Equal("IAP", Params("ui.visit")["Menu's name"]);
        Assert.Equal(new Dictionary<string, string> { { "product_id", "unknown_pack" }, { "price", "2" }, { "currency", "USD" }, { "purchase_data", "receipt" }, { "signature", "signature" } }, Params("iap"));
        Assert.Equal("unknown_pack", Params("monetization.store.complete_purchase.all_items")["Pack Id"]);
        Assert.Equal(new Dictionary<string, string> { { "item", "Standard" }, { "currency", "SoftCurrency" }, { "cost", "300" }, { "quantity", "1" } }, Params("purchase"));
        Assert.Equal(new[] { "trackEvent", "purchase", "2" }, AppsFlyer.Sent.Last());
        Assert.Equal("USD", AppsFlyer.CurrencyCode);
        // For the iap and purchase events, Helpshift gets a sentence instead of the event id.
        Assert.Equal(new[]
        {
            "monetization.store.enter", "ui.visit", "Purchased 1 unknown_pack at price of 2 USD",
            "monetization.store.complete_purchase.all_items", "Purchased 1 Standard with 300 coins in SoftCurrency",
        }, HelpshiftSdk.getInstance().BreadCrumbs.Skip(_crumbs));
        // The soft-currency purchase is the last GameAnalytics item, in the Business category,
        // with amount 300.
        GA_Queue.Item purchase = GA_Queue.Items.Last();
        Assert.Equal(GA_Submit.CategoryType.Business, purchase.Category);
        Assert.Equal("Purchase", purchase.Parameters["CustomEvent"]);
        Assert.Equal("Standard", purchase.Parameters["ItemId"]);
        Assert.Equal("300", purchase.Parameters["ItemAmount"]);
        // Each printing logger once, in registration order: Swrve, (Helpshift,) GameAnalytics.
        string[] printed = _log.Where(l => l.StartsWith("Swrve event purchase ") || l.Contains("CustomEvent=Purchase")).ToArray();
        Assert.Equal(2, printed.Length);
        Assert.StartsWith("Swrve", printed[0]);
        Assert.StartsWith("GameAnalytics Business", printed[1]);
    }

    [Fact]
    public void AnFtueStepIsLoggedOncePerProfileAndOnlyDuringTheFtue()
    {
        FtueProgress ftue = UnityService<PersistentManager>.Instance.ProfileFtue;
        // Both funnel steps are marked not yet logged. A step is sent only while InFtue is true,
        // and only once per profile.
        ftue.SwrveEvents["FTUELoading"] = false;
        ftue.SwrveEvents["FTUETapCareer"] = false;

        Assert.False(_marketing.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUETapCareer));
        NFtueManager.Instance.InFtue = true;
        Assert.True(_marketing.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUELoading));
        Assert.False(_marketing.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUELoading));
        // LogFtue sends the given id directly, with no once-only check.
        _marketing.LogFtue("gameplay.tutorial.3_pull_back");

        Assert.Equal(new[] { "gameplay.tutorial.1_loading", "gameplay.tutorial.3_pull_back" }, Sent());
        // One frame lets the profile save, after which the stored FTUE file records FTUELoading.
        PlayerLoop.Frame();
        Assert.Contains("FTUELoading", File.ReadAllText(Directory.GetFiles(_data, "FtueProgress.xml", SearchOption.AllDirectories).Single()));
    }

    [Fact]
    public void LevelGameAndScoreEventsAreNamedFromTheProfileAndTheCurrentHole()
    {
        // Joined today, so a first play of level 999 also sends the first-day event.
        Stats.JoinDate = DateTime.Now;
        TransientDataManager transient = UnityService<TransientDataManager>.Instance;
        // The current level and mode are restored after logging, because the transient service is
        // shared with later tests.
        LevelInfo level = transient.CurrentLevelInfo;
        TransientDataManager.GameMode mode = transient.CurrentGameMode;
        // Wind force 7.6 is reported as "7".
        transient.CurrentLevelInfo = new LevelInfo { WindForce = 7.6f };
        transient.CurrentGameMode = TransientDataManager.GameMode.Versus;
        transient.CurrentVersusMode = TransientDataManager.VersusMode.Friendly;

        _marketing.LogLevelStarted(999);
        _marketing.LogScore(999, ScoreManager.Score.Birdie);
        // A triple bogey falls under more_than_bogey, while a birdie has its own event.
        _marketing.LogScore(999, ScoreManager.Score.TripleBogey);
        _marketing.LogGamePlayed();
        transient.CurrentLevelInfo = level;
        transient.CurrentGameMode = mode;

        Assert.Equal(new[]
        {
            "gameplay.level.begin", "gameplay.level.first_played", "gameplay.level.first_played_during_1st_day",
            "gameplay.score.birdie", "gameplay.score.more_than_bogey", "gameplay.game_played",
        }, Sent());
        Assert.Equal(new Dictionary<string, string> { { "Level Number", "999" }, { "Wind Velocity", "7" }, { "Tee Distance", "Short" } }, Params("gameplay.score.birdie"));
        Assert.Equal("Friendly", Params("gameplay.game_played")["Game Mode"]);
    }

    [Fact]
    public void DailyEventsNameTheDayAndThePart()
    {
        Stats.DailyPlayed = 4;
        // A new Daily with default fields, so the start event is named with the default day value.
        UnityService<DailyManager>.Instance.CurrentDaily = new WWWPlayer.Daily();

        _marketing.LogDailyStarted();
        _marketing.LogDailySubPartStarted(3);
        _marketing.LogDailySubPartCompleted(4);

        Assert.Equal(new[] { "gameplay.daily_start." + default(DailyWeekTable.Day), "gameplay.daily.start_part_3", "gameplay.daily.complete_part_4" }, Sent());
        Assert.Equal("4", Params(Sent()[0])["Dailies Played"]);
    }

    [Fact]
    public void RankedBettingAndFriendlyEventsFollowTheStoredCounts()
    {
        // Two betting payments, 600 then 650, give a single betting event in the sent list.
        _marketing.LogBettingGamePaid(600);
        _marketing.LogBettingGamePaid(650);
        // An aborted count of 1 sends aborted_first_time, and 2 sends aborted. The latter carries
        // the count, the detail, the device model and the connectivity type.
        Stats.RankedGamesAborted = 1;
        _marketing.LogRankedGameAborted("quit");
        Stats.RankedGamesAborted = 2;
        _marketing.LogRankedGameAborted("quit");
        _marketing.LogFriendlyGameCompleted();
        Stats.RankLevel = 5;
        _marketing.LogRankLevelChanged();

        Assert.Equal(new[]
        {
            "gameplay.betting.6_VIP_Highland_Cup", "gameplay.rank_mode.aborted_first_time", "gameplay.rank_mode.aborted",
            "gameplay.friendly_mode.complete", "gameplay.rank_mode.rank_level_changed",
        }, Sent());
        Assert.Equal(new Dictionary<string, string>
        {
            { "ranked_game_aborted_count", "2" }, { "ranked_game_aborted_detail", "quit" },
            { "device_type", SystemInfo.deviceModel }, { "connectivity_type", "Wi-fi" },
        }, Params("gameplay.rank_mode.aborted"));
        Assert.Empty(Params("gameplay.friendly_mode.complete"));
        Assert.Equal("2", _sdk.UserAttributes["Ranked Games Aborted"]);
        // The Rank Level attribute update is printed before the event that carries the same value.
        Assert.True(_log.IndexOf("Swrve user update {Rank Level=5}") < _log.IndexOf("Swrve event gameplay.rank_mode.rank_level_changed {Rank Level=5}"));
    }

    [Fact]
    public void PowerUpUseAndPurchaseSetTheItemAttributes()
    {
        PowerUpStatistics stats = Stats.PowerUpStat;
        stats.Sets.Clear();
        // One Mulligan set: used 3 (1 in dailies), purchased 2, 1 soft-currency pack. With 4 in
        // the inventory, these numbers are the expected attributes.
        stats.Sets.Add(new PowerUpStatistics.SetData { Type = PowerUpType.Mulligan, Used = 3, UsedInDaily = 1, Purchased = 2, PurchasedSCPacks = 1 });
        UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.Quantities[(int)PowerUpType.Mulligan] = 4;

        _marketing.LogPowerUpUsed(PowerUpType.Mulligan);
        // Passing true sends both purchase events but leaves purchasedSCPacks unset. The call with
        // false sets it to 1.
        _marketing.LogPowerUpPurchased(PowerUpType.Mulligan, true);
        Assert.False(_sdk.UserAttributes.ContainsKey("item.Mulligan.purchasedSCPacks"));
        _marketing.LogPowerUpPurchased(PowerUpType.Mulligan, false);

        Assert.Equal(new[] { "usage.power_up", "Swrve.purchase.powerup_pack", "item.power_up.bought", "Swrve.purchase.powerup_pack", "item.power_up.bought" }, Sent());
        Assert.Equal("Mulligan", Params("usage.power_up")["Name"]);
        Assert.Equal("2", Params("item.power_up.bought")["# PowerUps Individual Bought"]);
        Assert.Equal("3", _sdk.UserAttributes["item.Mulligan.used"]);
        Assert.Equal("1", _sdk.UserAttributes["item.Mulligan.used.daily"]);
        Assert.Equal("1", _sdk.UserAttributes["item.all_power_ups.used_types"]);
        Assert.Equal("4", _sdk.UserAttributes["item.Mulligan.remaining"]);
        Assert.Equal("1", _sdk.UserAttributes["item.Mulligan.purchasedSCPacks"]);
    }

    [Fact]
    public void SocialAndLoginAnalyticsReportTheAccountsAndTheLastLogin()
    {
        LogInManager.LoginStatistics login = LogInManager.Instance.LoginStats;
        login.EndPoint = "ServerLogin";
        login.FacebookStep = "Skipped";
        // LoginStart is 12.5 s before LoginEnd, reported as "12". LoginEnd is 3 s ago, and
        // Facebook duration reads "3".
        login.LoginEnd = DateTime.Now.AddSeconds(-3);
        login.LoginStart = login.LoginEnd.AddSeconds(-12.5);

        // A birth year 30 years back gives the Age attribute "30".
        _marketing.LogFBBirthday(DateTime.Now.Year - 30);
        _marketing.LogExternalProvider(true);
        _marketing.LogMirrorProvider();
        _marketing.LogGooglePlayButtonClick();
        _marketing.LogLoginResult();

        Assert.Equal("30", _sdk.UserAttributes["Age "]);
        Assert.Equal("GooglePlay", _sdk.UserAttributes["login.external_provider"]);
        Assert.Equal(LoginCache.ActiveAccountProvider.ToString(), _sdk.UserAttributes["login.mirror_provider"]);
        Assert.Equal(new[] { "social.google_play.click", "sellaria.login" }, Sent());
        Assert.Equal(new Dictionary<string, string> { { "End Point", "ServerLogin" }, { "Login Duration", "12" }, { "Facebook Step", "Skipped" }, { "Facebook duration", "3" } }, Params("sellaria.login"));
    }

    [Fact]
    public void SessionRetentionLoadingAndDeviceEventsAreSent()
    {
        Stats.GameSessions = 6;
        // Joined two days ago, so Retention reports Days_Since_Install "2".
        Stats.JoinDate = DateTime.Now.AddDays(-2);

        _marketing.LogGameSession();
        _marketing.LogDaysSinceJoined();
        // The same loading step is logged as its first-time event when the flag is true, and as
        // the general event when it is false.
        _marketing.LogLoadingStep(LoadingStatistics.LoadingSteps.ShowLoadingTooSlowPopup, true);
        _marketing.LogLoadingStep(LoadingStatistics.LoadingSteps.ShowLoadingTooSlowPopup, false);
        // Device info sends the first-session event, and queues a GameAnalytics item, both with
        // the bundle version.
        _marketing.LogDeviceInfo();

        Assert.Equal("6", _sdk.UserAttributes["Sessions "]);
        Assert.Equal(new[] { "Retention", "sellaria.first_time_taking_a_while_pop_up", "sellaria.taking_a_while_pop_up", "usage.device.first_session" }, Sent());
        Assert.Equal("2", Params("Retention")["Days_Since_Install"]);
        Assert.Equal("Wi-fi", Params("sellaria.taking_a_while_pop_up")["connectivity_type"]);
        Assert.Equal(BundleVersionBindings.GetVersion(), Params("usage.device.first_session")["game_version"]);
        Assert.Equal(BundleVersionBindings.GetVersion(), GA_Queue.Items.Last().Parameters["GameVersion"]);
    }

    [Fact]
    public void AMenuVisitLogsTheUpgradeThenTheQueuedEventThenTheVisitCount()
    {
        // The first main-menu visit on this app version sends the new-version event and count.1,
        // and stores the version in PlayerPrefs. Repeating count 1 sends nothing.
        _marketing.LogMenuEvent(MenuEventLocation.MainMenu, 1);
        _marketing.LogMenuEvent(MenuEventLocation.MainMenu, 1);
        _marketing.LogMenuEvent(MenuEventLocation.MapMenu, 1);
        // The two level completions are sent now and also queued for the map: the map visit with
        // count 7 sends one queued event, and count 10 sends count.5n.
        _marketing.LogLevelCompleted(3);
        _marketing.LogLevelCompleted(4);
        PurchaseProduct.Instance.SetPendingSwrvePurchase("soft_currency_small");
        _marketing.LogMenuEvent(MenuEventLocation.MainMenu, 2);
        PurchaseProduct.Instance.SetPendingSwrvePurchase(string.Empty);
        _marketing.LogMenuEvent(MenuEventLocation.MainMenu, 7);
        _marketing.LogMenuEvent(MenuEventLocation.MapMenu, 7);
        _marketing.LogMenuEvent(MenuEventLocation.MapMenu, 10);

        Assert.Equal(BundleVersionBindings.GetVersion(), PlayerPrefs.GetString("AppVersionAtLastVisitMainMenu", string.Empty));
        Assert.Equal(new[]
        {
            "ui.visit.main_menu.new", "gameplay.rank_mode.rank_level_changed", "ui.visit.main_menu.count.1", "ui.visit.map.new",
            "gameplay.level.complete", "gameplay.level.complete", "ui.visit.map.event.gameplay.level.complete", "ui.visit.map.count.5n",
        }, Sent());
        Assert.Equal("False", _sdk.UserAttributes["In FTUE"]);
        // After the map visits, the MapMenu queue holds no event.
        Assert.False(_marketing.HasMenuEvent(MenuEventLocation.MapMenu));
    }
}

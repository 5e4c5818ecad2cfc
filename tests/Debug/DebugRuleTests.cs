/*
 * Checks three game rules through the services that DebugScene starts: a daily's best result and
 * reward payouts, when the daily reminder fires under an overridden server time, and the order in
 * which bonus jobs are handed out. Each test drives a service directly and reads back state kept
 * in the profile or in the service, so the static cheats a test sets are put back in Dispose.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>
/// The rules the pages' jobs rest on: a daily's best result and its rewards, the daily reminder, the
/// order bonus jobs come in.
/// </summary>
public class DebugRuleTests : DebugScene
{
    /// <summary>
    /// The reminder test sets both cheats; they are static, so they are cleared before the base
    /// teardown to keep them from reaching later tests.
    /// </summary>
    public override void Dispose()
    {
        Cheats.EnableFastDailyNotify = false;
        Cheats.ServerTimeOverride = null;
        base.Dispose();
    }

    [Fact]
    public void ADailyKeepsItsBestResultAndPaysEachRewardLineOnceUpToItsObjectives()
    {
        WWWPlayer.Daily daily = UnityService<DailyManager>.Instance.Dailies[2];
        Wallet wallet = UnityService<PersistentManager>.Instance.ProfileWallet;
        int money = wallet.GetValue(WalletName.SoftCurrency);
        // The three arguments come back as score, points and objectives, as the assertion below
        // shows. The second run (5, 100, 3) leaves the stored best at (2, 300, 2).
        daily.SetAllHoleHasCompleted(2, 300, 2);
        daily.ProcessDailyRewards();
        daily.SetAllHoleHasCompleted(5, 100, 3);
        daily.ProcessDailyRewards();
        Assert.Equal(new[] { 2, 300, 2 }, new[] { daily.BestPlayerScore, daily.BestPlayerPoint, daily.BestPlayerObjectives });
        // After the first two runs the wallet has gained 450 (150 + 300).
        Assert.Equal(money + 150 + 300, wallet.GetValue(WalletName.SoftCurrency));
        daily.SetAllHoleHasCompleted(1, 400, 3);
        daily.ProcessDailyRewards();
        Assert.Equal(new[] { 0, 1, 2 }, daily.RewardsAcquiredtIndex);
        Assert.Equal(money + 150 + 300 + 450, wallet.GetValue(WalletName.SoftCurrency));
    }

    [Fact]
    public void TheDailyReminderComesNextDayOrInAMinuteWhenFastAndRaisesTheMapBadge()
    {
        DailyManager dailies = UnityService<DailyManager>.Instance;
        ScheduledNotification notifications = UnityService<ScheduledNotification>.Instance;
        DateTime now = new DateTime(2026, 3, 4, 10, 0, 0);
        Cheats.ServerTimeOverride = now;
        // Notices left by earlier work are cleared so the empty check below only sees this
        // schedule.
        notifications.Unread.Clear();
        dailies.ScheduleDailyNotification();
        Cheats.ServerTimeOverride = now.AddHours(13);
        dailies.Update();
        // Scheduled at 10:00, nothing is due at 23:00, thirteen hours later; at midnight the next
        // day the map notice is unread.
        Assert.Empty(notifications.Unread);
        Cheats.ServerTimeOverride = now.AddHours(14);
        dailies.Update();
        Assert.Contains("DailyMap", notifications.Unread);

        notifications.Unread.Clear();
        Cheats.EnableFastDailyNotify = true;
        // With fast notify, a schedule made at midnight is due one minute later.
        dailies.ScheduleDailyNotification();
        Cheats.ServerTimeOverride = now.AddHours(14).AddMinutes(1);
        dailies.Update();
        Assert.Contains("DailyMap", notifications.Unread);
    }

    [Fact]
    public void TutorialJobsComeOneAtATimeInOrderThenOneJobADay()
    {
        BonusJobsManager jobs = UnityService<BonusJobsManager>.Instance;
        PlayerStats stats = UnityService<PersistentManager>.Instance.ProfilePlayerStats;
        stats.BonusJobItemsList.Clear();
        stats.CurrentFTUEJobIndex = 0;
        jobs.CheckJobsAtBootTime();
        // A second boot check with the first tutorial job still open adds nothing.
        jobs.CheckJobsAtBootTime();
        Assert.Equal(new[] { "id_job_ftue_first_hole" }, stats.BonusJobItemsList.Select(x => x.Info.Description));
        stats.BonusJobItemsList[0].SetStatus(BonusJobItem.JobStatus.Completed);
        jobs.CheckJobsAtBootTime();
        Assert.Equal(new[] { "id_job_ftue_powerup" }, stats.BonusJobItemsList.Select(x => x.Info.Description));
        stats.BonusJobItemsList[0].SetStatus(BonusJobItem.JobStatus.Completed);
        jobs.CheckJobsAtBootTime();
        // After both tutorial jobs, two boot checks leave exactly one ordinary job dated today,
        // and the tutorial index stands at 2.
        jobs.CheckJobsAtBootTime();
        Assert.Single(stats.BonusJobItemsList);
        Assert.DoesNotContain("ftue", stats.BonusJobItemsList[0].Info.Description);
        Assert.Equal(DateTime.Now.Date, stats.BonusJobItemsList[0].StartDate);
        Assert.Equal(2, stats.CurrentFTUEJobIndex);
    }
}

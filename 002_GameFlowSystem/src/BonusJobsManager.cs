using System;
using System.Collections.Generic;

/// <summary>
/// Gives the player bonus jobs and checks them after games.
/// </summary>
public class BonusJobsManager : UnityService<BonusJobsManager>
{
    public static int FtueJobCount
    {
        get { return ConfigPattern<BonusJobsDataConfig, BonusJobsConfig>.Instance.Config.FtueJobCount; }
    }

    public event Action OnPopupSequenceCompleted;

    private List<BonusJobItem> _completedJobs = new List<BonusJobItem>();

    public void AddNewBonusJob(BonusJobInfo bonusJobInfo, DateTime startDate)
    {
        BonusJobItem item = new BonusJobItem();
        item.Info = bonusJobInfo;
        item.StartDate = startDate;
        UnityService<PersistentManager>.Instance.ProfilePlayerStats.BonusJobItemsList.Add(item);
    }

    /// <summary>
    /// Gives today a job drawn from the ones after the tutorial's that the player does not hold.
    /// </summary>
    public void ForceAddingNewRandomBonusJob()
    {
        List<BonusJobInfo> infos = ConfigPattern<BonusJobsDataConfig, BonusJobsConfig>.Instance.BonusJobInfoList;
        List<BonusJobItem> jobs = UnityService<PersistentManager>.Instance.ProfilePlayerStats.BonusJobItemsList;
        List<BonusJobInfo> free = infos.GetRange(FtueJobCount, infos.Count - FtueJobCount).FindAll(x => !jobs.Exists(j => j.Info.Description == x.Description));
        if (free.Count > 0)
        {
            AddNewBonusJob(free[UnityEngine.Random.Range(0, free.Count)], Today());
        }
    }

    /// <summary>
    /// Completed jobs leave the player's list. The tutorial jobs then come one at a time, in order;
    /// after them, a new job each day.
    /// </summary>
    public void CheckJobsAtBootTime()
    {
        PlayerStats stats = UnityService<PersistentManager>.Instance.ProfilePlayerStats;
        stats.BonusJobItemsList.RemoveAll(x => x.Status == BonusJobItem.JobStatus.Completed);
        if (stats.CurrentFTUEJobIndex < FtueJobCount)
        {
            if (stats.BonusJobItemsList.Count == 0)
            {
                AddNewBonusJob(ConfigPattern<BonusJobsDataConfig, BonusJobsConfig>.Instance.BonusJobInfoList[stats.CurrentFTUEJobIndex], Today());
                stats.CurrentFTUEJobIndex++;
            }
        }
        else if (!stats.BonusJobItemsList.Exists(x => x.StartDate == Today()))
        {
            ForceAddingNewRandomBonusJob();
        }
        UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
    }

    private static DateTime Today()
    {
        return (WWWCache.Instance.IsServerTimeValid ? WWWCache.Instance.GetServerTime() : DateTime.Now).Date;
    }

    /// <summary>
    /// Takes the jobs completed by the game just played, to be announced by the popup sequence.
    /// </summary>
    public void CheckEndOfGameResult()
    {
        _completedJobs = UnityService<PersistentManager>.Instance.ProfilePlayerStats.BonusJobItemsList.FindAll(x => x.Status == BonusJobItem.JobStatus.Completed);
    }

    /// <summary>
    /// Announces each completed job in a popup, one after the other, takes it off the player's jobs, and
    /// then raises OnPopupSequenceCompleted (at once when there is none).
    /// </summary>
    public void CheckForBonusJobsPopupGameResult()
    {
        if (_completedJobs.Count == 0)
        {
            if (OnPopupSequenceCompleted != null)
            {
                OnPopupSequenceCompleted();
            }
            return;
        }

        BonusJobItem job = _completedJobs[0];
        _completedJobs.RemoveAt(0);
        UnityService<PersistentManager>.Instance.ProfilePlayerStats.BonusJobItemsList.Remove(job);
        MessagePopup.Instance.Show(Localization.instance.Get(job.Info.Description), Localization.instance.Get("id_common_ok"), (index, text) => CheckForBonusJobsPopupGameResult());
    }
}

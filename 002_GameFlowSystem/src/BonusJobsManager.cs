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

    public void ForceAddingNewRandomBonusJob()
    {
        throw new NotImplementedException();
    }

    public void CheckJobsAtBootTime()
    {
        throw new NotImplementedException();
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

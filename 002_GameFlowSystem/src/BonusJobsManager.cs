using System;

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

    public void CheckEndOfGameResult()
    {
        throw new NotImplementedException();
    }

    public void CheckForBonusJobsPopupGameResult()
    {
        throw new NotImplementedException();
    }
}

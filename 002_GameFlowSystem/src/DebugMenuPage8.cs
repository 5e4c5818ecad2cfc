/*
 * Lets a tester browse bonus-job definitions from the config and add, complete or clear jobs in
 * the player profile. jobIndexDescription picks a definition; it starts at FtueJobCount and the
 * arrows cycle it from FtueJobCount to the last index, so entries below FtueJobCount are never
 * picked. Most handlers that change the job list then flag the player-stats profile for save.
 */
using UnityEngine;
using System;

public class DebugMenuPage8 : DebugMenuPageBase
{
	public UILabel BonusJobDescriptionLabel;
    /// <summary>
    /// Index into BonusJobInfoList, kept between FtueJobCount and Count - 1 by the arrow handlers.
    /// </summary>
    private int jobIndexDescription;
       
    #region Debug menu
    public override void OnOpen()
    {
        jobIndexDescription = BonusJobsManager.FtueJobCount;
        UpdateJobDescription();
    }

    void UpdateJobDescription()
    {
        BonusJobDescriptionLabel.text = Localization.instance.Get(ConfigPattern<BonusJobsDataConfig, BonusJobsConfig>.Instance.BonusJobInfoList[jobIndexDescription].Description);
    }
       
    void OnClearAllJobs()
    {
        UnityService<PersistentManager>.Instance.ProfilePlayerStats.BonusJobItemsList.Clear();
        UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
    }

    void OnCompleteAllJobs()
    {
        // Marks every job Completed, then has BonusJobsManager run its boot-time check over the
        // list.
        var jobsList = UnityService<PersistentManager>.Instance.ProfilePlayerStats.BonusJobItemsList;
        for (int i = 0; i < jobsList.Count; i++)
        {
            jobsList[i].SetStatus(BonusJobItem.JobStatus.Completed);
        }
        UnityService<BonusJobsManager>.Instance.CheckJobsAtBootTime();
    }

    void OnAddRandomJob()
    {
        UnityService<BonusJobsManager>.Instance.ForceAddingNewRandomBonusJob();
        UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
    }

    void OnAddJob()
    {
        BonusJobInfo bonusJobInfo = ConfigPattern<BonusJobsDataConfig, BonusJobsConfig>.Instance.BonusJobInfoList[jobIndexDescription];
        // Falls back to device local time when server time is not valid; the job is dated to
        // midnight of that day.
        DateTime currentDateTime = WWWCache.Instance.IsServerTimeValid ? WWWCache.Instance.GetServerTime() : DateTime.Now;
        DateTime startOfDay = new DateTime(currentDateTime.Year, currentDateTime.Month, currentDateTime.Day, 0, 0, 0);
        UnityService<BonusJobsManager>.Instance.AddNewBonusJob(bonusJobInfo, startOfDay);
        UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
    }

    void OnPreviousJob()
    {
        // Example: with FtueJobCount 3 and 10 definitions, back from 3 wraps to 9, and forward
        // from 9 wraps to 3.
        if (jobIndexDescription == BonusJobsManager.FtueJobCount)
        {
            jobIndexDescription = ConfigPattern<BonusJobsDataConfig, BonusJobsConfig>.Instance.BonusJobInfoList.Count - 1;
        }
        else
        {
            jobIndexDescription--;
        }
        UpdateJobDescription();
    }

    void OnNextJob()
    {
        if (jobIndexDescription == ConfigPattern<BonusJobsDataConfig, BonusJobsConfig>.Instance.BonusJobInfoList.Count - 1)
        {
            jobIndexDescription = BonusJobsManager.FtueJobCount;
        }
        else
        {
            jobIndexDescription++;
        }
        UpdateJobDescription();
    }

    void OnSkipFtueJobs()
    {
        // Sets the FTUE index one past FtueJobCount, then clears every job and flags the save
        // through OnClearAllJobs.
        UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentFTUEJobIndex = BonusJobsManager.FtueJobCount + 1;
        OnClearAllJobs();
    }
    #endregion
}

using System;

/// <summary>
/// A bonus job given to the player: its kind, the day it was given and its status.
/// </summary>
[Serializable]
public class BonusJobItem
{
    public enum JobStatus
    {
        InProgress,
        Completed
    }

    public BonusJobInfo Info;
    public DateTime StartDate;
    public JobStatus Status;

    public void SetStatus(JobStatus status)
    {
        Status = status;
    }
}

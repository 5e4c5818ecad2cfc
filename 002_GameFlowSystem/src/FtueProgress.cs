using System;
using System.Collections.Generic;

/// <summary>
/// The player's saved tutorial progress: its checkpoints, and the funnel steps already logged.
/// </summary>
public class FtueProgress
{
    public enum FtueStage
    {
        SelectGender,
        CompleteDaily
    }

    public enum FunnelEvent
    {
        FTUELoading,
        FTUEGender,
        FTUETapCareer,
        FTUETapTravel,
        FTUEHole1Start,
        FTUEGearUp,
        FTUEHole1Complete,
        FTUEViewJobs,
        FTUEPowerups,
        FTUEHole3Complete,
        FTUEMyGolferCustomization,
        FTUEVersusComplete,
        FTUEDailyComplete
    }

    public bool IsFinishHole1Completed;
    public string GolferItem = string.Empty;
    public Dictionary<string, bool> SwrveEvents = new Dictionary<string, bool>();

    public FtueProgress()
    {
        foreach (FunnelEvent step in Enum.GetValues(typeof(FunnelEvent)))
        {
            SwrveEvents[step.ToString()] = false;
        }
    }
}

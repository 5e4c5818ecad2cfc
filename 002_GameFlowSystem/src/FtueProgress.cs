using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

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
    [XmlIgnore]
    public Dictionary<string, bool> SwrveEvents = new Dictionary<string, bool>();

    /// <summary>
    /// The funnel steps already logged, as the save file keeps SwrveEvents.
    /// </summary>
    public string[] LoggedSwrveEvents
    {
        get { return SwrveEvents.Where(x => x.Value).Select(x => x.Key).ToArray(); }
        set
        {
            foreach (string step in value)
            {
                SwrveEvents[step] = true;
            }
        }
    }

    public FtueProgress()
    {
        foreach (FunnelEvent step in Enum.GetValues(typeof(FunnelEvent)))
        {
            SwrveEvents[step.ToString()] = false;
        }
    }
}

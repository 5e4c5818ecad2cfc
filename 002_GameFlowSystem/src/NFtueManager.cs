/// <summary>
/// Runs the menu tutorials of the first-time experience, each by name. On the map, until the first
/// hole is finished, only hole 1 can be picked; once it is, the map only leads back to the main menu.
/// </summary>
public class NFtueManager
{
    private static NFtueManager _instance;

    public static NFtueManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NFtueManager();
            }
            return _instance;
        }
    }

    public bool InFtue { get; set; }

    public bool IsVsPlayer1 { get; set; }

    /// <summary>
    /// Runs the map's tutorial for the player's progress.
    /// </summary>
    public void ExecuteTutorial()
    {
        ExecuteTutorial(UnityService<PersistentManager>.Instance.ProfileFtue.IsFinishHole1Completed ? "BackToMainMenu" : "SelectFirstHole");
    }

    public void ExecuteTutorial(string tutorialName)
    {
        switch (tutorialName)
        {
            case "SelectFirstHole":
                MapMenu.Instance.MapIsReady();
                MapMenu.Instance.DisableCourseSelection();
                break;
            case "BackToMainMenu":
                MapMenu.Instance.OnlyAllowBackToMainMenu();
                break;
            case "PowerupsExplanation":
                CaddyPopup.Instance.ShowMessage("id_ftue_powerups", CaddyPopup.DisplayHeightPosition.MiddleTop, true, 0.3f);
                UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUEPowerups);
                break;
        }
    }
}

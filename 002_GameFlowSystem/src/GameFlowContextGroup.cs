/// <summary>
/// The menu contexts of the title-screen flow; a context's uid is its ContextID value, numbered after
/// the flow states' uids (FlowState) so that no uid names two contexts.
/// </summary>
public class GameFlowContextGroup
{
    public enum ContextID : uint
    {
        Boot = 100,
        Map,
        LevelInfo,
        GearUp,
        Loading,
        Tally,
        MyGolfer,
        Settings,
        Clubhouse,
        Stats,
        VersusBettingMain,
        IAPShop,
        DailyMain,
        DownloadCourse,
        GenderSelection,
        SmartTips,
        Main
    }
}

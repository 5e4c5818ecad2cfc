/// <summary>
/// The menu contexts of the title-screen flow; a context's uid is its ContextID value, none of them the
/// golf course's (FlowState.GolfCourse).
/// </summary>
public class GameFlowContextGroup
{
    public enum ContextID : uint
    {
        Boot,
        Map,
        LevelInfo,
        GearUp,
        Loading,
        Tally = FlowState.GolfCourse + 1,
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

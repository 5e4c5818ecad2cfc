/// <summary>
/// The menu contexts of the title-screen flow; a context's uid is its ContextID value.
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

/// <summary>
/// The uids of the game's top-level flow states.
/// </summary>
public static class FlowState
{
    public const uint TitleScreen = 0u;
    public const uint GolfCourse = 5u;
    public const uint VersusMainMenu = (uint)GameFlowContextGroup.ContextID.VersusBettingMain;
}

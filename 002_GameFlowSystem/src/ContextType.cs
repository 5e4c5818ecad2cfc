/// <summary>
/// Contexts outside the menu contexts of GameFlowContextGroup, by uid.
/// </summary>
public enum ContextType : uint
{
    FtueMainMenu = 100
}

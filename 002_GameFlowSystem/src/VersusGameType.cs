/// <summary>
/// The kind of a versus game type, held in VersusGameData.Type.
/// </summary>
public enum VersusGameType
{
    VIP = 1
}

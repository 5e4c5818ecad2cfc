/// <summary>
/// General game settings.
/// </summary>
public class GameConfig : ConfigPattern<GameConfig, UnityGameConfig>
{
    /// <summary>
    /// Whether purchases are checked with the server; the debug cheat overrides the config while on.
    /// </summary>
    public bool CanValidateIAP()
    {
        if (Cheats.EnableGameConfigDebug)
        {
            return Cheats.GameConfigValidateIAP;
        }
        return Config.ValidateIAP;
    }
}

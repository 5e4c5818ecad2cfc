/// <summary>
/// General game settings.
/// </summary>
public class GameConfig : ConfigPattern<GameConfig, UnityGameConfig>
{
    /// <summary>
    /// Whether a purchase's receipt must pass the server's check before it is delivered.
    /// </summary>
    public bool CanValidateIAP()
    {
        return Cheats.EnableGameConfigDebug ? Cheats.GameConfigValidateIAP : Config.ValidateIAP;
    }
}

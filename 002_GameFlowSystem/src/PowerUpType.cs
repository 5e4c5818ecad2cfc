/// <summary>
/// The power-ups; the real ones are 0 to 5 because their values are bit positions and loop indexes.
/// </summary>
public enum PowerUpType
{
    PowerShot,
    AirSpin,
    Mulligan,
    LuckyBall,
    HandBrake,
    NoWindNoLie,
    None
}

public static class PowerUpTypeExtension
{
    public static bool IsValid(this PowerUpType powerUpType)
    {
        return powerUpType >= PowerUpType.PowerShot && powerUpType < PowerUpType.None;
    }
}

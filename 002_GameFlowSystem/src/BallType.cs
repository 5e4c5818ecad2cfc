/// <summary>
/// Kind of a ball, as BallStats.Type holds it; it declares no named values.
/// </summary>
public enum BallType
{
}

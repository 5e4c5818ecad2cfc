/// <summary>
/// The score bonus earned on the last hole.
/// </summary>
public class ScoreBonusData
{
}

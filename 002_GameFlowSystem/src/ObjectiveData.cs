/// <summary>
/// One objective of a hole.
/// </summary>
[System.Serializable]
public class ObjectiveData
{
    public enum DurationShotsEnum
    {
        entireHole
    }

    public DurationShotsEnum DurationShots;
    public bool RequiredSink;
    public string Description;
    public int CurrencyAmount;
}

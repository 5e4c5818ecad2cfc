/// <summary>
/// A kind of bonus job; its description is a localization key.
/// </summary>
[System.Serializable]
public class BonusJobInfo
{
    public string Description;
}

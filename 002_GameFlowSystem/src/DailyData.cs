/// <summary>
/// One reward line of a daily; TextLabelID is its localization key, Reward its soft currency.
/// </summary>
[System.Serializable]
public class DailyData
{
    public string TextLabelID;
    public int Reward;
}

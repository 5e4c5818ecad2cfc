/// <summary>
/// One reward line of a daily; TextLabelID is its localization key.
/// </summary>
[System.Serializable]
public class DailyData
{
    public string TextLabelID;
}

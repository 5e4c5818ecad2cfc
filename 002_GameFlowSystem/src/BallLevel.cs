/// <summary>
/// One level of a ball: the stars it needs, its look and its localized name.
/// </summary>
[System.Serializable]
public class BallLevel
{
    public string Name;
    public int MinStars;
    public string Sprite;
    public string LocalizeName;
    public WalletName CurrencyType;
    public int BallCost;
}

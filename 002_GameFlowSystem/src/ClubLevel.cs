/// <summary>
/// One level of a club: the stars it needs and its look.
/// </summary>
[System.Serializable]
public class ClubLevel
{
    public string Name;
    public int MinStars;
    public string Sprite;
    public WalletName CurrencyType;
    public int ClubCost;
}

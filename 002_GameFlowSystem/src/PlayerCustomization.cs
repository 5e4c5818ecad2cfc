/// <summary>
/// The player's golfer: gender, outfit and how many outfit items were bought.
/// </summary>
public class PlayerCustomization
{
    public GolferGender Gender;
    public Customization.GolferParts GolferParts = new Customization.GolferParts();
    public int NumItemsBought;

    public Customization.GolferParts GetGolferParts()
    {
        return GolferParts;
    }
}

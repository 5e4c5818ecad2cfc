/// <summary>
/// The golfer's gender, with exactly two values.
/// </summary>
public enum GolferGender
{
    Male,
    Female
}

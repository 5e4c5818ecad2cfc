public enum GolferGender
{
}

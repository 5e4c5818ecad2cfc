/// <summary>
/// Declares no named values, so a field of this type defaults to 0.
/// </summary>
public enum ClubType
{
}

/// <summary>
/// Values follow declaration order: FTUE is 0, PlayFriendly1 is 1.
/// </summary>
public enum AchievementIdentifier
{
    FTUE,
    PlayFriendly1
}

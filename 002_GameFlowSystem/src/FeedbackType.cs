/// <summary>
/// The kinds of notice a FeedbackMessage carries; FeedbackPopup writes the kind to the log when it
/// shows one.
/// </summary>
public enum FeedbackType
{
    ScheduledNotification,
    DailyNotCompleted,
    ObjectiveObtained,
    AchievementEarned,
    FirstTimeOnMap,
    NewClubhouseAvailable,
    NewGearAvailable,
    NeedToSinkTheBall,
    NoStarsEarned,
    VersusGameRequested,
    VersusGameYourTurn,
    VersusGameEnd,
    VersusRematchRequested,
    UnlockItem
}

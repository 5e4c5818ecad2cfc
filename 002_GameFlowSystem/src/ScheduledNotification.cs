using System;

/// <summary>
/// Local notifications scheduled by the game; the menus show the unread ones of some groups as badges.
/// </summary>
public class ScheduledNotification : UnityService<ScheduledNotification>
{
    public static string[] kMyGolferIds;
    public static string[] kDailyMapNotificationIds;
    public static string[] kNewJobsIds;

    public int GetUnreadCount(string[] notificationIds)
    {
        throw new NotImplementedException();
    }
}

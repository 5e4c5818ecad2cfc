using System.Collections.Generic;

/// <summary>
/// Local notifications scheduled by the game; the menus show the unread ones of some groups as badges.
/// Each group is the ids of its notifications; a notification received and not yet read is in Unread.
/// </summary>
public class ScheduledNotification : UnityService<ScheduledNotification>
{
    public static string[] kMyGolferIds = { "MyGolfer" };
    public static string[] kDailyMapNotificationIds = { "DailyMap" };
    public static string[] kNewJobsIds = { "NewDailyJobs", "NewMonthlyJobs" };

    private readonly HashSet<string> _unread = new HashSet<string>();

    public HashSet<string> Unread
    {
        get { return _unread; }
    }

    public int GetUnreadCount(string[] notificationIds)
    {
        int count = 0;
        foreach (string id in notificationIds)
        {
            if (_unread.Contains(id))
            {
                count++;
            }
        }
        return count;
    }
}

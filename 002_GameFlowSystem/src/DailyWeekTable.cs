/// <summary>
/// The week of dailies; Day names a daily's day (the callers only print it).
/// </summary>
public class DailyWeekTable
{
    public enum Day
    {
    }
}

/*
 * Gives a day's daily reward lines from the DailySettings asset.
 */
using System.Collections.Generic;

public class DailyDataSettings : ConfigPattern<DailyDataSettings, DailySettings>
{
    public List<DailyData> GetDailyDataListToUse(DailyWeekTable.Day day)
    {
        // The day's enum value indexes Days directly.
        return Config.Days[(int)day].DailyDataList;
    }
}

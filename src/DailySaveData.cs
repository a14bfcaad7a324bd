using System;

/// <summary>
/// daily.data: the day the missions were drawn, the last daily bonus day and the missions.
/// </summary>
public class DailySaveData
{
    public DateTime time;
    public DateTime time_daily_bonus;
    public DailyMissionSaveData[] array_dailys;

    public DailySaveData()
    {
    }

    public DailySaveData(DataManager.DailyData daily)
    {
        time = daily.m_daily_time;
        time_daily_bonus = daily.m_daily_bonus_time;
        array_dailys = new DailyMissionSaveData[daily.m_daily_data.Length];
        for (int i = 0, icnt = array_dailys.Length; i < icnt; i++)
        {
            array_dailys[i] = new DailyMissionSaveData(daily.m_daily_data[i]);
        }
    }
}

/// <summary>
/// One daily mission: its table row (type, star cost, candidate themes) and today's stage.
/// </summary>
public class DailyMissionData
{
    public DAILY_MISSION_TYPE type;
    public int open;
    public bool isOpen;
    public bool isClear;
    public bool isGetReward;
    public int hint_count;
    public MODE_TYPE mode;
    public int theme_index;
    public int stage_index;

    // candidate themes as mode * 100 + theme
    int[] m_themes;

    public DailyMissionData(TableDaily table)
    {
        type = table.type;
        open = table.open;
        isOpen = open == 0;
        m_themes = table.themes;
    }

    /// <summary>
    /// The candidate themes of the table row; DataManager.DailyData picks among the open ones.
    /// </summary>
    public GameThemeData[] array_themes
    {
        get
        {
            GameThemeData[] themes = new GameThemeData[m_themes.Length];
            for (int i = 0, icnt = m_themes.Length; i < icnt; i++)
            {
                themes[i] = Singleton<DataManager>.Instance.stage.GetModeByType((MODE_TYPE)(m_themes[i] / 100)).GetThemeByIndex(m_themes[i] % 100);
            }
            return themes;
        }
    }

    public void SetSavedData(DailyMissionSaveData saved)
    {
        isOpen = saved.isOpen;
        isClear = saved.isClear;
        isGetReward = saved.isGetReward;
        hint_count = saved.hint_count;
        mode = saved.mode;
        theme_index = saved.theme_index;
        stage_index = saved.stage_index;
    }
}

/// <summary>
/// A daily mission as written to daily.data.
/// </summary>
public class DailyMissionSaveData
{
    public DAILY_MISSION_TYPE type;
    public bool isOpen;
    public bool isClear;
    public bool isGetReward;
    public int hint_count;
    public MODE_TYPE mode;
    public int theme_index;
    public int stage_index;

    public DailyMissionSaveData()
    {
    }

    public DailyMissionSaveData(DailyMissionData data)
    {
        type = data.type;
        isOpen = data.isOpen;
        isClear = data.isClear;
        isGetReward = data.isGetReward;
        hint_count = data.hint_count;
        mode = data.mode;
        theme_index = data.theme_index;
        stage_index = data.stage_index;
    }
}

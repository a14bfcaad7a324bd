/// <summary>
/// One quest: its list row (mission table), its goal (achievement table) and the saved progress.
/// max is the current goal; a repeatable quest moves it on by clear after each reward.
/// </summary>
public class AchievementData
{
    public int index;
    public ACHIEVEMENT_TYPE type;
    public MODE_TYPE mode;
    public int theme;
    // the theme's title for CLEAR_THEME quests
    public string img_name = string.Empty;
    public int sort;
    public int current;
    public int max;
    public int clear;
    public bool repeat;
    public int reward;
    public int clear_count;
    public bool complete;
    public ACHIEVEMENT_STATE state;

    public AchievementData(AchievementInfoData info)
    {
        index = info.index;
        sort = info.sort;
    }

    public void SetTableData(AchievementTableData table, string theme_title)
    {
        type = table.type;
        mode = table.mode;
        theme = table.theme;
        max = table.max;
        clear = table.clear;
        repeat = table.repeat;
        reward = table.reward;
        img_name = theme_title;
        ChangeState();
    }

    public void SetSaveData(AchievementSaveData save)
    {
        current = save.current;
        max = save.max;
        clear_count = save.clear_count;
        complete = save.complete;
        ChangeState();
    }

    public void ChangeState()
    {
        if (complete)
            state = ACHIEVEMENT_STATE.COMPLETE;
        else if (current >= max)
            state = ACHIEVEMENT_STATE.CLEAR;
        else if (repeat)
            state = ACHIEVEMENT_STATE.ENABLE;
        else
            state = ACHIEVEMENT_STATE.ACTIVE;
    }
}

/// <summary>
/// A quest's progress as written to mission.data.
/// </summary>
public class AchievementSaveData
{
    public int index;
    public int current;
    public int max;
    public int clear_count;
    public bool complete;

    public AchievementSaveData()
    {
    }

    public AchievementSaveData(AchievementData data)
    {
        index = data.index;
        current = data.current;
        max = data.max;
        clear_count = data.clear_count;
        complete = data.complete;
    }
}

/// <summary>
/// A row of Tables/mission: the quests listed, in sort order.
/// </summary>
public class AchievementInfoData
{
    public int index;
    public int sort;
}

/// <summary>
/// A row of Tables/achievement: what a quest counts, its first goal, its step and reward.
/// </summary>
public class AchievementTableData
{
    public int index;
    public ACHIEVEMENT_TYPE type;
    public MODE_TYPE mode;
    public int theme;
    public int max;
    public int clear;
    public bool repeat;
    public int reward;
}

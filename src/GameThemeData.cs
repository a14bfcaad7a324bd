/// <summary>
/// One theme of a mode: its table info (title, text, star cost), list order and saved progress.
/// </summary>
public class GameThemeData
{
    public int index;
    public MODE_TYPE mode;
    // title, one of the names TextImageManager knows
    public string theme = string.Empty;
    public string info = string.Empty;
    // star cost to open
    public int open;
    public int sort;
    public int clear_count;
    public bool show_clear_effect;
    public ThemeSaveData save_data;

    public GameThemeData(MODE_TYPE mode, int index)
    {
        this.mode = mode;
        this.index = index;
    }

    public void SetThemeInfoData(TableThemeInfo info_data)
    {
        theme = info_data.theme;
        info = info_data.info;
        open = info_data.open;
    }

    public void CalculateClearCount()
    {
        clear_count = 0;
        for (int i = 0, icnt = save_data.stages.Length; i < icnt; i++)
        {
            if (save_data.stages[i].isClear)
                clear_count++;
        }
    }

    public bool IsAllClear()
    {
        return clear_count == save_data.stages.Length;
    }

    public StageSaveData GetStageByIndex(int stage_index)
    {
        return save_data.GetStageByIndex(stage_index);
    }

    /// <summary>
    /// Array index of the last open stage (0 when none is open).
    /// </summary>
    public int GetLastOpenStageArrayIndex()
    {
        int last = 0;
        for (int i = 0, icnt = save_data.stages.Length; i < icnt; i++)
        {
            if (save_data.stages[i].isOpen)
                last = i;
        }
        return last;
    }
}

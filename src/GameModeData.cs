/// <summary>
/// One mode with its themes in list order. The mode costs what its first theme costs, and opening
/// the mode opens that theme.
/// </summary>
public class GameModeData
{
    public MODE_TYPE mode;
    public GameThemeData[] themes;
    public bool isOpen;

    public GameModeData(MODE_TYPE mode)
    {
        this.mode = mode;
    }

    public int GetOpenStarCount()
    {
        return themes[0].open;
    }

    public GameThemeData GetThemeByIndex(int index)
    {
        for (int i = 0, icnt = themes.Length; i < icnt; i++)
        {
            if (themes[i].index == index)
                return themes[i];
        }
        return null;
    }

    public int GetClearThemeCount()
    {
        int count = 0;
        for (int i = 0, icnt = themes.Length; i < icnt; i++)
        {
            if (themes[i].IsAllClear())
                count++;
        }
        return count;
    }

    /// <summary>
    /// Array index of the first theme waiting to show its clear effect, or -1.
    /// </summary>
    public int GetShowEffectClearThemeIndex()
    {
        for (int i = 0, icnt = themes.Length; i < icnt; i++)
        {
            if (themes[i].show_clear_effect)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Array index of the last theme with every stage cleared, or -1.
    /// </summary>
    public int GetLastClearThemeArrayIndex()
    {
        int index = -1;
        for (int i = 0, icnt = themes.Length; i < icnt; i++)
        {
            if (themes[i].IsAllClear())
                index = i;
        }
        return index;
    }
}

/// <summary>
/// A row of Tables/info: a mode and the indexes of its theme files (Tables/mode_M/theme_T).
/// </summary>
public class TableModeInfo
{
    public int index;
    public int[] theme_index;
}

/// <summary>
/// Tables/mode_M/theme_T: a theme's stages.
/// </summary>
public class TableTheme
{
    public int index;
    public TableStage[] stages;
}

public class TableStage
{
    public int index;
    public TableMap map;
    public TableBlock[] blocks;
    // the board's used width is even (root m_even_map_*), else odd
    public bool isEvenMap;
    // the waiting pieces' layout is even (root m_even_wait_block_x), else odd
    public bool isEvenWaitBlock;
}

/// <summary>
/// The whole board, tiles[x][y] for every cell of m_map_max_x by m_map_max_y.
/// </summary>
public class TableMap
{
    public TableMapTile[][] tiles;
}

public class TableMapTile
{
    public int x;
    public int y;
    public MAP_TILE_TYPE type;
}

/// <summary>
/// A piece: its cells relative to its anchor, where the anchor goes to cover the board (hint) and
/// where it waits; cells, hint and wait positions are in board cells.
/// </summary>
public class TableBlock
{
    public int index;
    public TableBlockTile[] tiles;
    public int hint_posi_x;
    public int hint_posi_y;
    public int wait_posi_x;
    public int wait_posi_y;
}

public class TableBlockTile
{
    public int x;
    public int y;
}

/// <summary>
/// A row of Tables/theme; index is mode * 100 + theme, e.g. 203.
/// </summary>
public class TableThemeInfo
{
    public int index;
    public string theme;
    public string info;
    public int open;
}

/// <summary>
/// A row of Tables/sort_*: index is mode * 100 + theme, order the place in the list.
/// </summary>
public class TableThemeSort
{
    public int index;
    public int order;
    public int theme_index;

    public void SetThemeIndex()
    {
        theme_index = index % 100;
    }
}

public class TableInApp
{
    public int index;
    public string id;
    public int hint;
    public int benefit_hint;
    public string localized_price;
}

public class TableLanguageData
{
    public string key;
    public string KO;
    public string EN;
    public string ES;
    public string RU;
    public string ZH;
    public string HI;
    public string DE;
    public string JA;
    public string FR;
    public string ID;
    public string PT;
}

/// <summary>
/// A row of Tables/daily: the mission, its star cost and its candidate themes (mode * 100 + theme).
/// </summary>
public class TableDaily
{
    public DAILY_MISSION_TYPE type;
    public int open;
    public int[] themes;
}

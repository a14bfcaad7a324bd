using System.Collections.Generic;

/// <summary>
/// The loaded tables (filled by Intro) and the board's layout constants for a 720x1280 screen:
/// a board of m_map_max_x by m_map_max_y hex cells, odd columns half a row higher. Board and wait
/// roots are placed so an even- or odd-width board and the waiting pieces sit centred.
/// </summary>
public class TableManager : Singleton<TableManager>
{
    public class StageTable
    {
        // key "mode_theme_stage", e.g. "1_3_12"
        public Dictionary<string, TableStage> dic_stage = new Dictionary<string, TableStage>();

        public TableStage GetStageData(MODE_TYPE mode, int theme_index, int stage_index)
        {
            TableStage stage = null;
            dic_stage.TryGetValue(string.Format("{0}_{1}_{2}", (int)mode, theme_index, stage_index), out stage);
            return stage;
        }
    }

    public class InAppTable
    {
        public TableInApp[] array_inapp = new TableInApp[0];

        public TableInApp getInappDataByID(string id)
        {
            for (int i = 0, icnt = array_inapp.Length; i < icnt; i++)
            {
                if (array_inapp[i].id == id)
                    return array_inapp[i];
            }
            return null;
        }

        public TableInApp getInappDataByIndex(int index)
        {
            for (int i = 0, icnt = array_inapp.Length; i < icnt; i++)
            {
                if (array_inapp[i].index == index)
                    return array_inapp[i];
            }
            return null;
        }
    }

    [DataNode]
    public StageTable stage { get; private set; }

    [DataNode]
    public InAppTable inapp { get; private set; }

    // board
    public int m_map_max_x = 5;
    public int m_map_max_y = 5;
    public int m_tile_gap_x = 84;
    public int m_tile_gap_y = 96;

    // board root: centred on column 2.5 (even width) or column 2 (odd width)
    public int m_even_map_x = 150;
    public int m_even_map_y = 560;
    public int m_odd_map_x = 192;
    public int m_odd_map_y = 560;

    // waiting pieces' root, below the board: two pieces a row (even) or three (odd)
    public int m_even_wait_block_x = 192;
    public int m_even_wait_block_y = 300;
    public int m_odd_wait_block_x = 66;
    public int m_odd_wait_block_y = 300;
}

/*
 * Holds the logical hex grid: each cell's type and whether a block covers it, plus the ENABLE
 * cells that decide the end of a stage. Block tiles are offsets from an anchor cell. The same
 * column-stagger rule applies when checking, placing and freeing them.
 */
using System.Collections.Generic;

public class MapManager
{
	private MapTileData[][] m_array_map;
	/// <summary>
	/// Holds the same MapTileData objects as m_array_map, so isOnBlock changes through either are
	/// shared.
	/// </summary>
	private List<MapTileData> m_list_enable_map;
	private int m_max_x;
	private int m_max_y;

	public void Init()
	{
		m_list_enable_map = new List<MapTileData>();

		m_max_x = Singleton<TableManager>.Instance.m_map_max_x;
		m_max_y = Singleton<TableManager>.Instance.m_map_max_y;

		m_array_map = new MapTileData[m_max_x][];
		for (int x = 0, x_max = m_array_map.Length; x < x_max; x++)
		{
			m_array_map[x] = new MapTileData[m_max_y];
			for (int y = 0, y_max = m_array_map[x].Length; y < y_max; y++)
			{
				m_array_map[x][y] = new MapTileData();
			}
		}
	}

	public void SetTableData(TableStage stage_data, StageSaveData saved_data)
	{
		m_list_enable_map.Clear();
		for (int x = 0, x_max = stage_data.map.tiles.Length; x < x_max; x++)
		{
			for (int y = 0, y_max = stage_data.map.tiles[x].Length; y < y_max; y++)
			{
				int tempX = stage_data.map.tiles[x][y].x;
				int tempY = stage_data.map.tiles[x][y].y;

				// Cells are addressed by each tile's own x and y, not by loop position.
				m_array_map[tempX][tempY].SetData(stage_data.map.tiles[x][y]);

				if (m_array_map[tempX][tempY].tile_type == MAP_TILE_TYPE.ENABLE)
				{
					// A cleared normal stage loaded with isLoadClearData starts with every enabled
					// cell covered, so IsEndGame is true at once.
					if (saved_data.isClear)
					{
						if (Singleton<DataManager>.Instance.m_game_type == GAME_TYPE.NORMAL && Singleton<DataManager>.Instance.isLoadClearData)
						{
							m_array_map[tempX][tempY].isOnBlock = true;
						}
					}
					m_list_enable_map.Add(m_array_map[tempX][tempY]);
				}
			}
		}
	}

	/// <summary>
	/// True only when every enabled cell is covered. With no enabled cells the list is empty and
	/// the result is true.
	/// </summary>
	public bool IsEndGame()
	{
		bool isEndGame = true;
		for (int i = 0, max_i = m_list_enable_map.Count; i < max_i; i++)
		{
			if(m_list_enable_map[i].isOnBlock == false)
			{
				isEndGame = false;
				break;
			}
		}

		return isEndGame;
	}

	public bool IsEnablePutBlock(TableBlockTile[] tiles, int posi_x, int posi_y)
	{
		bool isEnable = true;
		// With an odd anchor column, tiles at odd column offsets get y + 1. Anchor (3,2) with
		// offset (1,0) gives (4,3); anchor (2,2) gives (3,2). A -1 offset counts as odd, since -1
		// % 2 is -1.
		bool isOdd = posi_x % 2 != 0;
		for (int i = 0, max_i = tiles.Length; i < max_i; i++)
		{
			int act_x = tiles[i].x + posi_x;
			int act_y = tiles[i].y + posi_y;

			if(isOdd && tiles[i].x % 2 != 0)
			{
				act_y++;
			}

			// Any tile off the grid, on a non-ENABLE cell or on a covered cell makes the whole
			// block unplaceable.
			if (act_x < 0 || act_y < 0 || act_x >= m_max_x || act_y >= m_max_y)
			{
				isEnable = false;
				break;
			}

			if (m_array_map[act_x][act_y].tile_type != MAP_TILE_TYPE.ENABLE || m_array_map[act_x][act_y].isOnBlock)
			{
				isEnable = false;
				break;
			}
		}

		return isEnable;
	}

	/// <summary>
	/// Uses the same mapping as IsEnablePutBlock and checks no bounds, so it relies on that check
	/// having passed.
	/// </summary>
	public void PutBlockToMap(TableBlockTile[] tiles, int posi_x, int posi_y)
	{
		bool isOdd = posi_x % 2 != 0;
		for (int i = 0, max_i = tiles.Length; i < max_i; i++)
		{
			int act_x = tiles[i].x + posi_x;
			int act_y = tiles[i].y + posi_y;

			if (isOdd && tiles[i].x % 2 != 0)
			{
				act_y++;
			}

			m_array_map[act_x][act_y].isOnBlock = true;
		}
	}

	/// <summary>
	/// Reverses PutBlockToMap for the same shape and anchor, freeing the cells.
	/// </summary>
	public void SelectBlockOnTheMap(TableBlockTile[] tiles, int posi_x, int posi_y)
	{
		bool isOdd = posi_x % 2 != 0;
		for (int i = 0, max_i = tiles.Length; i < max_i; i++)
		{
			int act_x = tiles[i].x + posi_x;
			int act_y = tiles[i].y + posi_y;

			if (isOdd && tiles[i].x % 2 != 0)
			{
				act_y++;
			}

			m_array_map[act_x][act_y].isOnBlock = false;
		}
	}

	/// <summary>
	/// Only enabled cells ever get covered, so clearing this list clears the board.
	/// </summary>
	public void ReSetAllBlocks()
	{
		for (int i = 0, i_max = m_list_enable_map.Count; i < i_max; i++)
		{
			m_list_enable_map[i].isOnBlock = false;
		}
	}
}

/*
 * Builds and shows the hex map view. Init creates three grids of tiles from one prefab: a bottom
 * back layer, an upper back layer and the playable layer. In each grid, odd columns are shifted up
 * by half a tile. SetStageData moves the map root to the even or odd layout, sets each tile's type
 * and hides back tiles under empty cells. The start effect slides the map in from the left, then
 * scales the backing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameMapManager : MonoBehaviour
{
	public Transform m_trans_root_map_tile;
	public TweenPosition m_twp_map;
	public TweenPosition m_twp_map_back;
	public TweenScale m_tws_map_back;

	/// <summary>
	/// Indexed [x][y] and sized m_max_x by m_max_y, like the two back layers.
	/// </summary>
	private GameMapTile[][] m_array_map_tiles;
	private GameMapTile[][] m_array_map_bottom_back_tiles;
	private GameMapTile[][] m_array_map_upper_back_tiles;

	private int m_max_x;
	private int m_max_y;

	public void Init()
	{
		m_max_x = Singleton<TableManager>.Instance.m_map_max_x;
		m_max_y = Singleton<TableManager>.Instance.m_map_max_y;

		CreateMapTiles();
	}

	/// <summary>
	/// The layers are parented in creation order. In the UI hierarchy the playable tiles come last,
	/// so they draw above both back layers.
	/// </summary>
	private void CreateMapTiles()
	{
		GameObject tile_prefab = Resources.Load<GameObject>("InGame/GameMapTile");

		m_array_map_bottom_back_tiles = new GameMapTile[m_max_x][];
		for (int x = 0, x_max = m_max_x; x < x_max; x++)
		{
			m_array_map_bottom_back_tiles[x] = new GameMapTile[m_max_y];
			for (int y = 0, y_max = m_max_y; y < y_max; y++)
			{
				float act_x = Singleton<TableManager>.Instance.m_tile_gap_x * x;
				// Odd columns sit half a row higher. With gaps 60 and 70, cell (1,2) lands at (60,
				// 175) and cell (2,2) at (120, 140).
				float act_y = Singleton<TableManager>.Instance.m_tile_gap_y * y + ((x % 2 == 0) ? 0 : Singleton<TableManager>.Instance.m_tile_gap_y / 2);

				GameMapTile tempTile = Instantiate<GameObject>(tile_prefab).GetComponent<GameMapTile>();
				tempTile.gameObject.name = string.Format("map_tile_({0},{1})", x, y);
				tempTile.transform.SetParent(m_trans_root_map_tile);
				tempTile.transform.localPosition = new Vector3(act_x, act_y, 0);
				tempTile.transform.localScale = Vector3.one;
				tempTile.SetMapBackTile(true);

				m_array_map_bottom_back_tiles[x][y] = tempTile;
			}
		}

		m_array_map_upper_back_tiles = new GameMapTile[m_max_x][];
		for (int x = 0, x_max = m_max_x; x < x_max; x++)
		{
			m_array_map_upper_back_tiles[x] = new GameMapTile[m_max_y];
			for (int y = 0, y_max = m_max_y; y < y_max; y++)
			{
				float act_x = Singleton<TableManager>.Instance.m_tile_gap_x * x;
				float act_y = Singleton<TableManager>.Instance.m_tile_gap_y * y + ((x % 2 == 0) ? 0 : Singleton<TableManager>.Instance.m_tile_gap_y / 2);

				GameMapTile tempTile = Instantiate<GameObject>(tile_prefab).GetComponent<GameMapTile>();
				tempTile.gameObject.name = string.Format("map_tile_({0},{1})", x, y);
				tempTile.transform.SetParent(m_trans_root_map_tile);
				tempTile.transform.localPosition = new Vector3(act_x, act_y, 0);
				tempTile.transform.localScale = Vector3.one;
				tempTile.SetMapBackTile(false);

				m_array_map_upper_back_tiles[x][y] = tempTile;
			}
		}

		m_array_map_tiles = new GameMapTile[m_max_x][];
		for (int x = 0, x_max = m_max_x; x < x_max; x++)
		{			
			m_array_map_tiles[x] = new GameMapTile[m_max_y];			
			for (int y = 0, y_max = m_max_y; y < y_max; y++)
			{			
				float act_x = Singleton<TableManager>.Instance.m_tile_gap_x * x;
				float act_y = Singleton<TableManager>.Instance.m_tile_gap_y * y + ((x % 2 == 0) ? 0 : Singleton<TableManager>.Instance.m_tile_gap_y / 2);

				GameMapTile tempTile = Instantiate<GameObject>(tile_prefab).GetComponent<GameMapTile>();
				tempTile.transform.SetParent(m_trans_root_map_tile);
				tempTile.transform.localPosition = new Vector3(act_x, act_y, 0);
				tempTile.transform.localScale = Vector3.one;

				m_array_map_tiles[x][y] = tempTile;				
			}
		}
	}

	/// <summary>
	/// Indexes the views by array position, so stage tile arrays must fit the grid built in Init.
	/// Back tiles are switched off under EMPTY cells, and SetMapTile hides the playable tile there
	/// too.
	/// </summary>
	public void SetStageData(TableStage stage_data)
	{
		// Runs first so that InitStartEffect later reads the final root position.
		MoveMap(stage_data.isEvenMap);

		for (int x = 0, x_max = stage_data.map.tiles.Length; x < x_max; x++)
		{
			for (int y = 0, y_max = stage_data.map.tiles[x].Length; y < y_max; y++)
			{
				m_array_map_tiles[x][y].SetMapTile(stage_data.map.tiles[x][y].type);

				m_array_map_bottom_back_tiles[x][y].gameObject.SetActive(stage_data.map.tiles[x][y].type != MAP_TILE_TYPE.EMPTY);
				m_array_map_upper_back_tiles[x][y].gameObject.SetActive(stage_data.map.tiles[x][y].type != MAP_TILE_TYPE.EMPTY);
			}
		}
	}

	/// <summary>
	/// Slides from 800 units left of the current root position back to it, so it must follow
	/// SetStageData.
	/// </summary>
	public void InitStartEffect()
	{
		Vector3 from = m_trans_root_map_tile.localPosition;
		from.x -= 800;
		m_twp_map.m_from = from;
		m_twp_map.m_to = m_trans_root_map_tile.localPosition;
		m_twp_map.ResetStart();

		m_twp_map_back.ResetStart();

		m_tws_map_back.ResetStart();
	}

	public void ShowStartEffect()
	{
		// The backing scale tween is chained to the end of the backing move tween.
		m_twp_map_back.m_action_complete = delegate ()
		{
			m_tws_map_back.Play();
		};
		m_twp_map.Play();
		m_twp_map_back.Play();

		SoundManager.Instance.PlayEffectSound(SoundManager.SOUND_EFFECT_TYPE.SLIDER);
	}

	private void MoveMap(bool isEven)
	{
		if (isEven)
		{
			m_trans_root_map_tile.localPosition = new Vector3(Singleton<TableManager>.Instance.m_even_map_x, Singleton<TableManager>.Instance.m_even_map_y, 0f);
		}
		else
		{
			m_trans_root_map_tile.localPosition = new Vector3(Singleton<TableManager>.Instance.m_odd_map_x, Singleton<TableManager>.Instance.m_odd_map_y, 0f);
		}
	}
}

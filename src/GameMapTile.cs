/*
 * One hex tile image whose sprite depends on its role. Slots 0 and 1 of m_sprite_map_tiles hold
 * the bottom and upper back sprites, and a map tile of type t uses slot (int)t + 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMapTile : MonoBehaviour
{
	public Image m_img_tile;
	public Sprite[] m_sprite_map_tiles;

	private MAP_TILE_TYPE m_tile_type;

	public void Init()
	{

	}

	public void SetMapTile(MAP_TILE_TYPE tile_type)
	{
		m_tile_type = tile_type;

		// EMPTY tiles are hidden and keep their previous sprite.
		gameObject.SetActive(m_tile_type != MAP_TILE_TYPE.EMPTY);

		SetSpriteByType();
	}

	public void SetMapBackTile(bool isBottom)
	{
		int index = (isBottom) ? 0 : 1;

		m_img_tile.sprite = m_sprite_map_tiles[index];
		m_img_tile.SetNativeSize();
	}

	private void SetSpriteByType()
	{
		if (m_tile_type == MAP_TILE_TYPE.EMPTY)
		{
			return;
		}

		m_img_tile.sprite = m_sprite_map_tiles[((int)m_tile_type) + 1];
	}
}

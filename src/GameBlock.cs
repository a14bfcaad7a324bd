using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A piece on screen: one GameBlockTile per table tile, laid out like the board (odd columns half a
/// row higher, which keeps every cell in place whatever the anchor's column), plus drop-shadow tiles
/// under a real piece. Pointer input goes to the actions that GameBlockManager sets, with the
/// pointer's world position and the offset that puts the piece's centre under the pointer.
/// </summary>
public class GameBlock : MonoBehaviour, IPointerDownHandler, IDragHandler, IEndDragHandler
{
	TableBlock				m_data;
	List<GameBlockTile>		m_list_tiles			= new List<GameBlockTile>();
	List<GameBlockTile>		m_list_shadow_tiles		= new List<GameBlockTile>();
	Vector3					m_vec_center;
	// Bumped to stop a running hint blink or end effect.
	int						m_effect_id;

	UnityAction<GameBlock, Vector3, Vector3>	m_action_select;
	UnityAction<GameBlock, Vector3, Vector3>	m_action_drag;
	UnityAction<GameBlock, Vector3, Vector3>	m_action_end_drag;

	public TableBlock GetBlockData
	{
		get { return m_data; }
	}

	public BLOCK_STATE BlockState { get; set; }

	/// <summary>
	/// A real piece (isBlock) takes input and has a drop shadow; shadow and hint copies do neither.
	/// </summary>
	public void SetBlockData(TableBlock data, Sprite sprite, bool isBlock)
	{
		RemoveTiles();
		m_data				= data;

		float gap_x			= Singleton<TableManager>.Instance.m_tile_gap_x;
		float gap_y			= Singleton<TableManager>.Instance.m_tile_gap_y;
		float min_x = 0, max_x = 0, min_y = 0, max_y = 0;

		for (int i = 0, cnt = data.tiles.Length; i < cnt; ++i)
		{
			float posi_x	= gap_x * data.tiles[i].x;
			float posi_y	= (gap_y * data.tiles[i].y) + (data.tiles[i].x % 2 == 0 ? 0 : (gap_y / 2));

			GameBlockTile tile	= AddTile(sprite, new Vector3(posi_x, posi_y, 0));
			m_list_tiles.Add(tile);

			if (isBlock)
			{
				GameBlockTile shadow	= AddTile(sprite, new Vector3(posi_x + 8, posi_y - 8, 0));
				shadow.SetShadow();
				shadow.transform.SetAsFirstSibling();
				m_list_shadow_tiles.Add(shadow);
			}
			else
			{
				tile.m_objArea.SetActive(false);
			}

			if (i == 0 || posi_x < min_x) min_x = posi_x;
			if (i == 0 || posi_x > max_x) max_x = posi_x;
			if (i == 0 || posi_y < min_y) min_y = posi_y;
			if (i == 0 || posi_y > max_y) max_y = posi_y;
		}

		m_vec_center		= new Vector3(-(min_x + max_x) / 2, -(min_y + max_y) / 2, 0);
		SetTileArea(false);
	}

	GameBlockTile AddTile(Sprite sprite, Vector3 posi)
	{
		GameBlockTile tile				= MonoSingleTon<BlockTileManager>.Instance.PopTile();
		tile.SetTileSprite(sprite);
		tile.transform.SetParent(transform);
		tile.transform.localPosition	= posi;
		tile.transform.localScale		= Vector3.one;
		return tile;
	}

	public void RemoveTiles()
	{
		m_effect_id++;
		transform.localScale	= Vector3.one;

		for (int i = 0, cnt = m_list_tiles.Count; i < cnt; ++i)
		{
			MonoSingleTon<BlockTileManager>.Instance.PushTile(m_list_tiles[i]);
		}
		for (int i = 0, cnt = m_list_shadow_tiles.Count; i < cnt; ++i)
		{
			MonoSingleTon<BlockTileManager>.Instance.PushTile(m_list_shadow_tiles[i]);
		}
		m_list_tiles.Clear();
		m_list_shadow_tiles.Clear();
	}

	public void SetPointerActions(
		UnityAction<GameBlock, Vector3, Vector3> action_select,
		UnityAction<GameBlock, Vector3, Vector3> action_drag,
		UnityAction<GameBlock, Vector3, Vector3> action_end_drag)
	{
		m_action_select		= action_select;
		m_action_drag		= action_drag;
		m_action_end_drag	= action_end_drag;
	}

	public void SetActiveShadow(bool isActive)
	{
		for (int i = 0, cnt = m_list_shadow_tiles.Count; i < cnt; ++i)
		{
			m_list_shadow_tiles[i].gameObject.SetActive(isActive);
		}
	}

	public void SetActiveTileBack(bool isActive)
	{
		for (int i = 0, cnt = m_list_tiles.Count; i < cnt; ++i)
		{
			m_list_tiles[i].SetActiveBack(isActive);
		}
	}

	public void SetTileArea(bool isWait)
	{
		for (int i = 0, cnt = m_list_tiles.Count; i < cnt; ++i)
		{
			m_list_tiles[i].SetActiveArea(isWait);
		}
	}

	public void ChangeColor(Color color)
	{
		for (int i = 0, cnt = m_list_tiles.Count; i < cnt; ++i)
		{
			m_list_tiles[i].SetSpriteColor(color);
		}
	}

	/// <summary>
	/// The hint copy blinks between faint and half-visible, once a second, until its tiles are removed.
	/// </summary>
	public void StartHintAlpha()
	{
		StartCoroutine(HintAlpha(++m_effect_id));
	}

	IEnumerator HintAlpha(int effect_id)
	{
		float time = 0;
		while (effect_id == m_effect_id)
		{
			time			= (time + Time.deltaTime) % 1.0f;
			float alpha		= 0.2f + 0.6f * (time < 0.5f ? time * 2 : (1 - time) * 2);
			for (int i = 0, cnt = m_list_tiles.Count; i < cnt; ++i)
			{
				m_list_tiles[i].SetSpriteAlpha(alpha);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Clear effect of a placed piece: it swells to 1.2 and back with its tile backs lit, in 0.25 s.
	/// </summary>
	public void EndEffectAction()
	{
		StartCoroutine(EndEffect(++m_effect_id));
	}

	IEnumerator EndEffect(int effect_id)
	{
		SetActiveTileBack(true);
		float time = 0;
		while (time < 1.0f && effect_id == m_effect_id)
		{
			time					= (time + Time.deltaTime * 4.0f > 1.0f) ? 1.0f : time + Time.deltaTime * 4.0f;
			float scale				= 1.0f + 0.2f * (time < 0.5f ? time * 2 : (1 - time) * 2);
			transform.localScale	= new Vector3(scale, scale, 1);
			yield return null;
		}

		if (effect_id == m_effect_id)
		{
			SetActiveTileBack(false);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (m_action_select == null)
		{
			return;
		}

		m_action_select(this, new Vector3(eventData.position.x, eventData.position.y, 0), m_vec_center);
		MarkHeld();
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (m_action_drag == null)
		{
			return;
		}

		m_action_drag(this, new Vector3(eventData.position.x, eventData.position.y, 0), m_vec_center);
		MarkHeld();
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		// Only a held piece is dropped; one that was not picked up (say, still flying back) stays.
		if (m_action_end_drag == null || BlockState != BLOCK_STATE.NONE)
		{
			return;
		}

		m_action_end_drag(this, new Vector3(eventData.position.x, eventData.position.y, 0), m_vec_center);
	}

	/// <summary>
	/// A pick-up the game accepted (SELECTED) leaves the piece held (NONE) until it is dropped: the
	/// drag callback then skips re-selecting it, and a piece still NONE when no touch is down is sent
	/// back by GameBlockManager.CheckAnySelectedBlock.
	/// </summary>
	void MarkHeld()
	{
		if (BlockState == BLOCK_STATE.SELECTED)
		{
			BlockState = BLOCK_STATE.NONE;
		}
	}
}

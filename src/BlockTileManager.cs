using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of pieces and piece tiles, built from the prefabs InGame/GameBlock and InGame/GameBlockTile.
/// Pushed objects are kept inactive under this object.
/// </summary>
public class BlockTileManager : MonoSingleTon<BlockTileManager>
{
	GameObject				m_prefab_block;
	GameObject				m_prefab_tile;
	Stack<GameBlock>		m_stack_block	= new Stack<GameBlock>();
	Stack<GameBlockTile>	m_stack_tile	= new Stack<GameBlockTile>();

	public GameBlock PopBlock()
	{
		GameBlock block;
		if (m_stack_block.Count > 0)
		{
			block = m_stack_block.Pop();
		}
		else
		{
			if (m_prefab_block == null)
			{
				m_prefab_block = Resources.Load<GameObject>("InGame/GameBlock");
			}
			block = Instantiate<GameObject>(m_prefab_block).GetComponent<GameBlock>();
		}

		block.gameObject.SetActive(true);
		return block;
	}

	public void PushBlock(GameBlock block)
	{
		block.gameObject.SetActive(false);
		block.transform.SetParent(transform);
		m_stack_block.Push(block);
	}

	public GameBlockTile PopTile()
	{
		GameBlockTile tile;
		if (m_stack_tile.Count > 0)
		{
			tile = m_stack_tile.Pop();
		}
		else
		{
			if (m_prefab_tile == null)
			{
				m_prefab_tile = Resources.Load<GameObject>("InGame/GameBlockTile");
			}
			tile = Instantiate<GameObject>(m_prefab_tile).GetComponent<GameBlockTile>();
			tile.Init();
		}

		tile.gameObject.SetActive(true);
		tile.ResetTile();
		return tile;
	}

	public void PushTile(GameBlockTile tile)
	{
		tile.gameObject.SetActive(false);
		tile.transform.SetParent(transform);
		m_stack_tile.Push(tile);
	}
}

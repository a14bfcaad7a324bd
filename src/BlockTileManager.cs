using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of pieces and piece tiles, built from the prefabs InGame/GameBlock and InGame/GameBlockTile.
/// Pushed objects are kept inactive under this object.
/// </summary>
public class BlockTileManager : MonoSingleTon<BlockTileManager>
{
	Stack<GameBlock>		m_stack_block	= new Stack<GameBlock>();
	Stack<GameBlockTile>	m_stack_tile	= new Stack<GameBlockTile>();

	public GameBlock PopBlock()
	{
		return Pop(m_stack_block, "InGame/GameBlock");
	}

	public void PushBlock(GameBlock block)
	{
		Push(m_stack_block, block);
	}

	public GameBlockTile PopTile()
	{
		bool is_new			= m_stack_tile.Count == 0;
		GameBlockTile tile	= Pop(m_stack_tile, "InGame/GameBlockTile");
		if (is_new)
		{
			tile.Init();
		}
		tile.ResetTile();
		return tile;
	}

	public void PushTile(GameBlockTile tile)
	{
		Push(m_stack_tile, tile);
	}

	T Pop<T>(Stack<T> stack, string prefab_path) where T : Component
	{
		T item = (stack.Count > 0) ? stack.Pop() : Instantiate<GameObject>(Resources.Load<GameObject>(prefab_path)).GetComponent<T>();
		item.gameObject.SetActive(true);
		return item;
	}

	void Push<T>(Stack<T> stack, T item) where T : Component
	{
		item.gameObject.SetActive(false);
		item.transform.SetParent(transform);
		stack.Push(item);
	}
}

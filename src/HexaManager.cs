/*
 * Game logic without scene objects. It pairs a BlockManager of block records with a MapManager of
 * cell occupancy, and each call looks up the block's tile shape by index before asking the map.
 * Placing marks the cells, then stores the put position on the block; SelectBlock later reads that
 * position to free the cells.
 */
using UnityEngine;
using System.Collections.Generic;

public class HexaManager
{
	private BlockManager blockManager;
	private MapManager mapManager;

	public void Init()
	{
		blockManager = new BlockManager();
		blockManager.Init();

		mapManager = new MapManager();

		mapManager.Init();
	}

	public void SetStageData(TableStage stage_data, StageSaveData saved_data)
	{
		mapManager.SetTableData(stage_data, saved_data);
		blockManager.SetTableData(stage_data, saved_data);
	}

	public bool IsEnablePutBlock(int index, int posi_x, int posi_y)
	{
		// An unknown index is logged and treated as not placeable.
		BlockData blockData = blockManager.GetBlockDataByIndex(index);

		if (blockData == null)
		{
			Debug.LogError("No Block By Index // index = " + index);
			return false;
		}

		return mapManager.IsEnablePutBlock(blockData.table_data.tiles, posi_x, posi_y);
	}

	public void PutBlockToMap(int index, int posi_x, int posi_y)
	{
		// Has no null check; GameManager calls it only after IsEnablePutBlock returned true for
		// the same index.
		BlockData blockData = blockManager.GetBlockDataByIndex(index);
		mapManager.PutBlockToMap(blockData.table_data.tiles, posi_x, posi_y);

		blockManager.PutBlockToMap(index, posi_x, posi_y);
	}

	public void PutBlockToWait(int index)
	{
		blockManager.PutBlockToWait(index);
	}

	public void ChangeBlockState(int index, BLOCK_STATE block_state)
	{
		blockManager.ChangeBlockState(index, block_state);
	}

	public void SelectBlock(int index, int posi_x, int posi_y)
	{
		BlockData blockData = blockManager.GetBlockDataByIndex(index);

		// Only a block already on the map frees its cells, using the position stored when it was
		// put.
		if (blockData.state == BLOCK_STATE.PUT_MAP)
		{
			mapManager.SelectBlockOnTheMap(blockData.table_data.tiles, blockData.m_put_posi_x, blockData.m_put_posi_y);			
		}
	}

	public List<BlockData> GetListBlockData()
	{
		return blockManager.getListBlock;
	}

	public void ReSetAllBlocks()
	{
		blockManager.ReSetAllBlocks();
		mapManager.ReSetAllBlocks();
	}

	public bool IsEndGame()
	{
		return mapManager.IsEndGame();
	}

	public int ShowHintBlockIndex()
	{
		return blockManager.ShowHintBlockIndex();
	}
}

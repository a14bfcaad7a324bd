using System.Collections.Generic;

/// <summary>
/// Piece model of the stage, the counterpart of MapManager. Pieces are found by their table index.
/// </summary>
public class BlockManager
{
	private List<BlockData> m_list_block;

	public List<BlockData> getListBlock
	{
		get { return m_list_block; }
	}

	public void Init()
	{
		m_list_block = new List<BlockData>();
	}

	public void SetTableData(TableStage stage_data, StageSaveData saved_data)
	{
		m_list_block.Clear();

		// A cleared normal stage reloaded with isLoadClearData starts with its pieces on their hint
		// cells, as MapManager and GameBlockManager lay it out; a negative hint column stays waiting.
		bool isLoadClear = saved_data.isClear && Singleton<DataManager>.Instance.m_game_type == GAME_TYPE.NORMAL && Singleton<DataManager>.Instance.isLoadClearData;

		for (int i = 0, i_max = stage_data.blocks.Length; i < i_max; i++)
		{
			BlockData blockData = new BlockData();
			blockData.SetData(stage_data.blocks[i]);

			if (isLoadClear && blockData.table_data.hint_posi_x >= 0)
			{
				blockData.m_put_posi_x = blockData.table_data.hint_posi_x;
				blockData.m_put_posi_y = blockData.table_data.hint_posi_y;
				blockData.state = BLOCK_STATE.PUT_MAP;
			}

			m_list_block.Add(blockData);
		}
	}

	public BlockData GetBlockDataByIndex(int index)
	{
		for (int i = 0, i_max = m_list_block.Count; i < i_max; i++)
		{
			if (m_list_block[i].table_data.index == index)
			{
				return m_list_block[i];
			}
		}

		return null;
	}

	public void PutBlockToMap(int index, int posi_x, int posi_y)
	{
		BlockData blockData = GetBlockDataByIndex(index);
		blockData.m_put_posi_x = posi_x;
		blockData.m_put_posi_y = posi_y;
	}

	public void PutBlockToWait(int index)
	{
		BlockData blockData = GetBlockDataByIndex(index);
		blockData.m_put_posi_x = -1;
		blockData.m_put_posi_y = -1;
	}

	public void ChangeBlockState(int index, BLOCK_STATE block_state)
	{
		GetBlockDataByIndex(index).state = block_state;
	}

	public void ReSetAllBlocks()
	{
		for (int i = 0, i_max = m_list_block.Count; i < i_max; i++)
		{
			m_list_block[i].state = BLOCK_STATE.PUT_WAIT;
			m_list_block[i].m_put_posi_x = -1;
			m_list_block[i].m_put_posi_y = -1;
		}
	}

	/// <summary>
	/// The first piece that is not on its hint cell and has not been hinted yet, or -1 when none is
	/// left. Pieces without a board position (negative hint column) never get a hint.
	/// </summary>
	public int ShowHintBlockIndex()
	{
		for (int i = 0, i_max = m_list_block.Count; i < i_max; i++)
		{
			BlockData blockData = m_list_block[i];
			if (blockData.table_data.hint_posi_x < 0 || blockData.m_is_show_hint || blockData.IsOnHintPosition())
			{
				continue;
			}

			blockData.m_is_show_hint = true;
			return blockData.table_data.index;
		}

		return -1;
	}
}

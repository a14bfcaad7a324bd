/*
 * Runs the puzzle blocks of one stage: the blocks the player moves, one half-transparent shadow
 * per block that marks a drop cell, and hint copies, all taken from and returned to
 * BlockTileManager's pool. SetStageData returns the old blocks, positions the root transforms for
 * the stage layout, builds shadows and then live blocks, and puts each block in the wait area or,
 * when restoring a cleared normal stage, on its hint cell. Pointer callbacks turn a block's local
 * position into a column and row on a grid where odd columns sit half a tile higher, and pass the
 * block's data index and cell to the actions given to SetBlockActions. Init must run first so the
 * tile gaps are loaded, and blocks are found by data index rather than list position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GameBlockManager : MonoBehaviour 
{
	[SerializeField] public Transform		m_trans_root_hint;
	[SerializeField] public Transform		m_trans_root_shadow;
	[SerializeField] public Transform		m_trans_root_put;
	[SerializeField] public Transform 		m_trans_root_wait;
	[SerializeField] public Transform 		m_trans_root_block;
	[SerializeField] public Sprite[]		m_sprite_block_tiles;
	[SerializeField] public TweenPosition	m_twp_wait_block;
	[SerializeField] public TweenPosition	m_twp_put_block;
	/// <summary>
	/// Grid spacing copied from TableManager in Init; until then both are zero and every computed
	/// position collapses to the origin.
	/// </summary>
	float		m_tile_gap_x;
	float		m_tile_gap_y;


	/// <summary>
	/// Live blocks and shadows are both filled in stage-data order, so entry i of each belongs to
	/// the same block; hints grow by one per ShowHintBlock call.
	/// </summary>
	List<GameBlock> 		m_list_blocks 			= new List<GameBlock>();
	List<GameBlock>			m_list_shadow			= new List<GameBlock>();
	List<GameBlock>			m_list_hint				= new List<GameBlock>();
	/// <summary>
	/// Shuffled sprites, where entry k is the sprite for block data index k.
	/// </summary>
	List<Sprite>  			m_list_tile_sprite		= new List<Sprite>();

	/// <summary>
	/// Checked first by every pointer callback; while false, all pointer input on blocks is
	/// ignored.
	/// </summary>
	bool					m_is_enable_move_block 	= false;

	/// <summary>
	/// Each action receives the block data index, then the column and row under the block.
	/// </summary>
	UnityAction<int, int, int> 		m_action_select_block;
	UnityAction<int, int, int> 		m_action_drag_block;
	UnityAction<int, int, int> 		m_action_end_drag_block;


	public void Init()
	{

		m_tile_gap_x			= Singleton<TableManager>.Instance.m_tile_gap_x;
		m_tile_gap_y			= Singleton<TableManager>.Instance.m_tile_gap_y;
	}

	/// <summary>
	/// Sets both tweens to slide in from 800 units left of the roots' current local positions, so
	/// they use whatever layout SetStageData last applied.
	/// </summary>
	public void InitStartEffect()
	{
		Vector3 from_put		= m_trans_root_block.localPosition; 
		from_put.x				-= 800f;
		m_twp_put_block.m_from	= from_put;
		m_twp_put_block.m_to 	= m_trans_root_block.localPosition;

		Vector3 from_wait		= m_trans_root_wait.localPosition; 
		from_wait.x				-= 800f;
		m_twp_wait_block.m_from	= from_wait;
		m_twp_wait_block.m_to 	= m_trans_root_wait.localPosition;

		m_twp_put_block.ResetStart();
		m_twp_wait_block.ResetStart();


	}

	public void ShowStartEffectClearBlock()
	{
		m_twp_put_block.Play();
	}

	public void ShowStartEffect()
	{

		m_twp_wait_block.Play();

		SoundManager.Instance.PlayEffectSound(SoundManager.SOUND_EFFECT_TYPE.SLIDER);
	}

	/// <summary>
	/// Moving the block to last sibling draws it above the other blocks under the same parent.
	/// </summary>
	public void ShowGameEndBlockEffect(int block_index)
	{
		GameBlock block = GetBlockByIndex(block_index);
		block.transform.SetAsLastSibling();
		block.EndEffectAction();
	}

	public void SetBlockState(int block_index, BLOCK_STATE block_state)
	{
		GameBlock block = GetBlockByIndex(block_index);
		block.BlockState = block_state;
	}

	/// <summary>
	/// Every block still in NONE state is animated back to the wait area and its shadow hidden; the
	/// shadow is taken by list position i, which matches because both lists share stage-data order.
	/// </summary>
	public void ApplicationFocus()
	{
		for(int i = 0, cnt = m_list_blocks.Count ; i < cnt ; ++i)
		{
			if(m_list_blocks[i].BlockState == BLOCK_STATE.NONE)
			{
				ResetWaitPosition(m_list_blocks[i]);
				HideShadowBlock(m_list_shadow[i]);
			}
		}
	}

	public void SetBlockActions(
		UnityAction<int, int, int> action_select_block, 
		UnityAction<int, int, int> action_drag_block, 
		UnityAction<int, int, int> action_end_drag_block)
	{
		m_action_select_block		= action_select_block;
		m_action_drag_block			= action_drag_block;
		m_action_end_drag_block		= action_end_drag_block;
	}

	public void SetStageData(TableStage stage_data, StageSaveData saved_data)
	{
		//복원 모드일 때에는 클리어 유무에 따라서 변경 가능하도록
		if(Singleton<DataManager>.Instance.m_game_type == GAME_TYPE.NORMAL && Singleton<DataManager>.Instance.isLoadClearData)
		{
			// A cleared stage that is being restored is locked, and an uncleared one stays
			// playable.
			SetEnableMoveBlock(!saved_data.isClear);
		}
		else
		{
			SetEnableMoveBlock(true);
		}

		// Sprites are shuffled first because both shadows and blocks look up their sprite by data
		// index, and old blocks are returned to the pool before new ones are taken.
		SetSpriteList( stage_data.blocks.Length );
		RemoveBlocks();

		// Roots are positioned before any block is placed under them.
		MoveBlock(stage_data.isEvenMap, stage_data.isEvenWaitBlock);
		CreateShadowBlocks(stage_data);

		for(int i = 0, cnt = stage_data.blocks.Length ; i < cnt ; ++i)
		{
			TableBlock data		 	= stage_data.blocks[i];
			GameBlock  block		= MonoSingleTon<BlockTileManager>.Instance.PopBlock();
			// data.index selects the sprite, so every index must be below blocks.Length.
			block.SetBlockData(data, m_list_tile_sprite[data.index], true);
			block.SetPointerActions(CallBackSelectBlock, CallBackDragBlock, CallBackEndDragBlock);
			block.SetActiveShadow(false);

			//복원 모드일 때에는 클리어 유무에 따라서 블록을 배치 하거나 대기시킨다
			if(saved_data.isClear && Singleton<DataManager>.Instance.m_game_type == GAME_TYPE.NORMAL && Singleton<DataManager>.Instance.isLoadClearData)
			{
				float posi_x = 0;
				float posi_y = 0;
				// A negative hint column means the block has no map cell, so it waits instead.
				if(data.hint_posi_x < 0)
				{
					ResetWaitPosition(block, true);
				}
				else
				{
					posi_x	=  m_tile_gap_x * data.hint_posi_x ;
					// Odd columns are raised half a tile: with gaps 100 and 80, hint cell (3,2)
					// gives x 300 and y 160 + 40 = 200.
					posi_y	= (m_tile_gap_y * data.hint_posi_y) + (data.hint_posi_x % 2 == 0 ? 0 : (m_tile_gap_y / 2));

					block.transform.SetParent(m_trans_root_put);
					block.transform.localPosition 	= new Vector3( posi_x, posi_y, 0);
					block.transform.localScale		= Vector3.one;
					block.BlockState				= BLOCK_STATE.PUT_MAP;
				}
			}
			else
			{
				ResetWaitPosition(block, true);
			}

			m_list_blocks.Add(block);
		}
	}

	/// <summary>
	/// Draws the indices 0 to count-1 in random order without repeats, for example [2,0,1], so
	/// block 0 gets sprite 2; m_sprite_block_tiles needs at least count entries.
	/// </summary>
	void SetSpriteList(int count)
	{
		m_list_tile_sprite.Clear();

		List<int> list_index = new List<int>();
		for(int i =0 ; i< count ; ++i)
		{
			list_index.Add(i);
		}

		while(list_index.Count > 0)
		{
			int rlt_index = list_index[Random.Range(0, list_index.Count)];
			list_index.Remove(rlt_index);

			m_list_tile_sprite.Add( m_sprite_block_tiles[rlt_index]);
		}
	}


	/// <summary>
	/// Shadows get no pointer actions; they stay hidden under the shadow root, tinted white at half
	/// alpha, until ShowShadowBlock shows one.
	/// </summary>
	void CreateShadowBlocks(TableStage stage_data)
	{
		for(int i = 0, cnt = stage_data.blocks.Length ; i < cnt ; ++i)
		{
			TableBlock data		 	= stage_data.blocks[i];
			GameBlock  block		= MonoSingleTon<BlockTileManager>.Instance.PopBlock();
			block.SetBlockData(data, m_list_tile_sprite[data.index], false);
			block.SetActiveShadow(false);
			block.transform.SetParent(m_trans_root_shadow);
			block.transform.localScale = Vector3.one;
			block.gameObject.SetActive(false);
			block.ChangeColor(new Color(1,1,1,0.5f));
			m_list_shadow.Add(block);
		}
	}


	/// <summary>
	/// The shadow, hint, block and put roots share one origin so a cell computed under any of them
	/// lands in the same place; the wait root is placed on its own.
	/// </summary>
	void MoveBlock(bool isEvenMap, bool isEvenWaitBlock)
	{
		if(isEvenMap)
		{
			m_trans_root_shadow.localPosition		= new Vector3(Singleton<TableManager>.Instance.m_even_map_x, Singleton<TableManager>.Instance.m_even_map_y, 0);
			m_trans_root_hint.localPosition			= new Vector3(Singleton<TableManager>.Instance.m_even_map_x, Singleton<TableManager>.Instance.m_even_map_y, 0);
			m_trans_root_block.localPosition		= new Vector3(Singleton<TableManager>.Instance.m_even_map_x, Singleton<TableManager>.Instance.m_even_map_y, 0);
			m_trans_root_put.localPosition			= new Vector3(Singleton<TableManager>.Instance.m_even_map_x, Singleton<TableManager>.Instance.m_even_map_y, 0);
		}
		else
		{
			m_trans_root_shadow.localPosition		= new Vector3(Singleton<TableManager>.Instance.m_odd_map_x, Singleton<TableManager>.Instance.m_odd_map_y, 0);
			m_trans_root_hint.localPosition			= new Vector3(Singleton<TableManager>.Instance.m_odd_map_x, Singleton<TableManager>.Instance.m_odd_map_y, 0);
			m_trans_root_block.localPosition		= new Vector3(Singleton<TableManager>.Instance.m_odd_map_x, Singleton<TableManager>.Instance.m_odd_map_y, 0);
			m_trans_root_put.localPosition			= new Vector3(Singleton<TableManager>.Instance.m_odd_map_x, Singleton<TableManager>.Instance.m_odd_map_y, 0);
		}

		if(isEvenWaitBlock)
		{
			m_trans_root_wait.localPosition			= new Vector3(Singleton<TableManager>.Instance.m_even_wait_block_x, Singleton<TableManager>.Instance.m_even_wait_block_y, 0);
		}
		else
		{
			m_trans_root_wait.localPosition			= new Vector3(Singleton<TableManager>.Instance.m_odd_wait_block_x, Singleton<TableManager>.Instance.m_odd_wait_block_y, 0);
		}
	}
	/// <summary>
	/// Always takes entry 0 until each list is empty; live and shadow blocks lose their pointer
	/// actions before going back to the pool, and hint blocks never had any set.
	/// </summary>
	public void RemoveBlocks()
	{
		while(m_list_blocks.Count > 0)
		{
			GameBlock block						= m_list_blocks[0];
			block.RemoveTiles();
			block.SetPointerActions(null, null ,null);
			MonoSingleTon<BlockTileManager>.Instance.PushBlock(block);

			m_list_blocks.Remove(block);
		}

		while(m_list_shadow.Count > 0)
		{
			GameBlock block						= m_list_shadow[0];
			block.RemoveTiles();
			block.SetPointerActions(null, null ,null);
			MonoSingleTon<BlockTileManager>.Instance.PushBlock(block);

			m_list_shadow.Remove(block);
		}

		while(m_list_hint.Count > 0)
		{
			GameBlock block						= m_list_hint[0];
			block.RemoveTiles();
			MonoSingleTon<BlockTileManager>.Instance.PushBlock(block);

			m_list_hint.Remove(block);
		}
	}


	/// <summary>
	/// Same cell formula as the stage restore, under the put root; this does not change BlockState.
	/// </summary>
	public void PutBlockToMap(int index, int posi_x, int posi_y)
	{
		GameBlock block		= GetBlockByIndex( index );

		float tmp_posi_x	=  m_tile_gap_x * posi_x ;
		float tmp_posi_y	= (m_tile_gap_y * posi_y) + (posi_x % 2 == 0 ? 0 : (m_tile_gap_y / 2));

		block.transform.SetParent(m_trans_root_put);
		block.transform.localPosition 	= new Vector3( tmp_posi_x, tmp_posi_y, 0);
		block.transform.localScale		= Vector3.one;
		block.SetTileArea(false);

	}

	public void ResetWaitPosition(int blockIndex, bool isImmediately = false)
	{
		GameBlock block		= GetBlockByIndex( blockIndex );
		ResetWaitPosition(block, isImmediately);
	}

	/// <summary>
	/// RESET_BLOCK is set first, so select and drag callbacks ignore the block while it travels
	/// back.
	/// </summary>
	void ResetWaitPosition(GameBlock block, bool isImmediately = false)
	{
		block.BlockState		= BLOCK_STATE.RESET_BLOCK;
		block.SetActiveTileBack(false);
		block.transform.SetParent(m_trans_root_wait);

		// This uses TableManager's gaps in integer arithmetic, so the half-tile offset is
		// truncated, for example 75 gives 37.
		int target_x 			= (block.GetBlockData.wait_posi_x * Singleton<TableManager>.Instance.m_tile_gap_x);
		int target_y 			= (Singleton<TableManager>.Instance.m_tile_gap_y * block.GetBlockData.wait_posi_y) + (block.GetBlockData.wait_posi_x % 2 == 0 ? 0 : (Singleton<TableManager>.Instance.m_tile_gap_y / 2));
		if(isImmediately)
		{
			SetWaitBlock(block, new Vector3(target_x, target_y, 0));
		}
		else
		{
			StartCoroutine(MoveBlock(block, new Vector3(target_x, target_y, 0)));
		}
	}

	/// <summary>
	/// time grows by ten times deltaTime, so the move takes about 0.1 s, around six frames at 60
	/// fps; Lerp clamps t at 1, and SetWaitBlock then snaps to the exact target.
	/// </summary>
	IEnumerator MoveBlock(GameBlock block, Vector3 vec_target)
	{
		Transform trans_target 		= block.transform;
		float time					= 0;
		Vector3 vec_from_posi		= trans_target.localPosition;
		Vector3 vec_from_scale		= trans_target.localScale;

		while(time < 1.0f)
		{
			time					+= Time.deltaTime * 10.0f;
			trans_target.localPosition 		= Vector3.Lerp(vec_from_posi, vec_target, time);
			trans_target.localScale			= Vector3.Lerp(vec_from_scale, Vector3.one, time);

			yield return null;
		}

		SetWaitBlock(block, vec_target);
	}

	/// <summary>
	/// Ends the return with shadow and tile area on and state PUT_WAIT.
	/// </summary>
	void SetWaitBlock(GameBlock block, Vector3 vec_target)
	{
		block.SetActiveShadow(true);
		block.SetTileArea(true);
		block.transform.localScale		= Vector3.one;
		block.transform.localPosition 	= vec_target;
		block.BlockState				= BLOCK_STATE.PUT_WAIT;
	}

	public void SetEnableMoveBlock(bool isEnable)
	{
		m_is_enable_move_block = isEnable;
	}

	/// <summary>
	/// Animates every block back, whatever its state.
	/// </summary>
	public void ReSetAllBlocks()
	{
		for(int i =0 , cnt = m_list_blocks.Count ; i < cnt ;++i )
		{
			ResetWaitPosition(m_list_blocks[i]);
		}
	}


	/// <summary>
	/// Each call takes a new hint copy from the pool, so repeated calls stack copies until
	/// RemoveBlocks; the hint cell is used as stored.
	/// </summary>
	public void ShowHintBlock(int block_index)
	{
		GameBlock block				= GetBlockByIndex(block_index);

		GameBlock hint_tile			= MonoSingleTon<BlockTileManager>.Instance.PopBlock();
		hint_tile.SetBlockData(block.GetBlockData, m_list_tile_sprite[block.GetBlockData.index], false);
		hint_tile.transform.SetParent(m_trans_root_hint);
		hint_tile.transform.localScale = Vector3.one;
		hint_tile.StartHintAlpha();

		float posi_x				=  m_tile_gap_x * block.GetBlockData.hint_posi_x;
		float target_y 				= (m_tile_gap_y * block.GetBlockData.hint_posi_y) + (block.GetBlockData.hint_posi_x % 2 == 0 ? 0 : (m_tile_gap_y / 2));
		hint_tile.transform.localPosition = new Vector3(posi_x, target_y, 0);

		m_list_hint.Add(hint_tile);
	}


	/// <summary>
	/// Only visibility and position change; the shadow stays under the shadow root.
	/// </summary>
	public void ShowShadowBlock(int block_index, int posi_x, int posi_y)
	{
		GameBlock block			= GetShadowByIndex(block_index);
		block.gameObject.SetActive(true);

		float tmp_posi_x		=  m_tile_gap_x * posi_x ;
		float tmp_posi_y		= (m_tile_gap_y * posi_y) + (posi_x % 2 == 0 ? 0 : (m_tile_gap_y / 2));
		block.transform.localPosition = new Vector3(tmp_posi_x , tmp_posi_y ,0);
	}

	public void HideShadowBlock(int block_index)
	{
		GameBlock shadow		= GetShadowByIndex(block_index);
		HideShadowBlock(shadow);
	}

	void HideShadowBlock(GameBlock shadow_block)
	{
		shadow_block.gameObject.SetActive(false);
	}

	/// <summary>
	/// Every block still in NONE state is reported to GameManager.PutFailedBlock by its data index.
	/// </summary>
	public void CheckAnySelectedBlock()
	{
		for(int i = 0, cnt = m_list_blocks.Count ; i < cnt ; ++i)
		{
			if(m_list_blocks[i].BlockState == BLOCK_STATE.NONE)
			{
				MonoSingleTon<GameManager>.Instance.PutFailedBlock(m_list_blocks[i].GetBlockData.index);
			}
		}
	}

	/// <summary>
	/// Linear search by data index; returns null when no shadow matches.
	/// </summary>
	GameBlock GetShadowByIndex(int index)
	{
		GameBlock rlt = null;
		for(int i = 0, cnt = m_list_shadow.Count ; i < cnt ; ++i)
		{
			if(m_list_shadow[i].GetBlockData.index == index)
			{
				rlt = m_list_shadow[i];
				break;
			}
		}
		return rlt;
	}

	/// <summary>
	/// Returns null when no block has the index, and the callers in this class use the result
	/// directly, so the index must exist.
	/// </summary>
	public GameBlock GetBlockByIndex(int index)
	{
		GameBlock rlt = null;
		for(int i = 0, cnt =m_list_blocks.Count ; i < cnt ;++i)
		{
			if(m_list_blocks[i].GetBlockData.index == index)
			{
				rlt = m_list_blocks[i];
				break;
			}
		}
		return rlt;
	}

	/// <summary>
	/// Reparenting to the block root, which shares the put root's origin, makes the local position
	/// readable as a map cell.
	/// </summary>
	void CallBackSelectBlock(GameBlock block, Vector3 vec_position, Vector3 vec_center)
	{
		if(m_is_enable_move_block == false)
		{
			return;
		}

		if(block.BlockState == BLOCK_STATE.RESET_BLOCK)
		{
			return;
		}

		block.SetActiveShadow(false);
		block.SetActiveTileBack(true);
		block.transform.SetParent(m_trans_root_block);
		block.transform.SetAsLastSibling();
		block.transform.localScale = Vector3.one;

		GetWorldToLocalPosition(block.transform, vec_position);
		SetSelectBlockPosition(block.transform, vec_center);

		Vector3 pos				= block.transform.localPosition;
		// Inverts the layout formula: with gaps 100 and 80, local (300,200) gives column 3, which
		// is odd, so 40 is removed and 160/80 gives row 2; cells off the map, including negative
		// ones, are passed on as they are.
		int posi_x				= Mathf.RoundToInt(pos.x / m_tile_gap_x);
		int posi_y				= Mathf.RoundToInt((pos.y - ((posi_x % 2 == 0 ? 0 : m_tile_gap_y /2)))/m_tile_gap_y);

		if(m_action_select_block != null)
		{
			m_action_select_block(block.GetBlockData.index, posi_x, posi_y);
		}



	}

	void CallBackDragBlock(GameBlock block, Vector3 vec_position, Vector3 vec_center)
	{
		if(m_is_enable_move_block == false)
		{
			return;
		}

		if(block.BlockState == BLOCK_STATE.RESET_BLOCK)
		{
			return;
		}

		// In any state other than NONE the full select step runs again, including the select
		// action, before the drag update.
		if(block.BlockState != BLOCK_STATE.NONE)
		{
			CallBackSelectBlock(block, vec_position, vec_center);
		}


		GetWorldToLocalPosition(block.transform, vec_position);
		SetSelectBlockPosition(block.transform, vec_center);

		Vector3 pos				= block.transform.localPosition;
		int posi_x				= Mathf.RoundToInt(pos.x / m_tile_gap_x);
		int posi_y				= Mathf.RoundToInt((pos.y - ((posi_x % 2 == 0 ? 0 : m_tile_gap_y /2)))/m_tile_gap_y);

		if(m_action_drag_block != null)
		{
			m_action_drag_block(block.GetBlockData.index, posi_x, posi_y);
		}

	}

	/// <summary>
	/// Unlike select and drag, this runs even for a block in RESET_BLOCK state.
	/// </summary>
	void CallBackEndDragBlock(GameBlock block, Vector3 vec_position, Vector3 vec_center)
	{
		if(m_is_enable_move_block == false)
		{
			return;
		}

		block.SetActiveTileBack(false);

		GetWorldToLocalPosition(block.transform, vec_position);
		SetSelectBlockPosition(block.transform, vec_center);

		Vector3 pos				= block.transform.localPosition;
		int posi_x				= Mathf.RoundToInt(pos.x / m_tile_gap_x);
		int posi_y				= Mathf.RoundToInt((pos.y - ((posi_x % 2 == 0 ? 0 : m_tile_gap_y /2)))/m_tile_gap_y);

		if(m_action_end_drag_block != null)
		{
			m_action_end_drag_block(block.GetBlockData.index, posi_x, posi_y);
		}
	}

	/// <summary>
	/// Adds the supplied center offset and raises the block 150 units.
	/// </summary>
	void SetSelectBlockPosition(Transform target, Vector3 vec_center)
	{
		Vector3 vec_posi 		= target.localPosition;
		vec_posi 				+= vec_center;
		vec_posi.y 				+= 150;
		target.localPosition 	= vec_posi;
	}

	/// <summary>
	/// Sets the world position, then zeroes local z; the local value depends on the current parent,
	/// so reparenting must happen first.
	/// </summary>
	Vector3 GetWorldToLocalPosition(Transform target, Vector3 world_position)
	{
		target.position 		= world_position;
		Vector3 localPos 		= target.localPosition;
			localPos.z 			= 0;
		target.localPosition 	= localPos;
		return localPos;
	}
}

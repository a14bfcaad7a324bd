/*
 * Runs one stage of play. Init builds the logical HexaManager and the map and block views, then
 * hooks the block drag callbacks into them. StartGame loads the selected stage into both and runs
 * a timed intro. From then on the select, drag and drop callbacks update the logic first and the
 * view second, and each drop checks for a full board. A full board starts an end sequence that
 * opens the result popup for the game type. While play is active, Update tracks idle time and
 * shows a hint animation after ten seconds without input.
 */
using Firebase.Analytics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameManager : MonoSingleTon<GameManager>
{
	public GameMapManager mapmanager;
	public GameBlockManager blockmanager;
	public InGameUI inGameUI;
	public HintEffect hintEffect;
	[HideInInspector]
	public HexaManager hexamanager;
	public UnityEngine.EventSystems.EventSystem event_system;
	/// <summary>
	/// Map size kept as floats for the drag bounds check; copied from TableManager in Init.
	/// </summary>
	private float m_max_x;
	private float m_max_y;
	/// <summary>
	/// Last grid cell reported by a drag; -1 means none yet, so the next drag event is always
	/// evaluated.
	/// </summary>
	private int current_x;
	private int current_y;
	/// <summary>
	/// True while the idle hint animation is shown; CheckAnimAction stops counting until input
	/// clears it.
	/// </summary>
	private bool m_twinkle_show;
	/// <summary>
	/// Seconds without input; reset to 0 on any input or when the 10 s limit fires.
	/// </summary>
	private float m_any_action_time;
	/// <summary>
	/// Gates Update: set by StartGame, cleared by CloseGame and EndGame.
	/// </summary>
	private bool m_check_any_action;

	/// <summary>
	/// Forwards pause and resume to analytics and the stage. Only on resume are prefs saved, the
	/// block view notified and the pause-ad flag cleared.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		Singleton<AnalyticsManager>.Instance.OnPause(pause);
		Singleton<DataManager>.Instance.stage.PauseGame(pause);

		if (!pause)
		{
			PlayerPrefs.Save();
			blockmanager.ApplicationFocus();
			AdManager.Instance.isNotShowPauseAd = false;
		}
	}

	private void OnApplicationQuit()
	{
		AdManager.Instance.Release();
		Singleton<AnalyticsManager>.Instance.Release();
		PlayerPrefs.Save();
		// After releasing ads and analytics and saving prefs, cancels Unity's normal quit and ends
		// the process directly.
		Application.CancelQuit();
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}

	/// <summary>
	/// Must run before StartGame, whose LoadStageData uses hexamanager. The drag threshold starts
	/// at the out-of-game value until StartGame switches it.
	/// </summary>
	public void Init()
	{
		m_max_x = Singleton<TableManager>.Instance.m_map_max_x;
		m_max_y = Singleton<TableManager>.Instance.m_map_max_y;

		hexamanager = new HexaManager();

		hexamanager.Init();
		blockmanager.Init();
		mapmanager.Init();

		ChangeDragThreshold(false);

		blockmanager.SetBlockActions(CallBackSelectBlock, CallBackDragBlock, CallBackEndDragBlock);
	}

	/// <summary>
	/// Order matters here. LoadStageData moves the map root before InitStartEffect reads that
	/// position as its tween target, and the intro coroutine starts last.
	/// </summary>
	public void StartGame()
	{
		m_check_any_action = true;
		SetActiveWaitTimeOutAction(false);

		ChangeDragThreshold(true);

		MonoSingleTon<UIManager>.Instance.ChangeBackground(UIManager.BACKGROUND_TYPE.MODE);

		LoadStageData();

		inGameUI.InitStartEffect();
		mapmanager.InitStartEffect();
		blockmanager.InitStartEffect();

		Singleton<DataManager>.Instance.stage.StartStage();

		StartCoroutine(ShowStartEffect());
	}

	/// <summary>
	/// Shows the classic tutorial prefab for theme 1, stages 1 and 2, while the matching
	/// PlayerPrefs flag is still 0. Nothing here sets those flags.
	/// </summary>
	private void CheckTutorial()
	{
		if (Singleton<DataManager>.Instance.stage.m_select_mode == MODE_TYPE.CLASSIC && Singleton<DataManager>.Instance.stage.m_select_theme_index == 1 && Singleton<DataManager>.Instance.stage.m_select_stage_index == 1 && PlayerPrefs.GetInt("TUTORIAL_CLASSIC_FIRST", 0) == 0)
		{
			GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Tutorial/TutorialClassic"));
		}
		else if (Singleton<DataManager>.Instance.stage.m_select_mode == MODE_TYPE.CLASSIC && Singleton<DataManager>.Instance.stage.m_select_theme_index == 1 && Singleton<DataManager>.Instance.stage.m_select_stage_index == 2 && PlayerPrefs.GetInt("TUTORIAL_CLASSIC_SECOND", 0) == 0)
		{
			GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Tutorial/TutorialClassic"));
		}
	}

	/// <summary>
	/// The timeline runs UI at 0 s, the map and clear-block effect at 0.5 s, the blocks at 0.8 s
	/// and PLAY at 1.15 s. The tutorial check runs after PLAY.
	/// </summary>
	private IEnumerator ShowStartEffect()
	{
		Singleton<DataManager>.Instance.SetGameState(GAME_STATE.START_EFFECT);
		inGameUI.ShowStartEffect();
		yield return new WaitForSeconds(0.5f);
		mapmanager.ShowStartEffect();
		blockmanager.ShowStartEffectClearBlock();
		yield return new WaitForSeconds(0.3f);
		blockmanager.ShowStartEffect();
		yield return new WaitForSeconds(0.35f);
		Singleton<DataManager>.Instance.SetGameState(GAME_STATE.PLAY);
		
		CheckTutorial();
	}

	public void CloseGame()
	{
		m_check_any_action = false;
		SetActiveWaitTimeOutAction(false);

		ChangeDragThreshold(false);
		Singleton<DataManager>.Instance.SetGameState(GAME_STATE.END);
	}

	private void LoadStageData()
	{
		TableStage tableStage = Singleton<TableManager>.Instance.stage.GetStageData(Singleton<DataManager>.Instance.stage.m_select_mode, Singleton<DataManager>.Instance.stage.m_select_theme_index, Singleton<DataManager>.Instance.stage.m_select_stage_index);

		// Old blocks are removed before the new stage's logic and views are built. The saved stage
		// data feeds both the logic and the block view.
		blockmanager.RemoveBlocks();
		hexamanager.SetStageData(tableStage, Singleton<DataManager>.Instance.stage.m_select_stage_data);
		mapmanager.SetStageData(tableStage);
		blockmanager.SetStageData(tableStage, Singleton<DataManager>.Instance.stage.m_select_stage_data);
	}

	/// <summary>
	/// Lets hexamanager free any map cells the block held, then marks it selected. It resets the
	/// drag cache so the first drag position is always processed.
	/// </summary>
	private void CallBackSelectBlock(int block_index, int posi_x, int posi_y)
	{
		SoundManager.Instance.PlayEffectSound(SoundManager.SOUND_EFFECT_TYPE.BLOCK_SELECT);

		hexamanager.SelectBlock(block_index, posi_x, posi_y);
		hexamanager.ChangeBlockState(block_index, BLOCK_STATE.SELECTED);
		blockmanager.SetBlockState(block_index, BLOCK_STATE.SELECTED);
		
		current_x = -1;
		current_y = -1;
	}

	private void CallBackDragBlock(int block_index, int posi_x, int posi_y)
	{
		// Drags report the same cell many times in a row; returning early skips recomputing the
		// preview.
		if (current_x == posi_x && current_y == posi_y)
		{
			return;
		}

		current_x = posi_x;
		current_y = posi_y;

		// Outside the grid nothing can be placed, so the shadow is hidden. For a map 7 wide, x = 7
		// fails posi_x >= m_max_x.
		if (posi_x < 0 || posi_y < 0 || posi_x >= m_max_x || posi_y >= m_max_y)
		{
			blockmanager.HideShadowBlock(block_index);
			return;
		}

		if (hexamanager.IsEnablePutBlock(block_index, posi_x, posi_y))
		{
			blockmanager.ShowShadowBlock(block_index, posi_x, posi_y);
		}
		else
		{
			blockmanager.HideShadowBlock(block_index);
		}
	}

	/// <summary>
	/// There is no bounds check here, because MapManager.IsEnablePutBlock rejects any tile that
	/// lands outside the grid.
	/// </summary>
	private void CallBackEndDragBlock(int block_index, int posi_x, int posi_y)
	{
		blockmanager.HideShadowBlock(block_index);

		if (hexamanager.IsEnablePutBlock(block_index, posi_x, posi_y))
		{
			SoundManager.Instance.PlayEffectSound(SoundManager.SOUND_EFFECT_TYPE.BLOCK_PUT_MAP);

			// Logic is updated before the view, so the block record already holds its put
			// position.
			hexamanager.PutBlockToMap(block_index, posi_x, posi_y);
			hexamanager.ChangeBlockState(block_index, BLOCK_STATE.PUT_MAP);
			blockmanager.SetBlockState(block_index, BLOCK_STATE.PUT_MAP);
			blockmanager.PutBlockToMap(block_index, posi_x, posi_y);
		}
		else
		{
			PutFailedBlock(block_index);
		}

		current_x = -1;
		current_y = -1;

		// Runs after every drop, whether the block was placed or not.
		CheckEndGame();
	}

	/// <summary>
	/// Sends the block back to its waiting slot. The logic state becomes PUT_WAIT while the view
	/// receives RESET_BLOCK.
	/// </summary>
	public void PutFailedBlock(int block_index)
	{
		SoundManager.Instance.PlayEffectSound(SoundManager.SOUND_EFFECT_TYPE.BLOCK_PUT_FAIL);

		hexamanager.PutBlockToWait(block_index);
		hexamanager.ChangeBlockState(block_index, BLOCK_STATE.PUT_WAIT);
		blockmanager.SetBlockState(block_index, BLOCK_STATE.RESET_BLOCK);
		blockmanager.ResetWaitPosition(block_index, false);
	}

	public void CheckEndGame()
	{
		if (hexamanager.IsEndGame())
		{
			Debug.Log("End Game");
			StartCoroutine(EndGame());
		}
	}

	/// <summary>
	/// Locks input, then plays one clear effect per block on the map, 0.2 s apart, plus a final 0.2
	/// s. With 3 placed blocks, END is set after 0.8 s. Only then is the stage cleared and a popup
	/// chosen.
	/// </summary>
	private IEnumerator EndGame()
	{
		m_check_any_action = false;
		SetActiveWaitTimeOutAction(false);
		blockmanager.SetEnableMoveBlock(false);
		ChangeDragThreshold(false);

		Singleton<DataManager>.Instance.SetGameState(GAME_STATE.END_EFFECT);

		MonoSingleTon<UIManager>.Instance.ClosePopup(UIManager.POPUP_TYPE.POPUP_PAUSE);

		List<BlockData> list_block_datas = hexamanager.GetListBlockData();

		WaitForSeconds wfs = new WaitForSeconds(0.2f);
		// Reset to 0 before the run of BLOCK_CLEAR_EFFECT sounds below.
		SoundManager.Instance.m_block_clear_effect_index = 0;
		for (int i = 0, i_max = list_block_datas.Count; i < i_max; i++)
		{
			if (list_block_datas[i].state == BLOCK_STATE.PUT_MAP)
			{
				blockmanager.ShowGameEndBlockEffect(list_block_datas[i].table_data.index);

				SoundManager.Instance.PlayEffectSound(SoundManager.SOUND_EFFECT_TYPE.BLOCK_CLEAR_EFFECT);
				yield return wfs;
			}
		}

		yield return wfs;		

		Singleton<DataManager>.Instance.SetGameState(GAME_STATE.END);

		if (Singleton<DataManager>.Instance.m_game_type == GAME_TYPE.NORMAL)
		{
			Singleton<DataManager>.Instance.stage.ClearStage();
			// A normal stage opens the hint-stage result popup when the bonus flag is set,
			// otherwise the standard clear popup. A daily game opens a popup only when
			// CheckClearDaily returns true.
			if (Singleton<DataManager>.Instance.uidata.m_is_show_bonus_stage_popup)
			{
				MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_RESULT_CLEAR_HINT_STAGE);
			}
			else
			{
				MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_RESULT_CLEAR_STAGE);
			}
		}
		else if (Singleton<DataManager>.Instance.m_game_type == GAME_TYPE.DAILY)
		{
			if (Singleton<DataManager>.Instance.daily.CheckClearDaily())
			{
				MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_DAILY_CLEAR);
			}
		}
	}

	/// <summary>
	/// Clears every block in the logic and the view and re-enables moving, which EndGame turns off.
	/// </summary>
	public void ReSetAllBlocks()
	{
		hexamanager.ReSetAllBlocks();

		blockmanager.SetEnableMoveBlock(true);
		blockmanager.ReSetAllBlocks();
	}

	/// <summary>
	/// Returns false when there is no hint (index -1). The cell is turned into a position with the
	/// map's column stagger: gaps 60 and 70 and cell (3,2) give x = 180, y = 140 + 35 = 175. The
	/// block appears only when the effect calls back.
	/// </summary>
	public bool ShowHintBlock()
	{
		int hint_block_index = hexamanager.ShowHintBlockIndex();
		if (hint_block_index == -1)
		{
			return false;
		}

		SoundManager.Instance.PlayEffectSound(SoundManager.SOUND_EFFECT_TYPE.HINT_USE);

		GameBlock hint_block = blockmanager.GetBlockByIndex(hint_block_index);
		float gap_x = Singleton<TableManager>.Instance.m_tile_gap_x;
		float gap_y = Singleton<TableManager>.Instance.m_tile_gap_y;

		float x = gap_x * hint_block.GetBlockData.hint_posi_x;
		float y = gap_y * hint_block.GetBlockData.hint_posi_y + ((hint_block.GetBlockData.hint_posi_x % 2 == 0) ? 0 : gap_y / 2);
		Vector3 hint_position = new Vector3(x, y, 0);

		hintEffect.ShowHintItem(hint_position, delegate ()
		{
			blockmanager.ShowHintBlock(hint_block_index);
		});

		return true;
	}

	public void ChangeDragThreshold(bool inGame)
	{
		if (inGame)
		{
			// During play a drag starts after 5 px of movement; outside play the dpi-based value
			// below applies.
			event_system.pixelDragThreshold = 5;
		}
		else
		{
			// About 0.5 cm in pixels: dpi / 2.54 is pixels per cm. At 320 dpi that is (int)62.99 =
			// 62 px. Screen.dpi can be 0 on some devices, which gives a threshold of 0.
			event_system.pixelDragThreshold = (int)(0.5f * Screen.dpi / 2.54f);
		}
	}

	/// <summary>
	/// Adds frame time until the total passes 10 s, then shows the hint animation and restarts from
	/// 0. While the animation is shown, no time is added.
	/// </summary>
	private void CheckAnimAction()
	{
		if (m_twinkle_show)
		{
			return;
		}

		m_any_action_time += Time.deltaTime;
		if (m_any_action_time > 10f)
		{
			m_any_action_time = 0f;

			SetActiveWaitTimeOutAction(true);
		}
	}

	/// <summary>
	/// With no finger down, the block view checks for any block left selected. Any input resets the
	/// idle timer and hides the hint animation.
	/// </summary>
	private void Update()
	{
		if (!m_check_any_action)
		{
			return;
		}

		if (Input.touchCount == 0)
		{
			blockmanager.CheckAnySelectedBlock();
		}

		if (Input.anyKey)
		{
			m_any_action_time = 0f;

			SetActiveWaitTimeOutAction(false);
		}
		else
		{
			CheckAnimAction();
		}
	}

	private void SetActiveWaitTimeOutAction(bool isActive)
	{
		inGameUI.ShowHintAnimation(isActive);

		m_twinkle_show = isActive;
	}
}

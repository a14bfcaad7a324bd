using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of the stage grid; shows lock, clear star and number for a single StageSaveData and
/// starts that stage when clicked.
/// </summary>
public class StageItem : MonoBehaviour
{
	// stage number button
	public Button m_btn_stage = null;

	// enable or disable object - back
	public GameObject m_obj_back_enable = null;
	public GameObject m_obj_back_disable = null;

	// star active object
	public GameObject m_obj_star = null;

	// lock object
	public GameObject m_obj_lock = null;

	// stage number (ex. 1-1, 1-2 ...)
	public ImageNumber m_num_stage_index = null;

	// stage background image
	public Image m_img_back = null;

	// stage back background image
	public Sprite[] m_array_sprite_back = null;

	//=========================================================

	private StageSaveData m_stage_data    = null;

	//=========================================================

	void Awake()
	{
		m_num_stage_index.Init();
	}

	/// <summary>
	/// Listeners are added on enable and removed on disable so a pooled or re-shown cell never
	/// holds the click handler twice.
	/// </summary>
	void OnEnable()
	{
		AddButtonEvent();
	}

	void OnDisable()
	{
		RemoveButtonEvent();
	}

	private void AddButtonEvent()
	{
		m_btn_stage.onClick.AddListener(OnClickStage);
	}

	private void RemoveButtonEvent()
	{
		m_btn_stage.onClick.RemoveListener(OnClickStage);
	}

	private void OnClickStage()
	{
		// play sound
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		// not open stage!
		if (m_stage_data.isOpen == false) { return; }

		// SELECTED_STAGE setting
		Singleton<DataManager>.Instance.SetGameType(GAME_TYPE.NORMAL);
		// Game type is set before the stage index, and both before the fade, so the in-game scene
		// reads them when StartGame runs.
		Singleton<DataManager>.Instance.stage.SetSelectedStage(m_stage_data.index);

		// scene change (fade in/out)
		MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f, () =>
		{
			// change scene in game
			MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.INGAME);

			// move the first stage
			MonoSingleTon<GameManager>.Instance.StartGame();
		});
	}

	// set stage data
	public void SetData(StageSaveData stage_data)
	{
		// Kept so OnClickStage and GetStageBackSprite can read it later; SetData must run before
		// the first click or those reads fail.
		m_stage_data = stage_data;

		// set stage number button
		m_btn_stage.enabled = stage_data.isOpen;

		// set stage back sprite
		m_img_back.sprite = GetStageBackSprite();

		// enable or disable back object (enabled only if stage is open and not cleared)
		bool back_enable = (m_stage_data.isOpen == true && m_stage_data.isClear == false);
		// Exactly one of the two backs is shown: the enable back only for an open, not-yet-cleared
		// stage.
		m_obj_back_enable.SetActive(back_enable);
		m_obj_back_disable.SetActive(!back_enable);


		// number image set
		m_num_stage_index.SetNumber(m_stage_data.index);

		// if stage is clear, star setting
		m_obj_star.SetActive(stage_data.isClear);

		// lock open/close
		m_obj_lock.SetActive(!stage_data.isOpen);
		// number open/close
		m_num_stage_index.gameObject.SetActive(stage_data.isOpen == true);
	}

	/// <summary>
	/// Needs at least three sprites: index 0 locked, 1 open, 2 cleared.
	/// </summary>
	private Sprite GetStageBackSprite()
	{
		// close stage (open = false, clear = false) : first sprite
		if (m_stage_data.isOpen == false)
		{
			return m_array_sprite_back[0];
		}
		// normal stage (open = true, clear = false) : second sprite
		else if (m_stage_data.isOpen == true && m_stage_data.isClear == false)
		{
			return m_array_sprite_back[1];
		}
		// clear stage (open = true, clear = true) : third sprite
		else if (m_stage_data.isOpen == true && m_stage_data.isClear == true)
		{
			return m_array_sprite_back[2];
		}

		// Reached only for a closed stage that is marked cleared, which the first branch already
		// catches, so in practice this is not hit.
		return null;
	}
}

/*
 * One row of the daily mission list. SetData stores a DailyMissionData and sets the title sprite,
 * the lock, unlock and clear markers, a progress count of 0 or 1, and the stars needed to open the
 * mission. A language change only rewrites the info text. A click first lets daily roll over to a
 * new day. Then, based on the stored data, it either shows a notice popup for a locked or
 * already-rewarded mission or starts the mission's stage in the DAILY game type.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollDailyItem : NaBase.Custom_Scrollrect_Item {

	public GameObject	m_obj_lock;
	public GameObject	m_obj_unlock;
	public Button		m_btn_daily;
	public Text			m_text_info;

	public GameObject	m_obj_clear;
	public Image		m_img_title;
	public Image		m_img_back;
	public RectTransform m_trans_open_star;

	public ImageNumber	m_num_current_count;
	public ImageNumber	m_num_max_count;
	public ImageNumber	m_num_open_star;
	public Sprite[]		m_array_sprite_title;

	//==========================================================================

	private DailyMissionData m_daily_data;

	/// <summary>
	/// imageNumber 에 사용하는 숫자를 미리 캐싱하여
	/// 연산량을 줄이는 작업 입니다.
	/// 특정 숫자 이미지 사용 갯수가 정해져 있다면 
	/// Awake 에서 해당 갯수만큼 Cache 해 놓는다.
	/// </summary>
	protected override void Awake ()
	{
		this.m_num_current_count.Init();
		this.m_num_max_count.Init();
		this.m_num_open_star.Init ();
	}

	#region MonoBehaviour

	protected override void OnEnable()
	{
		this.AddButtonEvent();
		Singleton<DataManager>.Instance.m_event_change_language.AddListener (SetLanguage);
	}

	protected override void OnDisable()
	{
		this.RemoveButtonEvent ();
		Singleton<DataManager>.Instance.m_event_change_language.RemoveListener (SetLanguage);
	}

	#endregion

	#region Private Method

	private void AddButtonEvent()
	{
		this.m_btn_daily.onClick.AddListener(this.OnClickDaily);
	}

	private void RemoveButtonEvent()
	{
		this.m_btn_daily.onClick.RemoveListener(this.OnClickDaily);
	}

	private void OnClickDaily()
	{
		// A true result from CheckNewDayMission ends the click here, before the stored data is
		// used.
		if (Singleton<DataManager>.Instance.daily.CheckNewDayMission ()) {
			return;
		}

		if (this.m_daily_data == null) {
			return;
		}

		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		// The selected type is set on every path below, including the notice popups.
		Singleton<DataManager>.Instance.daily.SetSelectedDaily (this.m_daily_data.type);

		// 잠금 상태.
		if (!this.m_daily_data.isOpen) {
			// The notice depends on whether m_star_count has reached the open cost. For example,
			// with open 30, having 30 stars gives DAILY_MISSION_ENABLE and 29 stars gives
			// DAILY_MISSION_LACK_STAR.
			if (this.m_daily_data.open <= Singleton<DataManager>.Instance.m_star_count) {
				Singleton<DataManager>.Instance.SetNoticeType (NOTICE_TYPE.DAILY_MISSION_ENABLE);
				MonoSingleTon<UIManager>.Instance.OpenPopup (UIManager.POPUP_TYPE.POPUP_NOTICE_DAILY);
			} else {
				Singleton<DataManager>.Instance.SetNoticeType (NOTICE_TYPE.DAILY_MISSION_LACK_STAR);
				MonoSingleTon<UIManager>.Instance.OpenPopup (UIManager.POPUP_TYPE.POPUP_NOTICE_DAILY);
			}
		}
		else if (this.m_daily_data.isClear && this.m_daily_data.isGetReward) {
			// An open mission that is cleared and already rewarded gets only the "already" notice.
			Singleton<DataManager>.Instance.SetNoticeType (NOTICE_TYPE.DAILY_MISSION_ALREADY);
			MonoSingleTon<UIManager>.Instance.OpenPopup (UIManager.POPUP_TYPE.POPUP_NOTICE_DAILY);
		}
		else if (!this.m_daily_data.isClear) {
			// For an open, uncleared mission, the game type, mode, theme and stage are all set
			// before the fade, so they are in place when StartGame runs after OpenScene. An open,
			// cleared mission whose reward is not yet taken matches no branch, so only the sound
			// and the selection happen.
			Singleton<DataManager>.Instance.SetGameType(GAME_TYPE.DAILY);

			Singleton<DataManager>.Instance.stage.SetSelectedMode (this.m_daily_data.mode);
			Singleton<DataManager>.Instance.stage.SetSelectedTheme (this.m_daily_data.theme_index);
			Singleton<DataManager>.Instance.stage.SetSelectedStage (this.m_daily_data.stage_index);

			MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f, () =>
				{
					MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.INGAME);
					MonoSingleTon<GameManager>.Instance.StartGame();
				});
		}
	}

	#endregion


	#region Public Method

	/// <summary>
	/// Clicks and SetLanguage do nothing until this has stored data. getTitleSprite indexes the
	/// sprite array by the enum's integer value, so the array order must follow DAILY_MISSION_TYPE.
	/// </summary>
	public void SetData(DailyMissionData daily_data)
	{
		this.m_daily_data = daily_data;

		this.m_img_title.sprite = this.getTitleSprite(this.m_daily_data.type);
		this.m_img_title.SetNativeSize();

		this.m_obj_clear.SetActive (this.m_daily_data.isClear);
		this.m_obj_lock.SetActive (!this.m_daily_data.isOpen);
		this.m_obj_unlock.SetActive (this.m_daily_data.isOpen);

		// Progress is always shown out of 1: 1/1 when cleared and 0/1 otherwise.
		this.m_num_current_count.SetNumber (this.m_daily_data.isClear ? 1 : 0);
		this.m_num_max_count.SetNumber (1);

		this.SetOpenStar ();

		this.SetLanguage ();
	}

	/// <summary>
	/// Centers the icon and number pair at y -22. The icon shifts left by half the number width,
	/// the number shifts right by half the icon width, and each is pulled 3 units toward the
	/// center. For example, a number width of 40 and an icon width of 30 give the icon x -17 and
	/// the number x 12.
	/// </summary>
	private void SetOpenStar()
	{
		this.m_num_open_star.SetNumber (this.m_daily_data.open);

		float number_width = this.m_num_open_star.GetTotalWidth ();
		float star_width = this.m_trans_open_star.sizeDelta.x;
		this.m_trans_open_star.localPosition = new Vector3 (- number_width / 2 + 3.0f, -22, 0 );
		this.m_num_open_star.transform.localPosition = new Vector3 (star_width / 2 - 3.0f, -22, 0 );
	}

	Sprite getTitleSprite(DAILY_MISSION_TYPE type)
	{
		return this.m_array_sprite_title [(int)type];
	}

	/// <summary>
	/// Returns a fixed English level range for each type, and an empty string for any other value.
	/// </summary>
	string getTextInfo(DAILY_MISSION_TYPE type)
	{
		string result = string.Empty;
		
		switch (type) {
		case DAILY_MISSION_TYPE.EASY:
			result = "Block 3 to 6 levels";
			break;
		case DAILY_MISSION_TYPE.NORMAL:
			result = "Block 5 to 6 levels";
			break;
		case DAILY_MISSION_TYPE.HARD:
			result = "Block 6 to 8 levels";
			break;
		case DAILY_MISSION_TYPE.MASTER:
			result = "Block 8 to 9 levels";
			break;
		case DAILY_MISSION_TYPE.JUNIOR:
			result =  "Block 4 to 6 levels";
			break;
		default:
			break;
		}

		return result;
	}

	void SetLanguage()
	{
		if (null == this.m_daily_data) {
			return;
		}

		this.m_text_info.text = this.getTextInfo (this.m_daily_data.type);
	}

	#endregion

}

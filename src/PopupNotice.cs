/*
 * Mode-unlock notice popup whose buttons, title and text depend on DataManager.m_notice_type.
 * OPEN_MODE_ENABLE offers Yes and No, where Yes unlocks the selected mode with stars.
 * OPEN_MODE_LACK_STAR offers OK and Unlock, where Unlock starts an in-app purchase; the other two
 * types just confirm with OK. Choices are stored in two flags and acted on only after the close
 * animation finishes, and both follow-ups open the notice popup again. Star count and language
 * changes update the popup while it is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupNotice : PopupBase {

	public Button m_btn_ok;
	public Button m_btn_unlock;
	public Button m_btn_yes;
	public Button m_btn_no;

	public Image m_img_title;
	public Text m_text_contents_top;
	public Text m_text_contents_middle;
	public Text m_text_contents_middle2;
	public Text m_text_contents_bottom;

	public ImageNumber m_num_stars;

	public Sprite[] m_array_sprite_titles;

	/// <summary>
	/// Set by Unlock or Yes and cleared on each enable. Only one can be set per showing, because
	/// the first click calls Close, which removes every button listener.
	/// </summary>
	bool isSelectPurchase = false;
	bool isSelectOpenMode = false;

	public override void AndroidBackKey () {
		if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE) {
			return;
		}
		base.AndroidBackKey ();
		Close ();
	}

	protected override void Awake () {
		base.Awake ();

		// Done once per object rather than on each enable.
		m_num_stars.Init ();
	}

	protected override void OnEnable () {
		base.OnEnable ();

		isSelectPurchase = false;
		isSelectOpenMode = false;

		// Keeps the star number current if the count changes while the notice is open.
		Singleton<DataManager>.Instance.m_event_star_count.AddListener (SetUIStar);
		Singleton<DataManager>.Instance.m_event_change_language.AddListener (SetLanguage);
		SetUI ();
		SetLanguage ();
	}

	public override void OnCompleteOpenAnimation() {
		base.OnCompleteOpenAnimation ();
		AddButtonEvent ();
	}

	public override void Close() {
		base.Close ();
		RemoveButtonEvent ();
		Singleton<DataManager>.Instance.m_event_star_count.RemoveListener (SetUIStar);
		Singleton<DataManager>.Instance.m_event_change_language.RemoveListener (SetLanguage);
	}

	public override void OnCompleteCloseAnimation() {
		// EndClose runs first, and then the chosen follow-up opens the next notice.
		base.OnCompleteCloseAnimation ();
		if (isSelectPurchase) {
			// Registered before Purchase so that it is in place when the purchase completes.
			InAppManager.Instance.SetActionComplete (
				()=> {
					// Opens the notice again once the purchase flow reports completion.
					MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_NOTICE);
				});
			InAppManager.Instance.Purchase (Singleton<TableManager>.Instance.inapp.getInappDataByIndex(getInAppIndex()).id);
		}
		if (isSelectOpenMode) {
			OpenMode ();
		}
	}

	void AddButtonEvent () {
		m_btn_ok.onClick.AddListener (OnClickOK);
		m_btn_unlock.onClick.AddListener (OnClickUnLock);
		m_btn_yes.onClick.AddListener (OnClickYes);
		m_btn_no.onClick.AddListener (OnClickNo);
	}

	void RemoveButtonEvent () {
		m_btn_ok.onClick.RemoveListener (OnClickOK);
		m_btn_unlock.onClick.RemoveListener (OnClickUnLock);
		m_btn_yes.onClick.RemoveListener (OnClickYes);
		m_btn_no.onClick.RemoveListener (OnClickNo);
	}

	void OnClickOK () {
		SoundManager.Instance.PlayUISound (SoundManager.SOUND_UI_TYPE.OK);
		Close ();
	}

	void OnClickUnLock () {
		SoundManager.Instance.PlayUISound (SoundManager.SOUND_UI_TYPE.OK);
		isSelectPurchase = true;
		Close ();
	}

	void OnClickYes () {
		SoundManager.Instance.PlayUISound (SoundManager.SOUND_UI_TYPE.OK);
		isSelectOpenMode = true;
		Close ();
	}

	void OnClickNo () {
		SoundManager.Instance.PlayUISound (SoundManager.SOUND_UI_TYPE.CANCEL);
		Close ();
	}

	/// <summary>
	/// Runs after the close animation and reads the mode selected in DataManager's stage data.
	/// </summary>
	void OpenMode () {
		GameModeData mode_data = Singleton<DataManager>.Instance.stage.m_select_mode_data;

		// Marks the mode open, then switches the notice type so the reopened popup shows the
		// star-unlock confirmation.
		Singleton<DataManager>.Instance.stage.OpenModeByStar (mode_data.mode);
		Singleton<DataManager>.Instance.SetNoticeType (NOTICE_TYPE.OPEN_MODE_STAR);
		MonoSingleTon<UIManager>.Instance.OpenPopup (UIManager.POPUP_TYPE.POPUP_NOTICE);
		Singleton<AnalyticsManager>.Instance.SendUseStar (mode_data.mode, -1);
	}

	void SetUI () {
		// Shows the current count once; later changes arrive through m_event_star_count.
		SetUIStar(Singleton<DataManager>.Instance.m_star_count);

		// Any other notice type leaves the buttons as the previous showing set them.
		switch (Singleton<DataManager>.Instance.m_notice_type) {
		case NOTICE_TYPE.OPEN_MODE_ENABLE:
			m_btn_unlock.gameObject.SetActive (false);
			m_btn_ok.gameObject.SetActive (false);
			m_btn_yes.gameObject.SetActive (true);
			m_btn_no.gameObject.SetActive (true);
			// The sprite index is the mode's enum value minus 2, so mode value 2 uses sprite 0;
			// the selected mode must be at least 2.
			m_img_title.sprite = m_array_sprite_titles [(int)Singleton<DataManager>.Instance.stage.m_select_mode - 2];
			m_img_title.SetNativeSize ();
			break;
		case NOTICE_TYPE.OPEN_MODE_STAR:
		case NOTICE_TYPE.OPEN_MODE_CASH:
			SoundManager.Instance.PlayEffectSound (SoundManager.SOUND_EFFECT_TYPE.OPEN_MODE_THEME);
			m_btn_ok.transform.localPosition = new Vector3 (0, -190.0f, 0);
			m_btn_ok.gameObject.SetActive (true);
			m_btn_unlock.gameObject.SetActive (false);
			m_btn_yes.gameObject.SetActive (false);
			m_btn_no.gameObject.SetActive (false);
			m_img_title.sprite = m_array_sprite_titles [(int)Singleton<DataManager>.Instance.stage.m_select_mode - 2];
			m_img_title.SetNativeSize ();
			break;
		case NOTICE_TYPE.OPEN_MODE_LACK_STAR:
			// Shifted to x 100 to make room for Unlock; the confirm types put it back at x 0.
			m_btn_ok.transform.localPosition = new Vector3 (100.0f, -190.0f, 0);
			m_btn_ok.gameObject.SetActive (true);
			m_btn_unlock.gameObject.SetActive (true);
			m_btn_yes.gameObject.SetActive (false);
			m_btn_no.gameObject.SetActive (false);
			m_img_title.sprite = m_array_sprite_titles [(int)Singleton<DataManager>.Instance.stage.m_select_mode - 2];
			m_img_title.SetNativeSize ();
			break;
		}
	}

	void SetUIStar (int star_count) {
		m_num_stars.SetNumber (star_count);
	}

	void SetLanguage () {
		string mode_color;

		switch (Singleton<DataManager>.Instance.m_notice_type) {
		case NOTICE_TYPE.OPEN_MODE_ENABLE:
			
			// The mode enum is formatted by its name, for example DOUBLE, inside a rich-text color
			// tag.
			mode_color = string.Format ("<color=#f4fc1f>{0}</color>", Singleton<DataManager>.Instance.stage.m_select_mode);

			m_text_contents_top.text = string.Empty;
			m_text_contents_middle.text = string.Empty;
			m_text_contents_middle2.text = string.Format (Singleton<TranslateManager>.Instance.GetLanguageText ("Sub_Mode_open2_Sample_4"), mode_color);
			m_text_contents_bottom.text = string.Empty;
			break;
		case NOTICE_TYPE.OPEN_MODE_CASH:
			m_text_contents_top.text = Singleton<TranslateManager>.Instance.GetLanguageText ("Sub_Mode_open2_Sample_1");

			mode_color = string.Format ("<color=#f4fc1f>{0}</color>", Singleton<DataManager>.Instance.stage.m_select_mode);
			m_text_contents_middle.text = string.Format (Singleton<TranslateManager>.Instance.GetLanguageText ("Sub_Mode_open2_Sample_2"), mode_color);
			m_text_contents_middle2.text = string.Empty;
			m_text_contents_bottom.text = string.Empty;
			break;
		case NOTICE_TYPE.OPEN_MODE_STAR:
			m_text_contents_top.text = Singleton<TranslateManager>.Instance.GetLanguageText ("Sub_Mode_open2_Sample_1");
			mode_color = string.Format ("<color=#f4fc1f>{0}</color>", Singleton<DataManager>.Instance.stage.m_select_mode);
			m_text_contents_middle.text = string.Format (Singleton<TranslateManager>.Instance.GetLanguageText ("Sub_Mode_open2_Sample_2"), mode_color);
			m_text_contents_middle2.text = string.Empty;
			// The mode's star cost fills the bottom line.
			m_text_contents_bottom.text = string.Format (Singleton<TranslateManager>.Instance.GetLanguageText ("Sub_Mode_open2_Sample_3"), Singleton<DataManager>.Instance.stage.m_select_mode_data.GetOpenStarCount());
			break;
		case NOTICE_TYPE.OPEN_MODE_LACK_STAR:
			// Stars still needed are the cost minus the stars owned: a cost of 30 with 12 owned
			// gives 18.
			int lack_star_count = Singleton<DataManager>.Instance.stage.m_select_mode_data.GetOpenStarCount () - Singleton<DataManager>.Instance.m_star_count;
			string count_color = string.Format ("<color=#78FD56FF>{0}</color>", lack_star_count);
			m_text_contents_top.text = Singleton<TranslateManager>.Instance.GetLanguageText ("Sub_Mode_open1_Sample_1");
			m_text_contents_middle.text = string.Format(Singleton<TranslateManager>.Instance.GetLanguageText ("Sub_Daily_mission_Pop_up1_2"), count_color);
			m_text_contents_middle2.text = string.Empty;
			m_text_contents_bottom.text = string.Empty;
			break;
		}
	}

	int getInAppIndex () {
		int index = 0;

		// DOUBLE and TRICK map to in-app table indices 9 and 10; any other mode falls back to
		// index 0.
		switch (Singleton<DataManager>.Instance.stage.m_select_mode) {
		case MODE_TYPE.DOUBLE:
			index = 9;
			break;
		case MODE_TYPE.TRICK:
			index = 10;
			break;
		}

		return index;
	}
}

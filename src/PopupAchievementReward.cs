/*
 * Achievement reward popup: on enable it plays a sound, follows language changes and shows the
 * reward number of the achievement selected in DataManager. The OK listener is added only after
 * the open animation completes and is removed at Close, so presses made during animation do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupAchievementReward : PopupBase {

	public Text m_text_explain;

	public Image m_img_num;
	public Button m_btn_ok;

	public Sprite[] m_array_sprite_number;

	public override void AndroidBackKey () {
		// Back is ignored while the popup is opening or closing, so Close cannot be started twice.
		if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE) {
			return;
		}
		base.AndroidBackKey ();
		Close ();
	}

	protected override void OnEnable () {
		base.OnEnable ();
		SoundManager.Instance.PlayEffectSound (SoundManager.SOUND_EFFECT_TYPE.HINT_GET);
		Singleton<DataManager>.Instance.m_event_change_language.AddListener (SetLanguage);
		SetLanguage ();
		SetUI ();
	}

	public override void OnCompleteOpenAnimation() {
		base.OnCompleteOpenAnimation ();
		AddButtonEvent ();
	}

	public override void Close() {
		base.Close ();
		Singleton<DataManager>.Instance.m_event_change_language.RemoveListener (SetLanguage);
		RemoveButtonEvent ();
	}

	void AddButtonEvent () {
		m_btn_ok.onClick.AddListener (OnClickOK);
	}

	void RemoveButtonEvent () {
		m_btn_ok.onClick.RemoveListener (OnClickOK);
	}

	void OnClickOK () {
		SoundManager.Instance.PlayUISound (SoundManager.SOUND_UI_TYPE.OK);
		Close ();
	}

	void SetUI () {
		AchievementData achievement_data = Singleton<DataManager>.Instance.achievement.m_select_achievement_data;

		// The reward value is used directly as a sprite index: reward 3 shows
		// m_array_sprite_number[3], so the value must be below the array length.
		m_img_num.sprite = m_array_sprite_number [achievement_data.reward];
	}

	void SetLanguage () {
		m_text_explain.text = Singleton<TranslateManager>.Instance.GetLanguageText ("mission_Pop_up_1");
	}
}

/*
 * Daily clear popup: shows the hint-count sprite of the selected daily and a translated message.
 * After opening, the popup animator is switched off and the title animator is switched on. After
 * closing, a 0.5 s fade runs; at full black the popup is released, the daily list opens and the
 * game closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupClearDaily : PopupBase {

	public Animator m_anim_title;
	public Image m_img_hint;

	public Text m_text_explain;
	public Button m_btm_ok;

	public Sprite[] m_array_num;

	public override void AndroidBackKey () {
		if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE) {
			return;
		}
		base.AndroidBackKey ();
		Close ();
	}

	protected override void OnEnable () {
		base.OnEnable ();
		m_anim_title.enabled = false;
		// Re-enables the popup animator that the previous opening switched off.
		m_anim_popup.enabled = true;
		Singleton<DataManager>.Instance.m_event_change_language.AddListener (SetLanguage);
		SetLanguage ();
		SetUI ();
		SoundManager.Instance.PlayEffectSound (SoundManager.SOUND_EFFECT_TYPE.HINT_GET);
	}

	public override void Close() {
		base.Close ();
		// Turned back on so the close trigger set by base.Close can play.
		m_anim_popup.enabled = true;
		RemoveButtonEvent ();
		Singleton<DataManager>.Instance.m_event_change_language.RemoveListener (SetLanguage);
	}

	public override void OnCompleteOpenAnimation() {
		base.OnCompleteOpenAnimation ();
		AddButtonEvent ();
		m_anim_popup.enabled = false;
		m_anim_title.enabled = true;
	}

	public override void OnCompleteCloseAnimation() {
		MonoSingleTon<UIManager>.Instance.ShowFadeInOut (0.5f,
			() => {
				// Runs when the fade-in completes, so the scene switch happens behind a fully
				// black screen.
				base.OnCompleteCloseAnimation ();
				MonoSingleTon<UIManager>.Instance.OpenScene (UIManager.SCENE_TYPE.DAILY_LIST);
				MonoSingleTon<GameManager>.Instance.CloseGame ();
				SoundManager.Instance.SetBGMFadeVolume (false);
			},
			null);
	}

	void AddButtonEvent () {
		m_btm_ok.onClick.AddListener (OnClickOK);
	}

	void RemoveButtonEvent () {
		m_btm_ok.onClick.RemoveListener (OnClickOK);
	}

	void OnClickOK () {
		SoundManager.Instance.PlayUISound (SoundManager.SOUND_UI_TYPE.OK);
		Close ();
	}

	void SetUI () {
		m_img_hint.sprite = m_array_num [Singleton<DataManager>.Instance.daily.m_select_daily_data.hint_count];
	}

	void SetLanguage () {
		// Format gets no arguments, so the translated text must hold no {n} placeholders or Format
		// throws.
		m_text_explain.text = string.Format (Singleton<TranslateManager>.Instance.GetLanguageText ("Sub_Daily_mission_Pop_up2_2"));
	}
}

/*
 * Shows a bonus result popup for the selected stage, then hands off to the next result popup.
 * OnEnable clears DataManager's m_is_show_bonus_stage_popup flag, plays HINT_GET and keeps the
 * title and OK animators off. When the open animation completes, m_anim_popup is turned off, those
 * two animators are turned on and the OK button is wired. After the close animation, inside a
 * fade, the theme-clear popup opens if m_is_show_bonus_theme_popup is set; otherwise the
 * stage-clear popup opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupResultClearHintStage : PopupBase
{
    public Animator m_anim_title;
    public Animator m_anim_ok;

    public Text m_text_complete;
    public Text m_text_level;
    public Text m_text_stage;

    public Button m_btm_ok;

    public override void AndroidBackKey()
    {
        if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE)
        {
            return;
        }

        base.AndroidBackKey();
        Close();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        m_anim_title.enabled = false;
        m_anim_ok.enabled = false;

        m_anim_popup.enabled = true;

		// The flag is cleared as soon as the popup appears, so each setting of it produces this
		// popup once.
		DataManager.Instance.uidata.m_is_show_bonus_stage_popup = false;

        // 언어 셋팅변경 전파 받기
        DataManager.Instance.m_event_change_language.AddListener(SetLanguage);

        // UI 사용언어 변경
        SetLanguage();

		SetUI ();
        SoundManager.Instance.PlayEffectSound(SoundManager.SOUND_EFFECT_TYPE.HINT_GET);
    }

    public override void Close()
    {
        base.Close();

        m_anim_popup.enabled = true;
        RemoveButtonEvent();

        // 언어 셋팅변경 전파 제거
        DataManager.Instance.m_event_change_language.RemoveListener(SetLanguage);
    }

    public override void OnCompleteOpenAnimation()
    {
        base.OnCompleteOpenAnimation();

        AddButtonEvent();

        // Once opening is done, the popup animator hands over to the title and OK animators. Close
        // turns it back on.
        m_anim_popup.enabled = false;

        m_anim_title.enabled = true;
        m_anim_ok.enabled = true;
    }

    public override void OnCompleteCloseAnimation()
    {
        // base.OnCompleteCloseAnimation is deferred into the fade callback, so the base close
        // handling and the opening of the next popup happen together while the screen is faded.
        // PopupResultClearTheme clears m_is_show_bonus_theme_popup when it opens.
        MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f,
                                () =>
                                {
                                    base.OnCompleteCloseAnimation();

                                    if (DataManager.Instance.uidata.m_is_show_bonus_theme_popup)
                                    {
                                        MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_RESULT_CLEAR_THEME);
                                    }
                                    else
                                    {
                                        MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_RESULT_CLEAR_STAGE);
                                    }
                                });
    }

    void AddButtonEvent()
    { 
        m_btm_ok.onClick.AddListener(OnClickOK);
    }

    void RemoveButtonEvent()
    {
        m_btm_ok.onClick.RemoveListener(OnClickOK);
    }

    void OnClickOK()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);
        Close();
    }

    void SetUI()
    {
		

    }

    // UI에 사용하는 문자열 번역
    void SetLanguage()
    {
        m_text_complete.text = TranslateManager.Instance.GetLanguageText("In_Game_Result_2nd_2");
        m_text_level.text = TranslateManager.Instance.GetLanguageText("In_Game_Result_2nd");
        // The stage number is shown as m_select_stage_index unchanged.
        m_text_stage.text = DataManager.Instance.stage.m_select_stage_index.ToString();
    }
}

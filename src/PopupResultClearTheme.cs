/*
 * Shows the theme-clear result with the selected theme's title image, and fades out to the next
 * scene on OK or the back key. OnEnable clears DataManager's m_is_show_bonus_theme_popup flag and
 * keeps the title and button animators off until the open animation completes. BackTheme checks
 * whether every theme of the selected mode has its last open stage cleared. If so it opens the
 * title scene, otherwise the theme list. Unlike the stage-clear popup, it shows no interstitial
 * and makes no BGM call.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupResultClearTheme : PopupBase
{
    public Animator m_anim_title;
    public Animator m_anim_button;

    public Image m_img_theme;

    public Text m_text_explain;

    public Button m_btm_ok;
    
    public override void AndroidBackKey()
    {
        if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE)
        {
            return;
        }

        // Marking CLOSE_ANIMATION here means that OK and further back-key presses return early
        // once BackTheme has started its fade.
        m_popup_anim_state = POPUP_ANIMATION_STATE.CLOSE_ANIMATION;

        base.AndroidBackKey();
        BackTheme();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        m_anim_title.enabled = false;
        m_anim_button.enabled = false;

        m_anim_popup.enabled = true;

        // PopupResultClearHintStage reads this flag to choose this popup. Clearing it here means
        // it is shown once for each time the flag is set.
        DataManager.Instance.uidata.m_is_show_bonus_theme_popup = false;

        // 언어 셋팅변경 전파 받기
        DataManager.Instance.m_event_change_language.AddListener(SetLanguage);

        // UI 사용언어 변경
        SetLanguage();

        SetUI();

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

        // The popup animator hands over to the title and button animators once opening is done.
        // Close turns it back on.
        m_anim_popup.enabled = false;

        m_anim_title.enabled = true;
        m_anim_button.enabled = true;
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
        if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE)
        {
            return;
        }

        // As for the back key, a second press is ignored during the fade.
        m_popup_anim_state = POPUP_ANIMATION_STATE.CLOSE_ANIMATION;

        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

        BackTheme();
    }

    void SetUI()
    {
		// Takes the title sprite for the selected theme, and SetNativeSize resizes the image to
		// that sprite's own dimensions.
		m_img_theme.sprite = MonoSingleTon<TextImageManager>.Instance.GetThemeText_Yellow(DataManager.Instance.stage.m_select_theme_data.theme);
              
        m_img_theme.SetNativeSize();
    }

    // UI에 사용하는 문자열 번역
    void SetLanguage()
    {
        // Any {0} in the translated text is filled with an empty string.
        m_text_explain.text = string.Format(TranslateManager.Instance.GetLanguageText ("In_Game_Result_3rd"), string.Empty);
    }

    void BackTheme()
    {
        // This is the same all-clear test as in PopupResultClearStage.OnClickOK. It becomes false
        // as soon as one theme's last open stage is not cleared, and stays true for an empty
        // themes array.
        bool isAllThemeClear = true;

        for (int index = 0, max = DataManager.Instance.stage.m_select_mode_data.themes.Length; index < max; index++)
        {
            if (DataManager.Instance.stage.m_select_mode_data.themes[index].save_data.stages[
                DataManager.Instance.stage.m_select_mode_data.themes[index].GetLastOpenStageArrayIndex()].isClear == false)
            {
                isAllThemeClear = false;
                break;
            }
        }

        if (isAllThemeClear)
        {
            MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f,
                                    () =>
                                    {
                                        Close();
                                        MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.TITLE);
                                        MonoSingleTon<GameManager>.Instance.CloseGame();
                                    });
        }
        else
        {
            MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f,
                                    () =>
                                    {
                                        Close();
                                        MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.THEME_LIST);
                                        MonoSingleTon<GameManager>.Instance.CloseGame();
                                    });
        }
    }
}

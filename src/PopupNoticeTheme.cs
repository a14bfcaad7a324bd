/*
 * Shows a notice about a theme in a stage mode: a yes/no question to unlock it with stars, a
 * confirmation that it was opened, or a not-enough-stars message with an unlock-by-purchase
 * button, chosen by DataManager's m_notice_type. Clicks are wired only after the open animation
 * and only record a flag before closing; once the close animation completes, the flag starts a
 * purchase or unlocks the theme, and both paths reopen this popup so it is rebuilt for the new
 * notice type. Star-count and language events keep the counter and texts current between OnEnable
 * and Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupNoticeTheme : PopupBase
{
    [SerializeField]
    public Button m_btn_ok = null;
    [SerializeField]
    public Button m_btn_unlock = null;
    [SerializeField]
    public Button m_btn_yes = null;
    [SerializeField]
    public Button m_btn_no = null;

    [SerializeField]
    public ImageNumber m_num_stars = null;

    [SerializeField]
    public Text m_text_top = null;
    [SerializeField]
    public Text m_text_bottom = null;
    [SerializeField]
    public Text m_text_middle = null;
    [SerializeField]
    public Text m_text_middle2 = null;

    /// <summary>
    /// Reset in OnEnable and read only in OnCompleteCloseAnimation, so a choice applies to the
    /// showing in which it was made.
    /// </summary>
    private bool isSelectPurchase = false;
    private bool isSelectOpenTheme = false;

    public override void AndroidBackKey()
    {
        // Back input is accepted only once fully open and closes without setting a flag, the same
        // as No or OK.
        if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE)
            return;

        base.AndroidBackKey();
        Close();
    }

    protected override void Awake()
    {
        base.Awake();

        m_num_stars.Init();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        isSelectPurchase = false;
        isSelectOpenTheme = false;

        Singleton<DataManager>.Instance.m_event_change_language.AddListener(SetLanguage);
        Singleton<DataManager>.Instance.m_event_star_count.AddListener(SetStar);

        SetUI();
        SetLanguage();
        // The counter is set from the current count here because the star event only reports later
        // changes.
        SetStar(Singleton<DataManager>.Instance.m_star_count);        
    }

    public override void OnCompleteOpenAnimation()
    {
        base.OnCompleteOpenAnimation();

        AddButtonEvent();
    }


    public override void Close()
    {
        base.Close();

        // Removing the button listeners when closing starts makes further clicks during the close
        // animation do nothing.
        RemoveButtonEvent();
        Singleton<DataManager>.Instance.m_event_change_language.RemoveListener(SetLanguage);
        Singleton<DataManager>.Instance.m_event_star_count.RemoveListener(SetStar);
    }

    public override void OnCompleteCloseAnimation()
    {
        base.OnCompleteCloseAnimation();

        // The two flags are checked independently; one click closes and unwires the buttons, so
        // normally at most one is set.
        if (isSelectPurchase == true)
            Purchase();

        if (isSelectOpenTheme == true)
            OpenTheme();
    }

    private void AddButtonEvent()
    {
        m_btn_ok.onClick.AddListener(OnClickOK);
        m_btn_unlock.onClick.AddListener(OnClickUnlockTheme);

        m_btn_yes.onClick.AddListener(OnClickYes);
        m_btn_no.onClick.AddListener(OnClickNo);
    }

    private void RemoveButtonEvent()
    {
        m_btn_ok.onClick.RemoveListener(OnClickOK);
        m_btn_unlock.onClick.RemoveListener(OnClickUnlockTheme);

        m_btn_yes.onClick.RemoveListener(OnClickYes);
        m_btn_no.onClick.RemoveListener(OnClickNo);
    }

    private void OnClickOK()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

        Close();
    }

    private void OnClickUnlockTheme()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

        isSelectPurchase = true;
        Close();
    }

    private void OnClickYes()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

        isSelectOpenTheme = true;
        Close();
    }

    private void OnClickNo()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.CANCEL);

        Close();
    }

    private void Purchase()
    {
        TableInApp data = Singleton<TableManager>.Instance.inapp.getInappDataByIndex(getInAppIndex());
        // When no table row comes back for the index, the method returns before registering the
        // completion action or starting a purchase.
        if (data == null)
            return;

        // On completion the theme popup is reopened and rebuilds itself from the notice type
        // current at that time.
        InAppManager.Instance.SetActionComplete(()=> { MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_NOTICE_THEME); });
        InAppManager.Instance.Purchase(data.id);
    }

    private void OpenTheme()
    {
        var stage = Singleton<DataManager>.Instance.stage;

        // OpenThemeByStar is called for the selected mode and theme index before the notice type
        // switches to OPEN_THEME, so the reopened popup shows the opened layout.
        stage.OpenThemeByStar(stage.m_select_mode_data.mode, stage.m_select_theme_data.index);
        Singleton<DataManager>.Instance.SetNoticeType(NOTICE_TYPE.OPEN_THEME);

        // The analytics call receives m_select_mode, while the unlock above uses
        // m_select_mode_data.mode.
        Singleton<AnalyticsManager>.Instance.SendUseStar(stage.m_select_mode, stage.m_select_theme_data.index);
            
        MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_NOTICE_THEME);
    }

    private void SetUI()
    {
        // Cases cover only the three theme notice types; any other type leaves buttons and
        // positions from the previous showing.
        switch (Singleton<DataManager>.Instance.m_notice_type)
        {
            case NOTICE_TYPE.OPEN_THEME_ENABLE:
                m_btn_no.gameObject.SetActive(true);
                m_btn_yes.gameObject.SetActive(true);
                m_btn_ok.gameObject.SetActive(false);
                m_btn_unlock.gameObject.SetActive(false);
                break;
            case NOTICE_TYPE.OPEN_THEME:
                SoundManager.Instance.PlayEffectSound(SoundManager.SOUND_EFFECT_TYPE.OPEN_MODE_THEME);

                m_btn_ok.transform.localPosition = new Vector3(0.0f, -190.0f, 0.0f);
                m_btn_no.gameObject.SetActive(false);
                m_btn_yes.gameObject.SetActive(false);
                m_btn_ok.gameObject.SetActive(true);
                m_btn_unlock.gameObject.SetActive(false);
                break;
            case NOTICE_TYPE.OPEN_THEME_LACK_STAR:
                // As in PopupNotice's mode lack-star layout, OK shifts to x = 100 to make room for
                // the unlock button.
                m_btn_ok.transform.localPosition = new Vector3(100.0f, -190.0f, 0.0f);
                m_btn_no.gameObject.SetActive(false);
                m_btn_yes.gameObject.SetActive(false);
                m_btn_ok.gameObject.SetActive(true);
                m_btn_unlock.gameObject.SetActive(true);
                break;
        }
    }

    private void SetStar(int star_count)
    {
        m_num_stars.SetNumber(star_count);
    }

    private void SetLanguage()
    {
        switch (Singleton<DataManager>.Instance.m_notice_type)
        {
            case NOTICE_TYPE.OPEN_THEME_ENABLE:
                string theme = string.Format("<color=#45F3FAFF>{0}</color>", Singleton<DataManager>.Instance.stage.m_select_theme_data.theme);

                m_text_top.text = string.Empty;
                m_text_middle.text = string.Empty;
                // For the question, only m_text_middle2 carries text, the theme name coloured and
                // inserted into the translated format; the other three texts are emptied.
                m_text_middle2.text = string.Format(Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Mode_open2_Sample_4"), theme);
                m_text_bottom.text = string.Empty;
                break;
            case NOTICE_TYPE.OPEN_THEME:
                theme = string.Format("<color=#45F3FAFF>{0}</color>", Singleton<DataManager>.Instance.stage.m_select_theme_data.theme);

                m_text_top.text = Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Mode_open2_Sample_1");
                m_text_bottom.text = string.Format(Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Mode_open2_Sample_2"), theme);
                m_text_middle.text = string.Empty;
                m_text_middle2.text = string.Empty;
                break;
            case NOTICE_TYPE.OPEN_THEME_LACK_STAR:
                // Missing stars are the theme's open requirement minus the current stars, e.g.
                // open 40 with 25 stars shows 15 in green; the difference is not clamped.
                int open_star = Singleton<DataManager>.Instance.stage.m_select_theme_data.open - Singleton<DataManager>.Instance.m_star_count;
                string star_count = string.Format("<color=#78FD56FF>{0}</color>", open_star);

                m_text_top.text = Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Mode_open1_Sample_1");
                m_text_bottom.text = string.Format(Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Mode_open1_Sample_2"), star_count);
                m_text_middle.text = string.Empty;
                m_text_middle2.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Maps the selected mode and theme index to an in-app table index: CLASSIC themes 12 to 15
    /// give 11 to 14, DOUBLE and TRICK theme 5 give 15 and 16, and every other combination returns
    /// -1, which Purchase passes to the table lookup.
    /// </summary>
    private int getInAppIndex()
    {
        var stage_data = Singleton<DataManager>.Instance.stage;
        int temp = -1;

        switch (stage_data.m_select_mode)
        {
            case MODE_TYPE.CLASSIC:
                if (stage_data.m_select_theme_data.index == 12)
                    return 11;
                if (stage_data.m_select_theme_data.index == 13)
                    return 12;
                if (stage_data.m_select_theme_data.index == 14)
                    return 13;
                if (stage_data.m_select_theme_data.index == 15)
                    return 14;
                break;
            case MODE_TYPE.DOUBLE:
                if (stage_data.m_select_theme_data.index == 5)
                    return 15;
                break;
            case MODE_TYPE.TRICK:
                if (stage_data.m_select_theme_data.index == 5)
                    return 16;
                break;
        }
        return temp;
    }
}

/*
 * Shows a notice popup about a daily mission whose layout, buttons and text depend on
 * DataManager's m_notice_type, read afresh on each enable and language change. OnEnable resets the
 * choice flags, subscribes to star-count and language events and builds the view; buttons are
 * wired only once the open animation completes and unwired in Close. A Yes or Unlock click just
 * records a flag and closes, and the recorded choice is acted on in OnCompleteCloseAnimation,
 * either starting an in-app purchase or opening the mission, each of which reopens this same popup
 * so it is rebuilt for the new state.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupNoticeDaily : PopupBase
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
    public Image m_img_title = null;

    [SerializeField]
    public Text m_text_contents_top = null;
    [SerializeField]
    public Text m_text_contents_bottom = null;
    [SerializeField]
    public Text m_text_middle = null;

    [SerializeField]
    public ImageNumber m_num_stars = null;

    [SerializeField]
    public GameObject m_obj_hint = null;
    [SerializeField]
    public Text m_text_hint_count = null;

    /// <summary>
    /// Set by the Unlock or Yes click and read after the close animation; OnEnable clears both so a
    /// reopened popup does not repeat the previous choice.
    /// </summary>
    private bool isSelectPurchase = false;
    private bool isSelectDaily = false;

    public override void AndroidBackKey()
    {
        // Back input is ignored while the popup is still opening or closing, matching the buttons,
        // which are not wired until the open animation finishes.
        if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE)
            return;

        base.AndroidBackKey();
        // Back dismisses without setting either flag, so it behaves like No or OK; the
        // DAILY_MISSION_CLEAR redirect in Close still runs.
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
        isSelectDaily = false;

        // These listeners keep the star counter and texts live while the popup is shown; Close
        // removes them, so each enable must be paired with a Close or UnityEvent will hold
        // duplicate listeners.
        Singleton<DataManager>.Instance.m_event_star_count.AddListener(SetUIStar);
        Singleton<DataManager>.Instance.m_event_change_language.AddListener(SetLanguage);

        SetUI();
        SetLanguage();
    }

    public override void OnCompleteOpenAnimation()
    {
        base.OnCompleteOpenAnimation();

        // Wiring the buttons here rather than in OnEnable keeps clicks from registering during the
        // open animation.
        AddButtonEvent();
    }

    public override void Close()
    {
        base.Close();

        // Button and data listeners are removed as soon as closing starts, so a second click or a
        // star or language event during the close animation does nothing here.
        RemoveButtonEvent();

        Singleton<DataManager>.Instance.m_event_star_count.RemoveListener(SetUIStar);
        Singleton<DataManager>.Instance.m_event_change_language.RemoveListener(SetLanguage);


        // After a cleared mission, dismissing the popup fades for 0.5 seconds, and inside the fade
        // callback the daily list scene is opened and GameManager.CloseGame is called.
        if (Singleton<DataManager>.Instance.m_notice_type == NOTICE_TYPE.DAILY_MISSION_CLEAR)
        {
            MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f,
                                                            () =>
                                                            {
                                                                MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.DAILY_LIST);
                                                                MonoSingleTon<GameManager>.Instance.CloseGame();
                                                            });
        }
    }

    public override void OnCompleteCloseAnimation()
    {
        base.OnCompleteCloseAnimation();

        // The purchase is started only after the popup has fully closed; the completion action
        // reopens this popup, which rebuilds itself from whatever notice type is current then.
        if (isSelectPurchase == true)
        {
            InAppManager.Instance.SetActionComplete(()=> { MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_NOTICE_DAILY); });
            // The product id comes from the in-app table row picked by getInAppIndex for the
            // selected mission type.
            InAppManager.Instance.Purchase(Singleton<TableManager>.Instance.inapp.getInappDataByIndex(getInAppIndex()).id);
        }

        if (isSelectDaily == true)
            OpenDailyMission();
    }

    private void AddButtonEvent()
    {
        m_btn_ok.onClick.AddListener(OnClickOK);
        m_btn_unlock.onClick.AddListener(OnClickUnLock);

        m_btn_yes.onClick.AddListener(OnClickYes);
        m_btn_no.onClick.AddListener(OnClickNo);
    }

    private void RemoveButtonEvent()
    {
        m_btn_ok.onClick.RemoveListener(OnClickOK);
        m_btn_unlock.onClick.RemoveListener(OnClickUnLock);

        m_btn_yes.onClick.RemoveListener(OnClickYes);
        m_btn_no.onClick.RemoveListener(OnClickNo);
    }

    private void OnClickYes()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

        // Only the flag is set here; OpenDailyMission runs after the close animation, so the popup
        // is closed before it is reopened.
        isSelectDaily = true;
        Close();
    }

    private void OnClickNo()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.CANCEL);

        Close();
    }

    private void OnClickOK()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

        Close();
    }

    private void OnClickUnLock()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

        isSelectPurchase = true;
        Close();
    }

    /// <summary>
    /// The notice type is switched to the "opened" state before the popup is reopened, because
    /// SetUI and SetLanguage read that type when the popup is enabled again.
    /// </summary>
    private void OpenDailyMission()
    {
        Singleton<DataManager>.Instance.SetNoticeType(NOTICE_TYPE.DAILY_MISSION_OPEN);
        Singleton<DataManager>.Instance.daily.OpenDaily(Singleton<DataManager>.Instance.daily.m_select_daily_data.type);

        MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_NOTICE_DAILY);
    }

    private void SetUI()
    {
        SetUIStar(Singleton<DataManager>.Instance.m_star_count);

        // Each case sets which buttons show and where they sit; a notice type outside these five
        // leaves buttons and positions as a previous showing left them, and positions persist,
        // e.g. DAILY_MISSION_ENABLE moves no text, so the texts keep the spot the last layout gave
        // them.
        switch (Singleton<DataManager>.Instance.m_notice_type)
        {
            case NOTICE_TYPE.DAILY_MISSION_ENABLE:
                m_btn_ok.gameObject.SetActive(false);
                m_btn_unlock.gameObject.SetActive(false);
                m_btn_yes.gameObject.SetActive(true);
                m_btn_no.gameObject.SetActive(true);
                break;
            case NOTICE_TYPE.DAILY_MISSION_OPEN:
                SoundManager.Instance.PlayEffectSound(SoundManager.SOUND_EFFECT_TYPE.OPEN_MODE_THEME);

                // A lone OK button is centred at y = -190; in the lack-star layout it moves to x =
                // 100 so Unlock can share the row.
                m_btn_ok.transform.localPosition = new Vector3(0.0f, -190.0f, 0.0f);
                m_btn_unlock.gameObject.SetActive(false);
                m_btn_ok.gameObject.SetActive(true);

                m_btn_yes.gameObject.SetActive(false);
                m_btn_no.gameObject.SetActive(false);

                m_text_contents_top.transform.localPosition = new Vector3(0.0f, 75.0f, 0.0f);
                m_text_contents_bottom.transform.localPosition = new Vector3(0.0f, -70.0f, 0.0f);
                break;
            case NOTICE_TYPE.DAILY_MISSION_ALREADY:
                m_btn_ok.transform.localPosition = new Vector3(0.0f, -190.0f, 0.0f);
                m_btn_unlock.gameObject.SetActive(false);
                m_btn_ok.gameObject.SetActive(true);

                m_btn_yes.gameObject.SetActive(false);
                m_btn_no.gameObject.SetActive(false);

                // Only the bottom text is used for this notice, so it is centred at the origin;
                // the top text is left where it was and is emptied by SetLanguage.
                m_text_contents_bottom.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                break;
            case NOTICE_TYPE.DAILY_MISSION_CLEAR:
                m_btn_ok.transform.localPosition = new Vector3(0.0f, -190.0f, 0.0f);
                m_btn_unlock.gameObject.SetActive(false);
                m_btn_ok.gameObject.SetActive(true);

                m_btn_yes.gameObject.SetActive(false);
                m_btn_no.gameObject.SetActive(false);

                m_text_contents_top.transform.localPosition = new Vector3(0.0f, 125.0f, 0.0f);
                m_text_contents_bottom.transform.localPosition = new Vector3(0.0f, -20.0f, 0.0f);

                // The hint reward is shown as "X " plus the selected mission's hint_count, e.g. 3
                // gives "X 3".
                m_text_hint_count.text = string.Format("X {0}", Singleton<DataManager>.Instance.daily.m_select_daily_data.hint_count);
                break;
            case NOTICE_TYPE.DAILY_MISSION_LACK_STAR:
                m_btn_ok.transform.localPosition = new Vector3(100.0f, -190.0f, 0.0f);
                m_btn_unlock.gameObject.SetActive(true);
                m_btn_ok.gameObject.SetActive(true);

                m_btn_yes.gameObject.SetActive(false);
                m_btn_no.gameObject.SetActive(false);

                m_text_contents_top.transform.localPosition = new Vector3(0.0f, 75.0f, 0.0f);
                m_text_contents_bottom.transform.localPosition = new Vector3(0.0f, -70.0f, 0.0f);
                break;
        }

        // The hint row is visible only for a cleared mission, so switching to another notice type
        // hides it again.
        m_obj_hint.SetActive(Singleton<DataManager>.Instance.m_notice_type == NOTICE_TYPE.DAILY_MISSION_CLEAR);
    }

    private void SetUIStar(int star_count)
    {
        m_num_stars.SetNumber(star_count);
    }

    private void SetLanguage()
    {
        switch (Singleton<DataManager>.Instance.m_notice_type)
        {
            case NOTICE_TYPE.DAILY_MISSION_ENABLE:
                string mission_type = string.Format("<color=#45F3FAFF>{0}</color>", Singleton<DataManager>.Instance.daily.m_select_daily_data.type);

                m_text_contents_top.text = string.Empty;
                m_text_contents_bottom.text = string.Empty;
                // Only the middle text is used for the yes/no question; the mission type is
                // wrapped in a rich-text colour tag before being inserted into the translated
                // format string.
                m_text_middle.text = string.Format(Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Mode_open2_Sample_4"), mission_type);
                break;
            case NOTICE_TYPE.DAILY_MISSION_OPEN:
                mission_type = string.Format("<color=#45F3FAFF>{0}</color>", Singleton<DataManager>.Instance.daily.m_select_daily_data.type);

                m_text_contents_top.text = Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Mode_open2_Sample_1");
                m_text_contents_bottom.text = string.Format(Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Mode_open2_Sample_2"), mission_type);
                m_text_middle.text = string.Empty;
                break;
            case NOTICE_TYPE.DAILY_MISSION_ALREADY:
                m_text_contents_top.text = string.Empty;
                m_text_contents_bottom.text = Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Daily_mission_Pop_up3");
                m_text_middle.text = string.Empty;
                break;
            case NOTICE_TYPE.DAILY_MISSION_CLEAR:
                m_text_contents_top.text = Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Daily_mission_Pop_up2_1");
                m_text_contents_bottom.text = string.Format("<color=#43F4FAFF>{0}</color>", Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Daily_mission_Pop_up2_2"));
                m_text_middle.text = string.Empty;
                break;
            case NOTICE_TYPE.DAILY_MISSION_LACK_STAR:
                // The missing stars are the mission's open requirement minus the current stars,
                // e.g. open 30 with 12 stars gives 18; the value is shown as computed, without
                // clamping.
                int lack_star = Singleton<DataManager>.Instance.daily.m_select_daily_data.open - Singleton<DataManager>.Instance.m_star_count;
                string star_count = string.Format("<color=#78FD56FF>{0}</color>", lack_star);

                m_text_contents_top.text = Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Daily_mission_Pop_up1_1");
                m_text_contents_bottom.text = string.Format(Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Daily_mission_Pop_up1_2"), star_count);
                m_text_middle.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Maps the selected mission type to an in-app table index: NORMAL 5, JUNIOR 6, MASTER 7, HARD
    /// 8; any other type leaves the default 0.
    /// </summary>
    private int getInAppIndex()
    {
        var data = Singleton<DataManager>.Instance.daily.m_select_daily_data;
        int temp = 0;

        switch (data.type)
        {
            case DAILY_MISSION_TYPE.NORMAL:
                temp = 5;
                break;
            case DAILY_MISSION_TYPE.JUNIOR:
                temp = 6;
                break;
            case DAILY_MISSION_TYPE.MASTER:
                temp = 7;
                break;
            case DAILY_MISSION_TYPE.HARD:
                temp = 8;
                break;
        }
        return temp;
    }
}

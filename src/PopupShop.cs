/*
 * Drives the shop popup. On enable it subscribes to language and hint-count events, logs the shop
 * view, and fills in labels, the current hint count and the table-driven counts and prices. The
 * purchase buttons are wired only after the open animation, and Close unwires them together with
 * the event listeners. Each paid button registers a completion action with InAppManager and then
 * starts a purchase by product ID. The ad button instead hands CallBackRewardedAd to AdManager,
 * and that callback grants StaticData.hint_reward_AD hints when the ad succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupShop : PopupBase {
    public Button m_btn_hint_55;
    public Button m_btn_hint_110;
    public Button m_btn_remove_ad;
    public Button m_btn_hint_10;
    public Button m_btn_hint_33;
    public Button m_btn_hint_3;
    public Button m_btn_back;
    public Text m_text_remove_ad;
    public Text m_text_hint_10;
    public Text m_text_hint_33;
    public Text m_text_hint_ad;

    public Text m_text_hint_55_price;
    public Text m_text_hint_110_price;
    public Text m_text_hint_remove_ad_price;
    public Text m_text_hint_10_price;
    public Text m_text_hint_33_price;
    public ImageNumber m_num_hint;
    public ImageNumber m_num_hint_60;
    public ImageNumber m_num_hint_130;

    /// <summary>
    /// Each ID is both the store product passed to Purchase and the key for getInappDataByID, which
    /// supplies hint counts and prices.
    /// </summary>
    private readonly string inapp_id_55 = "hb_hint_3";
    private readonly string inapp_id_110 = "hb_hint_4";
    private readonly string inapp_id_remove_ad = "hb_removead";
    private readonly string inapp_id_10 = "hb_hint_1";
    private readonly string inapp_id_33 = "hb_hint_2";

    public override void AndroidBackKey()
    {
        // Back presses are ignored until the open animation completes, so the popup cannot close
        // while it is still opening.
        if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE) {
            return;
        }
        base.AndroidBackKey();
        Close();
    }

    protected override void Awake()
    {
        base.Awake();
        // The ImageNumber widgets are initialised once here; Awake runs before OnEnable, so they
        // are ready before any SetNumber call.
        m_num_hint.Init();
        m_num_hint_60.Init();
        m_num_hint_130.Init();
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        Singleton<DataManager>.Instance.m_event_change_language.AddListener(SetLanguage);
        // Listening to hint-count changes keeps the displayed total current while the shop stays
        // open, for example after a rewarded ad.
        Singleton<DataManager>.Instance.m_event_hint_count.AddListener(SetCurrentHint);
        Singleton<AnalyticsManager>.Instance.SendViewScene(ANALYTICS_SCENE_TYPE.SHOP);
        SetLanguage();
        // The listener only reacts to later events, so the current count is pushed once here.
        SetCurrentHint(Singleton<DataManager>.Instance.m_hint_count);
        SetUI();
    }
    public override void Close()
    {
        base.Close();
        RemoveButtonEvent();
        Singleton<DataManager>.Instance.m_event_change_language.RemoveListener(SetLanguage);
        Singleton<DataManager>.Instance.m_event_hint_count.RemoveListener(SetCurrentHint);
    }
    public override void OnCompleteOpenAnimation()
    {
        base.OnCompleteOpenAnimation();
        // Buttons are added here and removed in Close, so each open/close cycle adds and removes
        // every listener exactly once.
        AddButtonEvent();
    }


    private void AddButtonEvent()
    {
        m_btn_back.onClick.AddListener(OnClickBack);
        m_btn_hint_55.onClick.AddListener(OnClickHint_55);
        m_btn_hint_110.onClick.AddListener(OnClickHint_110);
        m_btn_remove_ad.onClick.AddListener(OnClickRemoveAD);
        m_btn_hint_10.onClick.AddListener(OnClickHint_10);
        m_btn_hint_33.onClick.AddListener(OnClickHint_33);
        m_btn_hint_3.onClick.AddListener(OnClickHint_AD);
    }
    private void RemoveButtonEvent()
    {
        m_btn_back.onClick.RemoveListener(OnClickBack);
        m_btn_hint_55.onClick.RemoveListener(OnClickHint_55);
        m_btn_hint_110.onClick.RemoveListener(OnClickHint_110);
        m_btn_remove_ad.onClick.RemoveListener(OnClickRemoveAD);
        m_btn_hint_10.onClick.RemoveListener(OnClickHint_10);
        m_btn_hint_33.onClick.RemoveListener(OnClickHint_33);
        m_btn_hint_3.onClick.RemoveListener(OnClickHint_AD);
    }

    private void OnClickBack()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.CANCEL);
        Close();
    }
    private void OnClickHint_55()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);
        // The completion action is registered with InAppManager before the purchase starts, and it
        // opens the hint notice popup.
        InAppManager.Instance.SetActionComplete(() => { MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_NOTICE_SHOP_HINT); });
        InAppManager.Instance.Purchase(inapp_id_55);
    }
    private void OnClickHint_110()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);
        InAppManager.Instance.SetActionComplete(() => { MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_NOTICE_SHOP_HINT); });
        InAppManager.Instance.Purchase(inapp_id_110);
    }
    private void OnClickHint_33()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);
        InAppManager.Instance.SetActionComplete(() => { MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_NOTICE_SHOP_HINT); });
        InAppManager.Instance.Purchase(inapp_id_33);
    }
    private void OnClickHint_10()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);
        InAppManager.Instance.SetActionComplete(() => { MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_NOTICE_SHOP_HINT); });
        InAppManager.Instance.Purchase(inapp_id_10);
    }
    private void OnClickHint_AD()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);
        // CallBackRewardedAd is registered before the ad is shown and receives the success flag
        // from AdManager.
        AdManager.Instance.SetShowResultAction(CallBackRewardedAd);
        AdManager.Instance.ShowRewarded();
    }

    /// <summary>
    /// A failed or skipped ad does nothing. On success it counts the ad for achievements, logs
    /// analytics and stores the amount in uidata.m_reward_hint_count before the notice popup opens.
    /// Only after that does it add the hints.
    /// </summary>
    private void CallBackRewardedAd(bool isSuccess)
    {
        if (isSuccess == false) {
            return;
        }
        Singleton<DataManager>.Instance.achievement.AddShowAD();
        Singleton<AnalyticsManager>.Instance.SendGetHint(AnalyticsManager.GET_HINT_PLACE.SHOW_AD_SHOP, StaticData.hint_reward_AD);
        Singleton<DataManager>.Instance.uidata.m_reward_hint_count = StaticData.hint_reward_AD;
        MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_NOTICE_SHOP_HINT);
        Singleton<DataManager>.Instance.AddHintCount(StaticData.hint_reward_AD);
    }

    private void OnClickRemoveAD()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);
        InAppManager.Instance.Purchase(inapp_id_remove_ad);
    }


    private void SetUI()
    {
        // The displayed total is the base hint plus benefit_hint; for example, a row with hint 50
        // and benefit_hint 10 shows 60.
        m_num_hint_60.SetNumber(Singleton<TableManager>.Instance.inapp.getInappDataByID(inapp_id_55).hint + Singleton<TableManager>.Instance.inapp.getInappDataByID(inapp_id_55).benefit_hint);
        m_num_hint_130.SetNumber(Singleton<TableManager>.Instance.inapp.getInappDataByID(inapp_id_110).hint + Singleton<TableManager>.Instance.inapp.getInappDataByID(inapp_id_110).benefit_hint);
        m_text_hint_55_price.text = GetPrice(inapp_id_55);
        m_text_hint_110_price.text = GetPrice(inapp_id_110);
        m_text_hint_remove_ad_price.text = GetPrice(inapp_id_remove_ad);
        m_text_hint_10_price.text = GetPrice(inapp_id_10);
        m_text_hint_33_price.text = GetPrice(inapp_id_33);
    }

    private void SetLanguage()
    {
        m_text_remove_ad.text = Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Store_Sample_1");
        // These labels use the same hint + benefit_hint sum but a fixed English format; only
        // m_text_remove_ad goes through TranslateManager.
        m_text_hint_10.text = string.Format("{0} Hints", Singleton<TableManager>.Instance.inapp.getInappDataByID(inapp_id_10).hint + Singleton<TableManager>.Instance.inapp.getInappDataByID(inapp_id_10).benefit_hint);
        m_text_hint_33.text = string.Format("{0} Hints", Singleton<TableManager>.Instance.inapp.getInappDataByID(inapp_id_33).hint + Singleton<TableManager>.Instance.inapp.getInappDataByID(inapp_id_33).benefit_hint);
        // This is a fixed string and is not derived from StaticData.hint_reward_AD, which is what
        // CallBackRewardedAd grants.
        m_text_hint_ad.text = "5 Hints";
    }
    private void SetCurrentHint(int count)
    {
        m_num_hint.SetNumber(count);
    }

    private string GetPrice(string inappID)
    {
        // The price comes from the inapp table row; a null or empty localized_price falls back to
        // the label "Buy".
        string price = Singleton<TableManager>.Instance.inapp.getInappDataByID(inappID).localized_price;
        if (string.IsNullOrEmpty(price)) {
            price = "Buy";
        }
        return price;
    }
}

/*
 * Shows the in-game pause popup with two buttons and uses m_isOutGame to decide whether closing it
 * resumes play or leaves the game. The back key and the yes button set the flag false and just
 * close. The no button sets it true. When the close animation ends with the flag true, the screen
 * fades and the game is closed. The list scene matching DataManager.m_game_type then opens,
 * SetBGMFadeVolume(false) is called and an interstitial ad is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPause : PopupBase
{
    public Button m_btn_yes;
    public Button m_btn_no;

    public Text m_text_explain;

    /// <summary>
    /// Each close path sets this before calling Close, and OnCompleteCloseAnimation reads it. True
    /// means leave the game once the popup has closed.
    /// </summary>
    bool m_isOutGame;

    public override void AndroidBackKey()
    {
        if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE)
        {
            return;
        }

        m_isOutGame = false;

        base.AndroidBackKey();
        Close();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // 언어 셋팅변경 전파 받기
        DataManager.Instance.m_event_change_language.AddListener(SetLanguage);

        // UI 사용언어 변경
        SetLanguage();
    }

    public override void OnCompleteOpenAnimation()
    {
        base.OnCompleteOpenAnimation();

        AddButtonEvent();
    }

    /// <summary>
    /// This only starts the fade; base.OnCompleteCloseAnimation runs right after, without waiting
    /// for the fade callback. Game types other than NORMAL and DAILY close the game but open no
    /// scene.
    /// </summary>
    public override void OnCompleteCloseAnimation()
    {
        if (m_isOutGame)
        {
            MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f,
                                () =>
                                {
                                    MonoSingleTon<GameManager>.Instance.CloseGame();
                                    
                                    if (DataManager.Instance.m_game_type == GAME_TYPE.NORMAL)
                                    {
                                        MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.STAGE_LIST);
                                    }
                                    else if (DataManager.Instance.m_game_type == GAME_TYPE.DAILY)
                                    {
                                        MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.DAILY_LIST);
                                    }
                                    
                                    SoundManager.Instance.SetBGMFadeVolume(false);

                                    AdManager.Instance.ShowInterstitial();
                                });
        }

        base.OnCompleteCloseAnimation();
    }

    public override void Close()
    {
        base.Close();

        RemoveButtonEvent();

        // 언어 셋팅변경 전파 제거
        DataManager.Instance.m_event_change_language.RemoveListener(SetLanguage);
    }

    void AddButtonEvent()
    {
        m_btn_yes.onClick.AddListener(OnClickYes);
        m_btn_no.onClick.AddListener(OnClickNo);
    }

    void RemoveButtonEvent()
    {
        m_btn_yes.onClick.RemoveListener(OnClickYes);
        m_btn_no.onClick.RemoveListener(OnClickNo);
    }

    /// <summary>
    /// Yes leaves m_isOutGame false, so the popup closes and play continues.
    /// </summary>
    void OnClickYes()
    {       
        m_isOutGame = false;

        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);
        Close();
    }

    void OnClickNo()
    {       
        // No sets the flag true, so OnCompleteCloseAnimation leaves the game after the close
        // animation.
        m_isOutGame = true;

        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.CANCEL);

        Close();
    }

    // UI에 사용하는 문자열 번역
    void SetLanguage()
    {
        m_text_explain.text = TranslateManager.Instance.GetLanguageText ("In_Game_Pause_Sample");
    }
}

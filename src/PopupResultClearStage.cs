/*
 * Shows the stage-clear result with the clear time and lets the player continue. SetData picks the
 * buttons: on the last stage of the theme only OK is shown, otherwise Next, Restart and Home. Each
 * button and the back key first require OPEN_COMPLETE and then set CLOSE_ANIMATION, so only the
 * first press starts a fade; Close, the scene change and the GameManager calls all run inside the
 * fade callback. Next advances the stage and starts play, Restart starts play on the same stage,
 * and Home goes to the title. OK goes to the title if every theme is cleared, otherwise to the
 * theme list.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupResultClearStage : PopupBase
{
    public Animator m_anim_title;
    public Animator m_anim_ok;
    public Animator m_anim_next;

    public Button m_btn_ok;
    public Button m_btn_next;
    public Button m_btn_restart;
    public Button m_btn_home;

    // Text
    public Text m_text_complete;
    public Text m_text_level;
    public Text m_text_stage;
    public Text m_text_max_stage;
    public Text m_text_clear_time;

    public Image m_img_exclamation;
    public Sprite[] m_array_sprite_exclamations;
    
    public override void AndroidBackKey()
    {
        if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE)
        {
            return;
        }

        // Setting CLOSE_ANIMATION before the fade makes later back-key or button presses return
        // early while the fade runs. The back key leads to the theme list without an ad or a BGM
        // call.
        m_popup_anim_state = POPUP_ANIMATION_STATE.CLOSE_ANIMATION;

        base.AndroidBackKey();

        MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f,
                            () =>
                            {
                                Close();
                                MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.THEME_LIST);
                                MonoSingleTon<GameManager>.Instance.CloseGame();
                            });
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        m_anim_title.enabled = false;
        m_anim_ok.enabled = false;
        m_anim_next.enabled = false;

        m_anim_popup.enabled = true;

        // 언어 셋팅변경 전파 받기
        DataManager.Instance.m_event_change_language.AddListener(SetLanguage);

        SoundManager.Instance.PlayEffectSound(SoundManager.SOUND_EFFECT_TYPE.CLEAR_POPUP);

        // SetData runs each time the popup is shown, so the buttons and the time reflect the stage
        // just cleared.
        SetData();

        // UI 사용언어 변경
        SetLanguage();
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

        m_anim_popup.enabled = false;

        m_anim_title.enabled = true;
        m_anim_ok.enabled = true;
        m_anim_next.enabled = true;
    }

    void AddButtonEvent()
    {
        m_btn_ok.onClick.AddListener(OnClickOK);
        m_btn_next.onClick.AddListener(OnClickNext);
        m_btn_restart.onClick.AddListener(OnClickRestart);
        m_btn_home.onClick.AddListener(OnClickTitle);
    }

    void RemoveButtonEvent()
    {
        m_btn_ok.onClick.RemoveListener(OnClickOK);
        m_btn_next.onClick.RemoveListener(OnClickNext);
        m_btn_restart.onClick.RemoveListener(OnClickRestart);
        m_btn_home.onClick.RemoveListener(OnClickTitle);
    }

    void OnClickOK()
    {
        if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE)
        {
            return;
        }
        m_popup_anim_state = POPUP_ANIMATION_STATE.CLOSE_ANIMATION;

        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

        // Starts true and stays true only if every theme of the selected mode has its stage at
        // GetLastOpenStageArrayIndex() cleared; an empty themes array therefore counts as all
        // clear. For example, three themes whose last open stages are cleared, cleared and not
        // cleared give false, which leads to THEME_LIST.
        bool isAllThemeClear = true;

		//현재 클리어한 테마인지 확인
		for (int index = 0, max = DataManager.Instance.stage.m_select_mode_data.themes.Length; index < max; index++)
		{
			if (DataManager.Instance.stage.m_select_mode_data.themes[index].save_data.stages[
				DataManager.Instance.stage.m_select_mode_data.themes[index].GetLastOpenStageArrayIndex()].isClear == false)
			{
				isAllThemeClear = false;
				break;
			}
		}

		// Both branches show an interstitial, close the popup, change scene, close the game and
		// call SetBGMFadeVolume(false). They differ only in the scene opened.
		if (isAllThemeClear) {
			MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f,
				() => {
					AdManager.Instance.ShowInterstitial();
					Close ();
					MonoSingleTon<UIManager>.Instance.OpenScene (UIManager.SCENE_TYPE.TITLE);
					MonoSingleTon<GameManager>.Instance.CloseGame ();
					SoundManager.Instance.SetBGMFadeVolume (false);
				});
		}
		else {
			MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f,
				() =>
				{
					AdManager.Instance.ShowInterstitial();
					Close();
					MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.THEME_LIST);
					MonoSingleTon<GameManager>.Instance.CloseGame();
					SoundManager.Instance.SetBGMFadeVolume(false);
				});
		}
    }

    void OnClickNext()
    {
        if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE)
        {
            return;
        }
        m_popup_anim_state = POPUP_ANIMATION_STATE.CLOSE_ANIMATION;

        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

        MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f,
                                () =>
                                {
                                    // Next and Restart use CheckShowInterstitial, while OK and
                                    // Home call ShowInterstitial directly.
                                    AdManager.Instance.CheckShowInterstitial();
                                    Close();

                                    DataManager.Instance.stage.SetNextStage();
                                    MonoSingleTon<GameManager>.Instance.CloseGame();
                                
                                    MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.INGAME);
                                    MonoSingleTon<GameManager>.Instance.StartGame();
                                });
    }

    void OnClickRestart()
    {
        if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE)
        {
            return;
        }
        m_popup_anim_state = POPUP_ANIMATION_STATE.CLOSE_ANIMATION;

        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

        MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f,
                                () =>
                                {
                                    // This is the same sequence as Next without SetNextStage, so
                                    // the selected stage is left unchanged.
                                    AdManager.Instance.CheckShowInterstitial();
                                    Close();
                                    MonoSingleTon<GameManager>.Instance.CloseGame();

                                    MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.INGAME);
                                    MonoSingleTon<GameManager>.Instance.StartGame();
                                });
    }

	void OnClickTitle()
	{
		if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE)
		{
			return;
		}
		m_popup_anim_state = POPUP_ANIMATION_STATE.CLOSE_ANIMATION;

		SoundManager.Instance.PlayUISound (SoundManager.SOUND_UI_TYPE.OK);

		MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f,
								() =>
								{
									AdManager.Instance.ShowInterstitial();
									Close ();
									MonoSingleTon<UIManager>.Instance.OpenScene (UIManager.SCENE_TYPE.TITLE);
									MonoSingleTon<GameManager>.Instance.CloseGame ();
									SoundManager.Instance.SetBGMFadeVolume (false);
								});
	}

    public void SetData()
    {
        // The stage index is compared with the stage count and shown as "index/count", so it is
        // treated as 1-based. With 20 stages, index 20 shows only OK, while index 5 shows Next,
        // Restart and Home.
        int stage = DataManager.Instance.stage.m_select_stage_index; // 스테이지 값 가져오기
        int max = DataManager.Instance.stage.m_select_theme_data.save_data.stages.Length; // 최대 스테이지 개수

        m_btn_next.gameObject.SetActive(stage != max);
        m_btn_ok.gameObject.SetActive(stage == max);

        m_btn_restart.gameObject.SetActive(stage != max);
        m_btn_home.gameObject.SetActive(stage != max);

        // Random.Range with int bounds excludes the upper bound, so any sprite can be chosen. The
        // array needs at least one entry.
        m_img_exclamation.sprite = m_array_sprite_exclamations[Random.Range(0, m_array_sprite_exclamations.Length)]; //감탄문 랜덤 설정
        m_img_exclamation.SetNativeSize();

        //플레이 타임 설정
        System.DateTime time = new System.DateTime();
        // The play time in seconds is added to DateTime's zero value only so it can be formatted.
        // For example, 125 seconds gives 02:05, and 3725 seconds has Hour 1 and gives 01:02:05.
        time = time.AddSeconds(DataManager.Instance.stage.m_play_time);

        if (time.Hour == 0)
            m_text_clear_time.text = time.ToString("mm:ss");
        else
            m_text_clear_time.text = time.ToString("HH:mm:ss");
    }

    // UI에 사용하는 문자열 번역
    void SetLanguage()
    {
        m_text_complete.text = TranslateManager.Instance.GetLanguageText("In_Game_Result_1st_2");
        m_text_level.text = TranslateManager.Instance.GetLanguageText("In_Game_Result_1st");

        m_text_stage.text = DataManager.Instance.stage.m_select_stage_index.ToString();
        m_text_max_stage.text = "/" + DataManager.Instance.stage.m_select_theme_data.save_data.stages.Length.ToString();
    }
}

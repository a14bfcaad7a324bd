/*
 * Drives the in-game HUD. It wires the back, option, reset, rewarded-ad, hint and quest buttons to
 * their actions and mirrors the hint count, star count, stage number, theme label and quest-reward
 * badge from the DataManager singleton. OnEnable subscribes to DataManager's change events and
 * then pushes the current values once, so the HUD is correct before any event fires. OnDisable
 * removes the same listeners and button handlers. Each button handler returns early unless the
 * game state is PLAY. InitStartEffect, ShowStartEffect and ShowHintAnimation are public entry
 * points for other code.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameUI : MonoBehaviour
{
	public GameObject	m_obj_title;
	public Button		m_btn_back;
	public Button		m_btn_option;
	public Button		m_btn_reset;
	public Button		m_btn_ad;
	public Button		m_btn_hint;
	public Button       m_btn_quest;
	public GameObject   m_obj_new_quest;
	public TweenPosition m_twp_level;
	public ImageNumber	m_num_hint_count;
	public Transform	m_trans_hint_ani;
	public Animator     m_anim_hint;
	public GameObject   m_obj_hint_anim;

    public Transform    m_trans_star;
    public ImageNumber  m_num_star;
    public ImageNumber m_num_stage;

    public Image   m_img_theme;
    public RectTransform m_rect_theme;

    #region MonoBehaviour

	/// <summary>
	/// ImageNumber.Init runs once here, because Awake comes before the first OnEnable, which calls
	/// SetNumber on these displays.
	/// </summary>
	void Awake()
	{
		this.m_num_hint_count.Init();
        this.m_num_star.Init();
        this.m_num_stage.Init();
	}

	void OnEnable()
	{
		this.AddButtonEvent();

        this.ChangeStageData();

        // UnityEvent listeners only hear later invocations, so the current hint, star, stage and
        // reward values are applied by hand just below.
        Singleton<DataManager>.Instance.stage.m_event_change_stage.AddListener(this.ChangeStageData);
        Singleton<DataManager>.Instance.m_event_hint_count.AddListener(this.ChangeHintCount);
		Singleton<DataManager>.Instance.m_event_star_count.AddListener(ChangeStarCount);
		Singleton<DataManager>.Instance.achievement.m_event_enable_reward.AddListener (SetEnableAchievementReward);

		this.ChangeHintCount(Singleton<DataManager>.Instance.m_hint_count);
        ChangeStarCount(Singleton<DataManager>.Instance.m_star_count);
        this.ChangeStageData();
		this.SetEnableAchievementReward (Singleton<DataManager>.Instance.achievement.CheckEnableReward ());
	}

	/// <summary>
	/// Removes exactly the delegates OnEnable added. The two lists must match, or every re-enable
	/// would add another copy of a handler and it would run more than once per event or click.
	/// </summary>
	void OnDisable()
	{
		this.RemoveButtonEvent ();

        Singleton<DataManager>.Instance.stage.m_event_change_stage.RemoveListener(this.ChangeStageData);
        Singleton<DataManager>.Instance.m_event_hint_count.RemoveListener(this.ChangeHintCount);
		Singleton<DataManager>.Instance.m_event_star_count.RemoveListener(ChangeStarCount);
		Singleton<DataManager>.Instance.achievement.m_event_enable_reward.RemoveListener (SetEnableAchievementReward);
	}

	#endregion

	#region UI EVENT

	private void AddButtonEvent()
	{
		this.m_btn_back.onClick.AddListener(this.OnClickBack);
		this.m_btn_option.onClick.AddListener(this.OnClickOption);
		this.m_btn_reset.onClick.AddListener(this.OnClickReset);
		this.m_btn_ad.onClick.AddListener(this.OnClickAd);
		this.m_btn_hint.onClick.AddListener(this.OnClickHint);
		this.m_btn_quest.onClick.AddListener (this.OnClickQuest);
	}

	private void RemoveButtonEvent()
	{
		this.m_btn_back.onClick.RemoveListener(this.OnClickBack);
		this.m_btn_option.onClick.RemoveListener(this.OnClickOption);
		this.m_btn_reset.onClick.RemoveListener(this.OnClickReset);
		this.m_btn_ad.onClick.RemoveListener(this.OnClickAd);
		this.m_btn_hint.onClick.RemoveListener(this.OnClickHint);
		this.m_btn_quest.onClick.RemoveListener (this.OnClickQuest);
	}

	private void OnClickBack()
	{
		// Outside the PLAY state the click is ignored entirely, with no sound, so a popup cannot
		// open over another game state.
		if(Singleton<DataManager>.Instance.m_game_state != GAME_STATE.PLAY)
		{
			return;
		}

        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.CANCEL);

		MonoSingleTon<UIManager>.Instance.OpenPopup (UIManager.POPUP_TYPE.POPUP_PAUSE);
	}

	private void OnClickOption()
	{
		if(Singleton<DataManager>.Instance.m_game_state != GAME_STATE.PLAY)
		{
			return;
		}

        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		MonoSingleTon<UIManager>.Instance.OpenPopup (UIManager.POPUP_TYPE.POPUP_OPTION);
	}

    void OnClickReset()
    {
		if(Singleton<DataManager>.Instance.m_game_state != GAME_STATE.PLAY)
		{
			return;
		}

		// The effect and UI sounds play before GameManager resets the blocks; the reset itself is
		// left to GameManager.
		SoundManager.Instance.PlayEffectSound(SoundManager.SOUND_EFFECT_TYPE.BLOCK_RESET);
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);
        MonoSingleTon<GameManager>.Instance.ReSetAllBlocks();
    }

    void OnClickAd()
    {
		if(Singleton<DataManager>.Instance.m_game_state != GAME_STATE.PLAY)
		{
			return;
		}

		// When no rewarded ad is ready, nothing happens, not even the click sound.
		if(!AdManager.Instance.IsShowRewarded())
		{
			return;
		}

        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		// The result callback is registered before ShowRewarded so that AdManager can report this
		// ad's outcome to CallBackRewardedAds.
		AdManager.Instance.SetShowResultAction(CallBackRewardedAds);
		AdManager.Instance.ShowRewarded ();
    }

	/// <summary>
	/// Runs with the rewarded-ad result, and a false result grants nothing. On success it counts
	/// the view for achievements, logs and adds StaticData.hint_reward_AD hints, and then opens the
	/// reward popup.
	/// </summary>
	private void CallBackRewardedAds(bool isSuccess)
	{
		if(!isSuccess)
		{
			return;
		}

		Singleton<DataManager>.Instance.achievement.AddShowAD ();

		// 광고 시청한 경우에 보상 넣어 준다.
		Singleton<AnalyticsManager>.Instance.SendGetHint(AnalyticsManager.GET_HINT_PLACE.SHOW_AD_INGAME, StaticData.hint_reward_AD);
		Singleton<DataManager>.Instance.AddHintCount(StaticData.hint_reward_AD);

		// 보상 팝업
		MonoSingleTon<UIManager>.Instance.OpenPopup (UIManager.POPUP_TYPE.POPUP_REWARD);
	}

	private void OnClickHint()
	{
		if(Singleton<DataManager>.Instance.m_game_state != GAME_STATE.PLAY)
		{
			return;
		}

        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		// A hint is spent only when ShowHintBlock returns true. For example, a count of 2 with a
		// shown hint block leaves 1 and logs one use, and a false return keeps it at 2. With zero
		// hints the shop popup opens instead.
		if (Singleton<DataManager>.Instance.m_hint_count > 0) {
			if (MonoSingleTon<GameManager>.Instance.ShowHintBlock ()) {
				Singleton<DataManager>.Instance.AddHintCount (-1);
				Singleton<AnalyticsManager>.Instance.SendUseHint (1);
			}
		} else {
			MonoSingleTon<UIManager>.Instance.OpenPopup (UIManager.POPUP_TYPE.POPUP_SHOP);
		}
    }

	void OnClickQuest()
	{
		if(Singleton<DataManager>.Instance.m_game_state != GAME_STATE.PLAY)
		{
			return;
		}

		// The quest list scene is opened inside the fade callback rather than immediately, so the
		// switch happens under the fade.
		MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f, () =>
			{
				MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.QUEST_LIST);
			});
	}

	#endregion

    /// <summary>
    /// Keeps the star counter right-aligned by moving the icon left as the number widens. For
    /// example, a total width of 40 puts the icon at x 30, and a width of 90 puts it at x -20.
    /// </summary>
    void ChangeStarCount(int star)
    {
        this.m_num_star.SetNumber(star);

        float width = this.m_num_star.GetTotalWidth();
        this.m_trans_star.localPosition = new Vector3(70.0f - width, 0.0f, 0.0f);
    }

    /// <summary>
    /// The title object is shown only for GAME_TYPE.NORMAL. The stage number and theme sprite
    /// change only when their selected data is non-null; otherwise they keep their previous values.
    /// </summary>
    private void ChangeStageData()
    {
        this.m_obj_title.SetActive(Singleton<DataManager>.Instance.m_game_type == GAME_TYPE.NORMAL);

        // 스테이지 숫자
        if (Singleton<DataManager>.Instance.stage.m_select_stage_data != null)
        {
            this.m_num_stage.SetNumber(Singleton<DataManager>.Instance.stage.m_select_stage_data.index);
        }

        // 테마 이미지
        if (Singleton<DataManager>.Instance.stage.m_select_theme_data != null)
        {
            this.m_img_theme.sprite = MonoSingleTon<TextImageManager>.Instance.GetThemeText_Yellow(Singleton<DataManager>.Instance.stage.m_select_theme_data.theme);
        }

        if (null == this.m_img_theme.sprite)
        {
            return;
        }

        // 테마 이미지 크기 강제 맞춤
        float yrate = 32.0f / this.m_img_theme.sprite.rect.height;
        // Keeps the sprite's aspect at a fixed height of 32. For example, a 200x64 sprite gives
        // yrate 0.5 and a size of 100x32.
        this.m_rect_theme.sizeDelta = new Vector2(this.m_img_theme.sprite.rect.width * yrate, 32.0f);
    }

	public void InitStartEffect()
	{
		this.m_twp_level.ResetStart ();
	}

	public void ShowStartEffect()
	{
		this.m_twp_level.Play ();
	}
	
	/// <summary>
	/// The animation is forced off when no hints remain. Turning m_obj_hint_anim off and on again
	/// re-runs its enable logic, and the moving transform is put back at local zero on every call.
	/// </summary>
	public void ShowHintAnimation(bool isActive)
	{
		if(Singleton<DataManager>.Instance.m_hint_count == 0)
		{
			isActive = false;
		}
		
		this.m_anim_hint.enabled = isActive;
		this.m_obj_hint_anim.SetActive(false);
		this.m_obj_hint_anim.SetActive(true);
		this.m_trans_hint_ani.localPosition = Vector3.zero;
	}

	private void ChangeHintCount(int hint_count)
	{
		this.m_num_hint_count.SetNumber (hint_count);
	}

	/// <summary>
	/// Also the handler for achievement's reward event, so the new-quest badge follows
	/// CheckEnableReward.
	/// </summary>
	private void SetEnableAchievementReward(bool isEnable)
	{
		this.m_obj_new_quest.SetActive (isEnable);
	}
}

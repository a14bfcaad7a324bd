using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


/// <summary>
/// Title screen: mode buttons unlocked by stars, daily quests, shop, options, sharing and
/// achievements.
/// </summary>
public class SceneTitle : SceneBase
{
	// background object
	public GameObject m_obj_trick_enable_open = null;
	public GameObject m_obj_double_enable_open = null;
	public GameObject m_obj_daily_enable_open = null;

	public Image m_img_trick = null;
	public Image m_img_double = null;

	// button
	public Button btn_classic      = null;
	public Button btn_trick        = null;
	public Button btn_double       = null;
	public Button btn_daily        = null;
	public Button btn_option       = null;
	public Button btn_share        = null;
	public Button btn_quest        = null;
	public Button btn_more         = null;
    public Button btn_shop         = null;
	public Button btn_achievement  = null;

	// theme button sprites
	public Sprite[] m_sprite_trick = null;
	public Sprite[] m_sprite_double = null;

	// theme clear number object
	public GameObject m_obj_double_theme_num = null;
	public GameObject m_obj_trick_theme_num = null;

	// theme clear number image
	public ImageNumber m_num_classic_theme_clear = null;
	public ImageNumber m_num_double_theme_clear = null;
	public ImageNumber m_num_trick_theme_clear = null;

	// theme clear max number image
	public ImageNumber m_num_classic_theme_max = null;
	public ImageNumber m_num_double_theme_max = null;
	public ImageNumber m_num_trick_theme_max = null;

	// open star object
	public GameObject m_obj_double_open_star = null;
	public GameObject m_obj_trick_open_star = null;

	// open star number image
	public ImageNumber m_num_double_open_star = null;
	public ImageNumber m_num_trick_open_star = null;

	public GameObject m_obj_achievement_reward_enable = null;

	//================================================

	public override void AndroidBackKey()
	{
		// No back-key action during a fade, so the quit popup cannot open mid-transition.
		if(MonoSingleTon<UIManager>.Instance.m_fade_type != UIManager.FADE_TYPE.NONE)
		{
			return;
		}

		base.AndroidBackKey();

		MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_QUIT);
	}

	void Awake()
	{
		m_num_classic_theme_clear.Init();
		m_num_double_theme_clear.Init();
		m_num_trick_theme_clear.Init();

		m_num_classic_theme_max.Init();
		m_num_double_theme_max.Init();
		m_num_trick_theme_max.Init();

		m_num_double_open_star.Init();
		m_num_trick_open_star.Init();
	}

	/// <summary>
	/// Buttons are not wired while a new daily bonus is pending; OpenDailyBonusPopup adds them
	/// after the popup opens, so no click can leave the scene first.
	/// </summary>
	void OnEnable()
	{
		// if there is receivine daily bonus, activate popup
		if(Singleton<DataManager>.Instance.daily.CheckNewDailyBonus() == true)
		{
			// wait 0.5f, then daily bonus popup enable
			Invoke("OpenDailyBonusPopup", 0.5f);
		}
		// if not exists new daily bonus
		else 
		{
			// button click event add
			AddButtonEvent();
		}

		// call back change star count
		Singleton<DataManager>.Instance.m_event_star_count.AddListener(CallBackChangeStarCount);

		// call back change enable mode
		Singleton<DataManager>.Instance.stage.m_event_change_mode.AddListener(SetUI);

		// call back change enable reward
		Singleton<DataManager>.Instance.achievement.m_event_enable_reward.AddListener(SetEnableAchievementReward);

		// set enable/disable UI 
		SetUI();

		// set enalbe/disable achievement reward
		SetEnableAchievementReward(Singleton<DataManager>.Instance.achievement.CheckEnableReward());
	}

	/// <summary>
	/// A daily bonus popup still pending is cancelled; OnEnable schedules it again.
	/// </summary>
	void OnDisable()
	{
		CancelInvoke("OpenDailyBonusPopup");

		Singleton<DataManager>.Instance.m_event_star_count.RemoveListener(CallBackChangeStarCount);
		Singleton<DataManager>.Instance.stage.m_event_change_mode.RemoveListener(SetUI);
		Singleton<DataManager>.Instance.achievement.m_event_enable_reward.RemoveListener(SetEnableAchievementReward);

		// button click event remove
		RemoveButtonEvent();
	}

	private void AddButtonEvent()
	{
		// add button clinck eventt
		btn_classic.onClick.AddListener(OnClickClassic);
		btn_trick.onClick.AddListener(OnClickTrick);
		btn_double.onClick.AddListener(OnClickDouble);
		btn_daily.onClick.AddListener(OnClickDaily);

		btn_option.onClick.AddListener(OnClickOption);
		btn_share.onClick.AddListener(OnClickShare);
		btn_quest.onClick.AddListener(OnClickQuest);
		btn_more.onClick.AddListener(OnClickMoreGame);

        btn_shop.onClick.AddListener(OnClickShop);
		btn_achievement.onClick.AddListener(OnClickAchievement);
	}

	private void RemoveButtonEvent()
	{
		// remove button clinck eventt
		btn_classic.onClick.RemoveListener(OnClickClassic);
		btn_trick.onClick.RemoveListener(OnClickTrick);
		btn_double.onClick.RemoveListener(OnClickDouble);
		btn_daily.onClick.RemoveListener(OnClickDaily);

		btn_option.onClick.RemoveListener(OnClickOption);
		btn_share.onClick.RemoveListener(OnClickShare);
		btn_quest.onClick.RemoveListener(OnClickQuest);
		btn_more.onClick.RemoveListener(OnClickMoreGame);

        btn_shop.onClick.RemoveListener(OnClickShop);

		btn_achievement.onClick.RemoveListener(OnClickAchievement);
	}

	//================================================
	// in this binding function
	// if the game mode open is possible, move to game scene
	// or on notice popup
	//================================================

	// button click evet - classic mode
	private void OnClickClassic()
	{
		// play sound
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		// classic mode click
		ClickMode(MODE_TYPE.CLASSIC);
	}

	// button click event - trick mode
	private void OnClickTrick()
	{
		// play sound
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		// trick mode click
		ClickMode(MODE_TYPE.TRICK);
	}

	// button click event - double mode
	private void OnClickDouble()
	{
		// play sound
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		// double mode click
		ClickMode(MODE_TYPE.DOUBLE);
	}

	// button click event - daily quest mode
	private void OnClickDaily()
	{
		// play sound
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		// scene change (fade in/out)
		MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f, () =>
		{
			// change scene
			MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.DAILY_LIST);
		});
	}
	
	// button click event - option
	private void OnClickOption()
	{
		// play sound
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		// open option popup
		MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_OPTION);
	}

	// button click event - share
	private void OnClickShare()
	{
		// play sound
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		// share wkith other app (store url)
		ShareClass.shareText(string.Empty, StaticData.androidPlayStoreURL);
	}
	
	// button click event - quest
	private void OnClickQuest()
	{
		// play sound
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		// scene change (fade in/out)
		MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f, () =>
		{
			// change scene
			MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.QUEST_LIST);
		});
	}
	
	private void OnClickAchievement()
	{
		// play sound
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		// show achievements
		GPGSManager.Instance.ShowAchievement();
	}

	// button click event - rating
	private void OnClickRating()
	{
		// play sound
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		// move play store
		Application.OpenURL(StaticData.androidGamePageURL);
	}

	// button click event - moregame
	private void OnClickMoreGame()
	{
		// play sound
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		// move homepage
		Application.OpenURL(StaticData.companyPageURL);
	}

    // button click evet - shop
    private void OnClickShop()
    {
		// play sound
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

        // open shop popup
        MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_SHOP);
    }

	//================================================

	private void ClickMode(MODE_TYPE selected_mode)
	{
		// modify selected mode
		Singleton<DataManager>.Instance.stage.SetSelectedMode(selected_mode);

		// Selected mode is stored even for a locked mode, so the notice popup knows which mode to
		// unlock.
		GameModeData mode_data = Singleton<DataManager>.Instance.stage.GetModeByType(selected_mode);

		// if mode is open, call theme select scene
		if(mode_data.isOpen == true)
		{
			// scene change (fade in/out)
			MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f, () =>
			{
				// change scene 
				MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.THEME_LIST);
			});
		}
		// if mode is not open, check open enable
		else 
		{
			// if not possible unlocking
			if(mode_data.GetOpenStarCount() > Singleton<DataManager>.Instance.m_star_count)
			{
				Singleton<DataManager>.Instance.SetNoticeType(NOTICE_TYPE.OPEN_MODE_LACK_STAR);
			}
			// if possible unlocking
			else 
			{
				Singleton<DataManager>.Instance.SetNoticeType(NOTICE_TYPE.OPEN_MODE_ENABLE);
			}

			// open notice popup
			MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_NOTICE);
		}
	}

	/// <summary>
	/// Opens the popup and only then wires the buttons, so the popup is in place before the title
	/// reacts to clicks.
	/// </summary>
	private void OpenDailyBonusPopup()
	{
		MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_DAILY_BONUS);

		AddButtonEvent();
	}

	/// <summary>
	/// Star count is ignored; a change only triggers a full refresh because unlock marks depend on
	/// it.
	/// </summary>
	private void CallBackChangeStarCount(int star_count)
	{
		SetUI();
	}

	private void SetUI()
	{
		// set theme clear count info
		SetThemeClearInfo();

		// set mode enable/disable UI
		SetOpenStar();
		// Classic has no lock UI here, so only trick and double are refreshed.
		SetButtonUI(MODE_TYPE.TRICK);
		SetButtonUI(MODE_TYPE.DOUBLE);

		m_obj_daily_enable_open.SetActive(Singleton<DataManager>.Instance.daily.IsAnyEnableDailyQuest());
	}

	private void SetOpenStar()
	{
		m_num_double_open_star.SetNumber(Singleton<DataManager>.Instance.stage.GetModeByType(MODE_TYPE.DOUBLE).GetOpenStarCount());
		m_num_trick_open_star.SetNumber(Singleton<DataManager>.Instance.stage.GetModeByType(MODE_TYPE.TRICK).GetOpenStarCount());
	}
 
	// set enable/disable UI
	private void SetButtonUI(MODE_TYPE mode)
	{
		// get mode data
		GameModeData mode_data = Singleton<DataManager>.Instance.stage.GetModeByType(mode);

		// Sprite arrays need two entries: index 0 locked, index 1 open.
		switch(mode)
		{
			case MODE_TYPE.TRICK:
				// if mode is open
				if(mode_data.isOpen == true)
				{
					// sprite setting
					m_img_trick.sprite = m_sprite_trick[1];

					// obj on/off
					m_obj_trick_enable_open.SetActive(false);
					m_obj_trick_open_star.SetActive(false);
					m_obj_trick_theme_num.SetActive(true);
				}
				// if mode is not open
				else 
				{
					// sprite setting
					m_img_trick.sprite = m_sprite_trick[0];

					// obj on/off
					m_obj_trick_enable_open.SetActive(mode_data.GetOpenStarCount() <= Singleton<DataManager>.Instance.m_star_count);
					m_obj_trick_open_star.SetActive(true);
					m_obj_trick_theme_num.SetActive(false);
				}
				break;

			case MODE_TYPE.DOUBLE:
				// if mode is open
				if(mode_data.isOpen == true)
				{
					// sprite setting
					m_img_double.sprite = m_sprite_double[1];

					// obj on/off
					m_obj_double_enable_open.SetActive(false);
					m_obj_double_open_star.SetActive(false);
					m_obj_double_theme_num.SetActive(true);
				}
				// if mode is not open
				else 
				{
					// sprite setting
					m_img_double.sprite = m_sprite_double[0];

					// obj on/off
					m_obj_double_enable_open.SetActive(mode_data.GetOpenStarCount() <= Singleton<DataManager>.Instance.m_star_count);
					m_obj_double_open_star.SetActive(true); 
					m_obj_double_theme_num.SetActive(false);
				}
				break;
		}
	}

	private void SetThemeClearInfo()
	{
		// Loops over all modes and matches by mode type, so array order does not matter; types not
		// in the switch are skipped.
		for(int i=0; i<Singleton<DataManager>.Instance.stage.m_mode_data.Length; ++i)
		{
			GameModeData mode_data = Singleton<DataManager>.Instance.stage.m_mode_data[i];

			switch(mode_data.mode)
			{
				case MODE_TYPE.CLASSIC:
					m_num_classic_theme_clear.SetNumber(mode_data.GetClearThemeCount());
					m_num_classic_theme_max.SetNumber(mode_data.themes.Length);
					break;

				case MODE_TYPE.DOUBLE:
					m_num_double_theme_clear.SetNumber(mode_data.GetClearThemeCount());
					m_num_double_theme_max.SetNumber(mode_data.themes.Length);
					break;

				case MODE_TYPE.TRICK:
					m_num_trick_theme_clear.SetNumber(mode_data.GetClearThemeCount());
					m_num_trick_theme_max.SetNumber(mode_data.themes.Length);
					break;
			}
		}
	}

	private void SetEnableAchievementReward(bool isEnable)
	{
		m_obj_achievement_reward_enable.SetActive(isEnable);
	}
}

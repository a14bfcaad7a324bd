/*
 * One row of the theme list. SetData fills it from a GameThemeData: the title sprite, info text,
 * cleared and total stars, unlock cost, clear marks and lock state. A click stores the theme as
 * selected. A locked theme then opens a notice popup, whose notice type comes from
 * OpenThemeEnable, while an open theme fades to the stage list. When show_clear_effect is set, the
 * clear animation plays and after one second ChangeShowClear resets the flag, so later SetData
 * calls show the static state.
 */
using UnityEngine;
using UnityEngine.UI;

using NaBase;

public class ScrollThemeItem : Custom_Scrollrect_Item
{
	// animation object
	public Animator m_anim_show_clear = null;

	// star number image
	public ImageNumber   img_num_star         = null;
	public ImageNumber   img_num_star_max     = null;
	public ImageNumber   img_num_open_star    = null;

	public RectTransform m_transStar         = null;

	// theme title text image
	public Image       m_img_title        = null;

	// click button
	public Button m_btn_theme = null;

	// clear text object
	public GameObject m_obj_clear = null;
	public GameObject m_obj_noclear = null;

	// lock/not lock object
	public GameObject m_obj_lock     = null;
	public GameObject m_obj_nolock   = null;

	// info text
	public Text       m_text_info     = null;

	//==========================================================

	GameThemeData m_theme_data = null;

	//==========================================================

	protected override void Awake()
	{
		base.Awake();

		img_num_star.Init();
		img_num_star_max.Init();
		img_num_open_star.Init();
	}

	protected override void Start()
	{
		base.Start();

		// Added once in Start. The handler reads m_theme_data at click time, so it follows
		// whatever SetData set last.
		AddButtonEvent();
	}

	private void AddButtonEvent()
	{
		m_btn_theme.onClick.AddListener(OnClickTheme);
	}

	private void OnClickTheme()
	{
		// play sound
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		// selected theme
		Singleton<DataManager>.Instance.stage.SetSelectedTheme(m_theme_data.index);

		// if the theme is locked
		if(Singleton<DataManager>.Instance.stage.m_select_mode_data.GetThemeByIndex(m_theme_data.index).save_data.isOpen == false)
		{
			// if possible unlocking
			if(Singleton<DataManager>.Instance.stage.OpenThemeEnable(Singleton<DataManager>.Instance.stage.m_select_mode,
																	 m_theme_data.index) == true)
			{
				// The notice type is set before the popup is opened below.
				Singleton<DataManager>.Instance.SetNoticeType(NOTICE_TYPE.OPEN_THEME_ENABLE);
			}
			else 
			{
				Singleton<DataManager>.Instance.SetNoticeType(NOTICE_TYPE.OPEN_THEME_LACK_STAR);
			}

			MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_NOTICE_THEME);
		}
		// scene change (stage list)
		else
		{
			// scene change (fade in/out)
			MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f, () =>
			{
				// change scene
				MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.STAGE_LIST);
			});
		}
	}

	public void SetData(GameThemeData theme_data)
	{
		m_theme_data = theme_data;

		// title sprite setting
		m_img_title.sprite = MonoSingleTon<TextImageManager>.Instance.GetThemeText_Brown(m_theme_data.theme);
		m_img_title.SetNativeSize();

		// info text setting
		m_text_info.text = m_theme_data.info;

		// clear star, total star setting
		img_num_star.SetNumber(m_theme_data.clear_count);
		// The total is the theme's stage count, one star per stage.
		img_num_star_max.SetNumber(m_theme_data.save_data.stages.Length);

		SetOpenStar();

		// clear eanble/disable
		if(m_theme_data.show_clear_effect == true)
		{
			// Both clear objects stay active while the animator plays, and ChangeShowClear hides
			// the no-clear one a second later.
			Invoke("ChangeShowClear", 1);

			m_anim_show_clear.enabled = true;

			m_obj_clear.SetActive(true);
			m_obj_noclear.SetActive(true);
		}
		else 
		{
            m_anim_show_clear.enabled = false;

			// Clear shows only when every stage is cleared, so 10 of 10 shows clear and 9 of 10
			// shows no-clear.
			m_obj_clear.SetActive(m_theme_data.clear_count == m_theme_data.save_data.stages.Length);
			m_obj_noclear.SetActive(m_theme_data.clear_count != m_theme_data.save_data.stages.Length);
		}

		// set open/close lock
		m_obj_lock.SetActive(!m_theme_data.save_data.isOpen);
		m_obj_nolock.SetActive(m_theme_data.save_data.isOpen);
	}

	private void ChangeShowClear()
	{
		// Resetting the flag on the shared data makes the effect play only once.
		m_theme_data.show_clear_effect = false;

		m_obj_noclear.SetActive(false);
	}
    
	private void SetOpenStar()
	{
		img_num_open_star.SetNumber(m_theme_data.open);

		float img_num_width = img_num_open_star.GetTotalWidth();
		float star_width = m_transStar.sizeDelta.x;
		
		// The star and number sit side by side, 20 units down. A number 30 wide puts the star at x
		// = -12, and a star 40 wide puts the number at x = 17.
		m_transStar.localPosition = new Vector3(-img_num_width / 2 + 3, -20, 0);
		img_num_open_star.transform.localPosition = new Vector3(star_width / 2 - 3, -20, 0);
	}
}

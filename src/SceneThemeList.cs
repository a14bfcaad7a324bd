/*
 * Theme selection screen for the mode chosen earlier. OnEnable caches that mode's theme array,
 * wires the buttons, fills the custom scroll rect, picks the title sprite for the mode and
 * subscribes to star-count and theme-change events. OnDisable removes the same listeners, so each
 * enable is paired with one disable. The scroll rect pulls the item count, a fixed item size and
 * each item from the ICustom_Scrollrect methods here, and each item is a ScrollThemeItem given one
 * GameThemeData.
 */
using UnityEngine;
using UnityEngine.UI;

using NaBase;

public class SceneThemeList : SceneBase, ICustom_Scrollrect
{
	// star count number image
	public ImageNumber m_number_star = null;
	public Transform   m_trans_star  = null;

	// navigation buttons
	public Button btn_back = null;
	public Button btn_shop = null;

	// scroll rect
	public Custom_Scrollrect m_scroll_rect = null;

	// theme title
	public Image m_img_title = null;
	public Sprite[] m_sprite_title = null;

	// one item in scroll rect
	public ScrollThemeItem m_scroll_item = null;

	//================================================

	GameThemeData[] m_theme_datas = null;

	//================================================

	public override void AndroidBackKey()
	{
		// While a fade is running, the back key does nothing until the current transition has
		// finished.
		if(MonoSingleTon<UIManager>.Instance.m_fade_type != UIManager.FADE_TYPE.NONE)
		{
			return;
		}

		base.AndroidBackKey();

		OnClickTitle();
	}

	void Awake()
	{
		m_number_star.Init();
	}

	void OnEnable()
	{
		// Cached before SetScroll, because the item count and GetItem callbacks read this array.
		m_theme_datas = Singleton<DataManager>.Instance.stage.m_select_mode_data.themes;

		AddButtonEvent();

		SetScroll();

		// The sprite index is the mode's enum value minus one, so a mode with value 1 uses
		// m_sprite_title[0].
		m_img_title.sprite = m_sprite_title[(int)Singleton<DataManager>.Instance.stage.m_select_mode-1];
		m_img_title.SetNativeSize();

		Singleton<DataManager>.Instance.m_event_star_count.AddListener(ChangeStarCount);
		Singleton<DataManager>.Instance.stage.m_event_change_theme.AddListener(ChangeThemeDatas);

		// Called once by hand so the number shows the current count before any change event fires.
		ChangeStarCount(Singleton<DataManager>.Instance.m_star_count);
	}

	void OnDisable()
	{
		RemoveButtonEvent();

		Singleton<DataManager>.Instance.m_event_star_count.RemoveListener(ChangeStarCount);
		Singleton<DataManager>.Instance.stage.m_event_change_theme.RemoveListener(ChangeThemeDatas);
	}

	private void AddButtonEvent()
	{
		btn_back.onClick.AddListener(OnClickTitle);
		btn_shop.onClick.AddListener(OnClickShop);
	}

	private void RemoveButtonEvent()
	{
		btn_back.onClick.RemoveListener(OnClickTitle);
		btn_shop.onClick.RemoveListener(OnClickShop);
	}

	private void OnClickTitle()
	{
		// play sound
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.CANCEL);

		// scene change (fade in/out)
		MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f, () =>
		{
			// change scene
			MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.TITLE);
		});
	}

	private void OnClickShop()
	{
		// play sound
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		// open shop popup
		MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_SHOP);
	}

	private void SetScroll()
	{
		// set scroll controller
		m_scroll_rect.Set_Controller(this, true);

		// content reload (only visible items)
		m_scroll_rect.ReloadData();

		// jump to unlock stage item
		int index = Singleton<DataManager>.Instance.stage.m_select_mode_data.GetShowEffectClearThemeIndex();
		// The list jumps to one item before the target so that the target is not at the very top.
		// If the effect index is 3, the jump goes to 2. If it is -1, the last cleared theme's
		// array index is used instead, so 5 becomes 4. A result below zero is clamped to 0.
		index = index == -1 ? Singleton<DataManager>.Instance.stage.m_select_mode_data.GetLastClearThemeArrayIndex() - 1 : index - 1;
		index = index < 0 ? 0 : index;
		
        m_scroll_rect.JumpToDataIndex(index, false, Define.TweenType.immediate);
	}

	// change star count
	private void ChangeStarCount(int star_count)
	{
		// change number image
		m_number_star.SetNumber(star_count);

		// /////////////////////////
		// change star object pos
		float totalWidth = m_number_star.GetTotalWidth();
		// The star icon sits left of the number image. A number 40 wide puts the icon at x = 30,
		// and wider numbers push it further left.
		m_trans_star.localPosition = new Vector3(70 - totalWidth, 0, 0);
		// /////////////////////////
	}

	private void ChangeThemeDatas()
	{
		// Reloads the visible items so each one is filled again through GetItem from the cached
		// array.
		m_scroll_rect.ReloadData();
	}

	//================================================
	// ICustom_Scrollrect member functions
	//================================================
	// get item count in scroll rect
	public int Custom_Scrollrect_GetItemCount(Custom_Scrollrect scroller)
	{
		return m_theme_datas.Length;
	}

	// item height setting
	public float Custom_Scrollrect_GetItemSize(Custom_Scrollrect scroller, int dataIndex)
	{
		// Every row is 185 units tall, whatever its index.
		return 185;
	}

	// create item and input index
	public Custom_Scrollrect_Item GetItem(Custom_Scrollrect scroller, int dataIndex, int cellIndex)
	{
		// dataIndex indexes m_theme_datas, so it must stay below the count returned above.
		ScrollThemeItem item = scroller.Add_Item(m_scroll_item) as ScrollThemeItem;

		// scroll item input
		item.SetData(m_theme_datas[dataIndex]);

		// return
		return item;
	}
}

/*
 * Stage selection list for the selected mode and theme. OnEnable has uidata rebuild
 * m_list_stage_item_datas and keeps that list as the scroller's data. It then scrolls near the
 * last opened stage and picks the title sprite by mode. Each scroller row is a ScrollStageItem
 * filled from one StageScrollItemData. Back returns to the theme list through a fade, and the shop
 * button opens the shop popup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SceneStageList : SceneBase, NaBase.ICustom_Scrollrect
{
    public Transform    m_trans_star;
    public ImageNumber  m_number_star;
	public Button		m_btn_back;
	public Button		m_btn_shop;
	public Image		m_img_title;
	public Sprite[]		m_sprite_title;

	public NaBase.Custom_Scrollrect	m_scroll_rect;
	public ScrollStageItem			m_scroll_item;

	private List<StageScrollItemData> m_list_stage_items;

	//==========================================================================
	
	public override void AndroidBackKey()
	{
		if(MonoSingleTon<UIManager>.Instance.m_fade_type != UIManager.FADE_TYPE.NONE)
		{
			return;
		}

		base.AndroidBackKey();
		this.OnClickMode ();
	}

    void Awake()
    {
        this.m_number_star.Init();
    }

    void OnEnable()
    {
		this.AddButtonEvent();
		// SetStageItemData must run before the list is read and before SetScroll, which uses the
		// list's Count.
		Singleton<DataManager>.Instance.uidata.SetStageItemData ();
		this.m_list_stage_items = Singleton<DataManager>.Instance.uidata.m_list_stage_item_datas;
		this.SetScroll ();

        // m_select_mode is used as a 1-based index, so mode 1 takes m_sprite_title[0].
        // SetNativeSize then resizes the image to that sprite.
        this.m_img_title.sprite = this.m_sprite_title [(int)(Singleton<DataManager>.Instance.stage.m_select_mode) - 1];
        this.m_img_title.SetNativeSize();

		Singleton<DataManager>.Instance.m_event_star_count.AddListener(ChangeStarCount);

        ChangeStarCount(Singleton<DataManager>.Instance.m_star_count);
    }

	private void SetScroll()
	{
		this.m_scroll_rect.Set_Controller (this, true);

		// 컨트롤러 반드시 다시 그려야 한다.
		this.m_scroll_rect.ReloadData ();

		// 4개가 한줄이다.
		int last_open_index	= Singleton<DataManager>.Instance.stage.m_select_theme_data.GetLastOpenStageArrayIndex ();
		// Turns the last open stage into a row to jump to. For example, last_open_index 13 gives
		// ceil(14/4) = 4, minus 3, which is row 1. Indexes 0 to 11 end up at row 0 after the clamp
		// below.
		int line = Mathf.CeilToInt(((last_open_index + 1) / 4.0f)) - 3;
		
		if(line < 0)
			line = 0;
		
		// The upper clamp keeps the jump index inside the row list.
		if(line > this.m_list_stage_items.Count - 1)
			line = this.m_list_stage_items.Count - 1;
		
		this.m_scroll_rect.JumpToDataIndex (line);
	}

    void OnDisable()
    {
        this.RemoveButtonEvent();

		Singleton<DataManager>.Instance.m_event_star_count.RemoveListener(ChangeStarCount);
    }

	private void AddButtonEvent()
	{
		this.m_btn_back.onClick.AddListener (OnClickMode);
		this.m_btn_shop.onClick.AddListener (OnClickShop);
	}

	private void RemoveButtonEvent()
	{
		this.m_btn_back.onClick.RemoveListener (OnClickMode);
		this.m_btn_shop.onClick.RemoveListener (OnClickShop);
	}

	private void OnClickMode()
	{
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.CANCEL);

		MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f, () =>
			{
				MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.THEME_LIST);
				
			});
	}

	private void OnClickShop()
	{
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		MonoSingleTon<UIManager>.Instance.OpenPopup (UIManager.POPUP_TYPE.POPUP_SHOP);
	}

    void ChangeStarCount(int star_count)
    {
        this.m_number_star.SetNumber(star_count);

        float width = this.m_number_star.GetTotalWidth();
        this.m_trans_star.localPosition = new Vector3(70.0f - width, 0.0f, 0.0f);
    }

	public int Custom_Scrollrect_GetItemCount(NaBase.Custom_Scrollrect scroller)
	{
		return this.m_list_stage_items.Count;
	}

	public float Custom_Scrollrect_GetItemSize(NaBase.Custom_Scrollrect scroller, int dataIndex)
	{
		// Every row has a fixed height of 160, whatever its data index.
		return 160f;
	}

	public NaBase.Custom_Scrollrect_Item GetItem(NaBase.Custom_Scrollrect scroller, int dataIndex, int cellIndex)
	{
		ScrollStageItem item	= scroller.Add_Item (this.m_scroll_item) as ScrollStageItem;
		item.SetData (this.m_list_stage_items[dataIndex]);
		
		return item;
	}
}

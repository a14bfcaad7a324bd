/*
 * Shows the daily mission list as the controller of a Custom_Scrollrect. OnEnable first lets
 * DataManager.daily roll over to a new day, then takes its m_daily_data array and fills the
 * scroller, star counter and explanation text. The scroller calls back into the three interface
 * methods for the row count, the row height and item creation, and each item gets one
 * DailyMissionData. Changes to daily missions, stars or language arrive through DataManager
 * events, which OnDisable removes. The back button and the back key both fade to the title scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneDailyList : SceneBase, NaBase.ICustom_Scrollrect
{
	public GameObject	m_obj_enable_daily;
	public ImageNumber	m_number_star;
    public Transform    m_trans_star;
	public Button		btn_back;

	public Text			m_text_daily_explain;

	public NaBase.Custom_Scrollrect	m_scroll_rect;
	public ScrollDailyItem			m_scroll_item;

	private DailyMissionData[] m_array_daily_mission_datas;

	//==========================================================================

	public override void AndroidBackKey()
	{
		// Back is ignored unless the fade state is NONE, so the key cannot start a second
		// transition while one is running.
		if(MonoSingleTon<UIManager>.Instance.m_fade_type != UIManager.FADE_TYPE.NONE)
		{
			return;
		}

		base.AndroidBackKey();
		Close ();
	}

	void Awake()
	{
		this.m_number_star.Init ();
	}

    private void OnEnable()
    {
        // CheckNewDayMission runs before m_daily_data is read, so the array is taken after any
        // rollover it makes.
        Singleton<DataManager>.Instance.daily.CheckNewDayMission();
        Singleton<DataManager>.Instance.m_event_star_count.AddListener(ChangeStarCount);
		Singleton<DataManager>.Instance.daily.m_event_change_daily_mission.AddListener (ReloadData);
		Singleton<DataManager>.Instance.m_event_change_language.AddListener (SetLanguage);

		// The scroller callbacks index this reference until the next OnEnable replaces it.
		this.m_array_daily_mission_datas = Singleton<DataManager>.Instance.daily.m_daily_data;

        ChangeStarCount(Singleton<DataManager>.Instance.m_star_count);

        this.AddButtonEvent();
        this.SetScroll();

		this.SetLanguage ();

		Singleton<AnalyticsManager>.Instance.SendViewScene(ANALYTICS_SCENE_TYPE.DAILY_MISSION);
    }

    void OnDisable()
    {
		Singleton<DataManager>.Instance.m_event_star_count.RemoveListener(ChangeStarCount);
		Singleton<DataManager>.Instance.daily.m_event_change_daily_mission.RemoveListener (ReloadData);
		Singleton<DataManager>.Instance.m_event_change_language.RemoveListener (SetLanguage);

        this.RemoveButtonEvent();
    }

    private void Close()
    {
        MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f, ()=>
            {
                MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.TITLE);
            });
    }

    void AddButtonEvent()
    {
        this.btn_back.onClick.AddListener(OnClickTitle);
    }

    void RemoveButtonEvent()
    {
        this.btn_back.onClick.RemoveListener(OnClickTitle);
    }

    void OnClickTitle()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

        this.Close();
    }

    /// <summary>
    /// Set_Controller comes first so that ReloadData can pull rows through this class. The scroller
    /// then jumps to the data index that achievement.getEnableRewardIndex returns.
    /// </summary>
    void SetScroll()
    {
        this.m_scroll_rect.Set_Controller(this, true);

		this.ReloadData ();

		int index = Singleton<DataManager>.Instance.achievement.getEnableRewardIndex ();
		this.m_scroll_rect.JumpToDataIndex (index);
    }

	/// <summary>
	/// Also the handler for m_event_change_daily_mission. It refreshes the "any mission available"
	/// marker and redraws every row.
	/// </summary>
	void ReloadData()
	{
		this.SetAnyDailyEnable(Singleton<DataManager>.Instance.daily.IsAnyEnableDailyQuest());
		this.m_scroll_rect.ReloadData ();
	}

    void ChangeStarCount(int star_count)
    {
        this.m_number_star.SetNumber(star_count);

        float width = this.m_number_star.GetTotalWidth();
        this.m_trans_star.localPosition = new Vector3(70.0f - width, 0.0f, 0.0f);
    }

    void SetAnyDailyEnable(bool isEnable)
    {
        this.m_obj_enable_daily.SetActive(isEnable);
    }

	void SetLanguage()
	{
		// Also the language-change handler, so the explanation text follows the current language.
		this.m_text_daily_explain.text = Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Daily_mission_Sample");
	}

	public int Custom_Scrollrect_GetItemCount(NaBase.Custom_Scrollrect scroller)
	{
		return this.m_array_daily_mission_datas.Length;
	}

	/// <summary>
	/// Every row has the same height of 185, whatever its data index.
	/// </summary>
	public float Custom_Scrollrect_GetItemSize(NaBase.Custom_Scrollrect scroller, int dataIndex)
	{
		return 185f;
	}

	/// <summary>
	/// Add_Item supplies an item built from the prefab. It is cast to ScrollDailyItem and filled
	/// with the mission at dataIndex; cellIndex is not used.
	/// </summary>
	public NaBase.Custom_Scrollrect_Item GetItem(NaBase.Custom_Scrollrect scroller, int dataIndex, int cellIndex)
	{
		ScrollDailyItem item	= scroller.Add_Item (this.m_scroll_item) as ScrollDailyItem;
		item.SetData (this.m_array_daily_mission_datas[dataIndex]);

		return item;
	}
}

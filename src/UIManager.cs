/*
 * Drives the main UI by opening and closing scene and popup prefabs, each found in a cache by
 * exact component type or else instantiated from Resources under "Scene/" or "Popup/" plus the
 * type name and parented to its root. Opening moves an instance to the end of its open list and to
 * the last sibling so it draws on top; closing sends it to the first sibling, deactivates it and
 * drops it from the list. The open lists act as stacks for the Android back key, and a shared
 * backdrop is active only while a popup is open.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

// The State Of Main UI
public class UIManager : MonoSingleTon<UIManager>
{
    /// <summary>
    /// Each value except NONE maps to one scene class in both OpenScene and CloseScene.
    /// </summary>
    public enum SCENE_TYPE
    {
        NONE = 0,
        TITLE,
        THEME_LIST,
        STAGE_LIST,
        DAILY_LIST,
        QUEST_LIST,
        INGAME,
    }

    /// <summary>
    /// Each value except NONE maps to one popup class in OpenPopup and ClosePopup; both switches
    /// need a case when a value is added.
    /// </summary>
    public enum POPUP_TYPE
    {
        NONE = 0,

        POPUP_NOTICE,
        POPUP_QUIT,
        POPUP_NOTICE_DAILY,

        POPUP_REWARD,
        POPUP_PAUSE,
        POPUP_OPTION,
        POPUP_SHOP,

        POPUP_NOTICE_SHOP_HINT,

        POPUP_RESULT_CLEAR_STAGE,
        POPUP_RESULT_CLEAR_HINT_STAGE,
        POPUP_RESULT_CLEAR_THEME,
        POPUP_DAILY_CLEAR,
        POPUP_DAILY_BONUS,
        POPUP_NOTICE_THEME,

        POPUP_ACHIEVEMENT_REWARD,
    }

    public enum BACKGROUND_TYPE
    {
        TITLE = 0,
        MODE,
    }

    public enum FADE_TYPE
    {
        NONE = 0,
        FADE_IN,
        FADE_OUT,
    }


	/// <summary>
	/// Parent for loaded scenes; popups go under m_trans_popup_root instead.
	/// </summary>
	public Transform m_trans_scene_root;
	public Transform m_trans_popup_root;
    /// <summary>
    /// Shared backdrop behind popups, repositioned and shown or hidden by ChangeBackSibling.
    /// </summary>
    public Transform m_trans_back;

    // ------------------------
	// scenePrefab
    public SceneInGame scene_in_game;
    
    /// <summary>
    /// Scenes currently shown, oldest first and without duplicates; the last element receives the
    /// Android back key when no popup is open.
    /// </summary>
    private List<SceneBase> m_list_open_scene = new List<SceneBase>();
    /// <summary>
    /// Scene instances known so far, from Init or from loading; searched by exact type and added to
    /// only when a lookup misses.
    /// </summary>
    private List<SceneBase> m_list_cached_scene = new List<SceneBase>();

    // ------------------------
    // popupPrefab
	private List<PopupBase> m_list_open_popup = new List<PopupBase>();
    /// <summary>
    /// Popup instances loaded so far; its count also sets the backdrop's sibling index.
    /// </summary>
    private List<PopupBase> m_list_cached_popup = new List<PopupBase>();

    public FadeInOut fadeInOut;
    
    public GameObject m_obj_background_title;
    public GameObject m_obj_background_mode;

    /// <summary>
    /// Set by OpenScene(SCENE_TYPE); the previous value moves to m_scene_pre and that scene is
    /// closed.
    /// </summary>
    public SCENE_TYPE m_scene_current;
	public SCENE_TYPE m_scene_pre;

    public FADE_TYPE m_fade_type;

	// -----------------------------------------------------
	/// <summary>
	/// Android back key
	/// </summary>
    public void AndroidBackKey()
    {
		// An open popup takes the key before any scene, and only the most recently opened one is
		// asked.
		if (m_list_open_popup.Count > 0)
		{
			m_list_open_popup[m_list_open_popup.Count - 1].AndroidBackKey();
		}
		else if (m_list_open_scene.Count > 0)
		{
			m_list_open_scene[m_list_open_scene.Count - 1].AndroidBackKey();
		}
    }

    public void Init()
    {
        // Registers the scene_in_game instance assigned in the Inspector, so opening INGAME reuses
        // it instead of instantiating a second copy from Resources; call this before
        // OpenScene(INGAME).
        m_list_cached_scene.Add(scene_in_game);
    }
    
    /// <summary>
	/// GetScene and Create
    /// </summary>
    private SceneBase GetScene<TScene>(bool isCreate = true) where TScene : SceneBase
    {
        SceneBase cached_scene = null;
        for (int i = 0, count = m_list_cached_scene.Count; i < count; i++)
        {
            // Exact type comparison: neither a subclass nor a base class of TScene matches.
            if (m_list_cached_scene[i].GetType() == typeof(TScene))
            {
                cached_scene = m_list_cached_scene[i];
                break;
            }
        }

        // Example: a miss for SceneTitle loads the prefab at Resources path "Scene/SceneTitle";
        // with isCreate false a miss returns null instead.
        if (cached_scene == null && isCreate == true)
        {
            // 해당 씬이 없다면 Resources 폴더에서 가져와본다
            cached_scene = LoadScene(string.Format("Scene/{0}", typeof(TScene).Name));
        }

        return cached_scene;
    }
    
    private SceneBase LoadScene(string path)
    {
        var obj = Object.Instantiate(Resources.Load<GameObject>(path));
        if (obj == null)
        {
            Debug.LogError("No Resources = " + path);
            return null;
        }

        SceneBase scene = obj.GetComponent<SceneBase>();

        // SetParent keeps the world position by default, so local position and scale are reset to
        // line the scene up with the root.
        scene.transform.SetParent(m_trans_scene_root);
        scene.transform.localPosition = Vector3.zero;
        scene.transform.localScale = Vector3.one;

        if (scene != null)
        {
            m_list_cached_scene.Add(scene);
        }

        return scene;
    }

    public void OpenScene<TScene>() where TScene : SceneBase
    {
        // 해당 씬이 있는지 체크하고 없으면 로드한다        
        SceneBase cached_scene = GetScene<TScene>();
        
        // Activating and moving to the last sibling makes the scene draw above the other children
        // of the root.
        cached_scene.gameObject.SetActive(true);
        cached_scene.transform.SetAsLastSibling();
        
        AddOpenSceneList(cached_scene);
    }
	
    public void OpenScene(SCENE_TYPE type)
	{
		// The previous scene is closed before the new one opens; when both types are equal the
		// same instance is closed and reopened.
		m_scene_pre = m_scene_current;
		m_scene_current = type;

		CloseScene(m_scene_pre);

		switch (type)
		{
			// NONE opens nothing, though the previous scene has already been closed above.
			case SCENE_TYPE.NONE:
			break;

			case SCENE_TYPE.TITLE:
				OpenScene<SceneTitle>();
                ChangeBackground(BACKGROUND_TYPE.TITLE);
			break;

			case SCENE_TYPE.THEME_LIST:
				OpenScene<SceneThemeList>();
                ChangeBackground(BACKGROUND_TYPE.MODE);
			break;

			case SCENE_TYPE.STAGE_LIST:
				OpenScene<SceneStageList>();
                ChangeBackground(BACKGROUND_TYPE.MODE);
			break;

            case SCENE_TYPE.DAILY_LIST:
                OpenScene<SceneDailyList>();
                ChangeBackground(BACKGROUND_TYPE.MODE);
                break;

            case SCENE_TYPE.QUEST_LIST:
                OpenScene<SceneAchievementList>();
                ChangeBackground(BACKGROUND_TYPE.MODE);
                break;

            case SCENE_TYPE.INGAME:
                OpenScene<SceneInGame>();
                ChangeBackground(BACKGROUND_TYPE.MODE);
                // Only INGAME changes the background music fade setting.
                SoundManager.Instance.SetBGMFadeVolume(true);
			break;
		}
	}

    private void AddOpenSceneList(SceneBase scene)
    {
        // Removing before adding moves an already open scene to the end, making it the top for the
        // back key without duplicating it.
        if (m_list_open_scene.Contains(scene))
        {
            RemoveOpenSceneList(scene);
        }
        
        m_list_open_scene.Add(scene);
    }

    private void RemoveOpenSceneList(SceneBase scene)
    {
        if (m_list_open_scene.Contains(scene))
        {
            m_list_open_scene.Remove(scene);
        }
    }

    public void CloseScene(SCENE_TYPE type)
    {
        switch(type)
        {
            case SCENE_TYPE.NONE:
            break;
            
            case SCENE_TYPE.TITLE:
                CloseScene<SceneTitle>();
            break;

            case SCENE_TYPE.THEME_LIST:
                CloseScene<SceneThemeList>();
            break;

            case SCENE_TYPE.STAGE_LIST:
                CloseScene<SceneStageList>();
            break;

            case SCENE_TYPE.DAILY_LIST:
                CloseScene<SceneDailyList>();
                break;

            case SCENE_TYPE.QUEST_LIST:
                CloseScene<SceneAchievementList>();
            break;

            case SCENE_TYPE.INGAME:
                CloseScene<SceneInGame>();
            break;
        }
    }

    private void CloseScene(SceneBase scene)
    {
        // Closed scenes go to the first sibling and are deactivated, the reverse of what OpenScene
        // does.
        scene.transform.SetAsFirstSibling();

        scene.gameObject.SetActive(false);

        RemoveOpenSceneList(scene);
    }
    
    private void CloseScene<TScene>() where TScene : SceneBase
    {
        // Passes false so closing never loads a prefab from Resources.
        SceneBase cached_scene = GetScene<TScene>(false);

        CloseScene(cached_scene);
    }

	/// <summary>
	/// GetPopup and Create
	/// </summary>
	private PopupBase GetPopup<TPopup>(bool isCreate = true) where TPopup : PopupBase
	{
        PopupBase cached_popup = null;
        for (int i = 0, count = m_list_cached_popup.Count; i < count; i++)
        {
            // Popups are matched by exact type as scenes are; a miss loads "Popup/" plus the type
            // name, for example "Popup/PopupShop".
            if (m_list_cached_popup[i].GetType() == typeof(TPopup))
            {
                cached_popup = m_list_cached_popup[i];
                break;
            }
        }

        if (cached_popup == null && isCreate == true)
        {
            // 해당 팝업이 없다면 Resources 폴더에서 가져와본다
            cached_popup = LoadPopup(string.Format("Popup/{0}", typeof(TPopup).Name));
        }

        return cached_popup;
    }

    private PopupBase LoadPopup(string path)
    {
        var obj = Object.Instantiate(Resources.Load<GameObject>(path));
        if (obj == null)
        {
            Debug.LogError("No Resources = " + path);
            return null;
        }

        PopupBase popup = obj.GetComponent<PopupBase>();

        // Local position and scale are reset after parenting to the popup root, as in LoadScene.
        popup.transform.SetParent(m_trans_popup_root);
        popup.transform.localPosition = Vector3.zero;
        popup.transform.localScale = Vector3.one;

        if (popup != null)
        {
            m_list_cached_popup.Add(popup);
        }

        return popup;
    }

    /// <summary>
    /// Returns the cached instance cast to TPopup, so repeated calls give the same object; calling
    /// it on an already open popup brings it to the top of both the sibling order and the open
    /// list.
    /// </summary>
    public TPopup OpenPopup<TPopup> () where TPopup : PopupBase
	{
        PopupBase popup = GetPopup<TPopup>();

        popup.gameObject.SetActive(true);
        popup.transform.SetAsLastSibling();

        AddOpenPopupList(popup);

        // Runs after the list update so the backdrop shows as soon as one popup is open.
        ChangeBackSibling();

        return (TPopup)popup;
    }

	public void OpenPopup(POPUP_TYPE type)
	{
		switch (type)
		{
			case POPUP_TYPE.NONE:
			break;

			case POPUP_TYPE.POPUP_NOTICE:
                OpenPopup<PopupNotice>();
            break;

			case POPUP_TYPE.POPUP_QUIT:
                OpenPopup<PopupQuit>();
			break;

            case POPUP_TYPE.POPUP_NOTICE_DAILY:
                OpenPopup<PopupNoticeDaily>();
            break;

			case POPUP_TYPE.POPUP_REWARD:
                OpenPopup<PopupReward>();
			break;

			case POPUP_TYPE.POPUP_PAUSE:
                OpenPopup<PopupPause>();
			break;

			case POPUP_TYPE.POPUP_OPTION:
                OpenPopup<PopupOption>();
			break;

            case POPUP_TYPE.POPUP_SHOP:
                OpenPopup<PopupShop>();
            break;

            case POPUP_TYPE.POPUP_NOTICE_SHOP_HINT:
                OpenPopup<PopupNoticeHintShop>();
            break;

			case POPUP_TYPE.POPUP_RESULT_CLEAR_STAGE:
                OpenPopup<PopupResultClearStage>();
            break;

			case POPUP_TYPE.POPUP_RESULT_CLEAR_HINT_STAGE:
                OpenPopup<PopupResultClearHintStage>();
            break;

			case POPUP_TYPE.POPUP_RESULT_CLEAR_THEME:
                OpenPopup<PopupResultClearTheme>();
            break;

            case POPUP_TYPE.POPUP_DAILY_CLEAR:
                OpenPopup<PopupClearDaily>();
            break;

            case POPUP_TYPE.POPUP_DAILY_BONUS:
                OpenPopup<PopupDailyBonus>();
                break;

            case POPUP_TYPE.POPUP_NOTICE_THEME:
                OpenPopup<PopupNoticeTheme>();
            break;

            case POPUP_TYPE.POPUP_ACHIEVEMENT_REWARD:
                OpenPopup<PopupAchievementReward>();
                break;


        }
	}

    public void ClosePopup(PopupBase popup)
    {
        // A null popup is ignored, which makes ClosePopup<TPopup> a no-op for a type never loaded.
        if(popup == null) return;

        // Closing is handed to the popup itself; EndClose is the step that hides it and updates
        // the open list and backdrop.
        popup.Close();
    }

    public void ClosePopup<TPopup>() where TPopup : PopupBase
    {
        PopupBase popup = GetPopup<TPopup>(false);

        ClosePopup(popup);
    }

    public void ClosePopup(POPUP_TYPE type)
    {
        switch (type)
        {
            case POPUP_TYPE.NONE:
                break;

            case POPUP_TYPE.POPUP_NOTICE:
                ClosePopup<PopupNotice>();
                break;

            case POPUP_TYPE.POPUP_QUIT:
                ClosePopup<PopupQuit>();
                break;

            case POPUP_TYPE.POPUP_NOTICE_DAILY:
                ClosePopup<PopupNoticeDaily>();
                break;

            case POPUP_TYPE.POPUP_REWARD:
                ClosePopup<PopupReward>();
                break;

            case POPUP_TYPE.POPUP_PAUSE:
                ClosePopup<PopupPause>();
                break;

            case POPUP_TYPE.POPUP_OPTION:
                ClosePopup<PopupOption>();
                break;

            case POPUP_TYPE.POPUP_SHOP:
                ClosePopup<PopupShop>();
                break;

            case POPUP_TYPE.POPUP_NOTICE_SHOP_HINT:
                ClosePopup<PopupNoticeHintShop>();
                break;

            case POPUP_TYPE.POPUP_RESULT_CLEAR_STAGE:
                ClosePopup<PopupResultClearStage>();
                break;

            case POPUP_TYPE.POPUP_RESULT_CLEAR_HINT_STAGE:
                ClosePopup<PopupResultClearHintStage>();
                break;

            case POPUP_TYPE.POPUP_RESULT_CLEAR_THEME:
                ClosePopup<PopupResultClearTheme>();
                break;

            case POPUP_TYPE.POPUP_DAILY_CLEAR:
                ClosePopup<PopupClearDaily>();
                break;

            case POPUP_TYPE.POPUP_DAILY_BONUS:
                ClosePopup<PopupDailyBonus>();
                break;

            case POPUP_TYPE.POPUP_NOTICE_THEME:
                ClosePopup<PopupNoticeTheme>();
                break;

            case POPUP_TYPE.POPUP_ACHIEVEMENT_REWARD:
                ClosePopup<PopupAchievementReward>();
                break;
        }
    }

	/// <summary>
	/// 팝업 실제로 닫기 첫번째 형제로 보낸 후 비활성
	/// </summary>
	public void EndClose(PopupBase popup)
	{
        // Reverses OpenPopup: first sibling, deactivate, then drop from the open list.
        popup.transform.SetAsFirstSibling();

        popup.gameObject.SetActive(false);

        // Removal must happen before ChangeBackSibling so the backdrop hides when the last popup
        // closes.
        RemoveOpenPopupList(popup);

		ChangeBackSibling();
	}

	/// <summary>
	/// Checks only popups in the open list, by exact runtime type, so a popup that is cached but
	/// closed gives false.
	/// </summary>
	public bool isOpenPopup(System.Type type)
	{
		for (int i = 0, count = m_list_open_popup.Count; i < count; i ++)
		{
			if (m_list_open_popup[i].GetType().Equals(type))
			{
				return true;
			}
		}

		return false;
    }

    private void AddOpenPopupList(PopupBase popup)
    {
        if (m_list_open_popup.Contains(popup))
        {
            RemoveOpenPopupList(popup);
        }

        m_list_open_popup.Add(popup);
    }

    private void RemoveOpenPopupList(PopupBase popup)
    {
        if (m_list_open_popup.Contains(popup))
        {
            m_list_open_popup.Remove(popup);
        }
    }

    public void ChangeBackground(BACKGROUND_TYPE type)
    {
        // Exactly one of the two backgrounds ends up active for each BACKGROUND_TYPE value.
        m_obj_background_title.SetActive(type == BACKGROUND_TYPE.TITLE);
        m_obj_background_mode.SetActive(type == BACKGROUND_TYPE.MODE);
    }

    public void ShowFadeInOut(float fadetime, UnityAction onCompleteFadeIn = null, UnityAction onCompleteFadeOut = null)
    {
        // The fadetime argument is replaced by 0.05, so every caller gets the same fade duration.
        fadetime = 0.05f;
        // Moving the fade object to the last sibling draws it above its siblings.
        fadeInOut.transform.SetAsLastSibling();
        fadeInOut.ShowFadeInOut(fadetime, onCompleteFadeIn, onCompleteFadeOut);
    }

	private void ChangeBackSibling()
	{
        // The backdrop's index is the number of cached popups minus one; with three popups loaded
        // it is set to index 2, and it stays active only while m_list_open_popup is non-empty.
        m_trans_back.SetSiblingIndex(m_list_cached_popup.Count - 1);

        m_trans_back.gameObject.SetActive(m_list_open_popup.Count > 0);
	}
}

/*
 * Runs the boot scene. After initializing the table and data singletons and the ad, Play Games,
 * analytics and game-boost services, it fades the logo, waits for terms agreement, loads every
 * JSON table and save file into the shared managers while a slider tracks progress, and then loads
 * the Main scene. Data loading runs as a coroutine that sets a finished flag, which StartIntro
 * polls. The load steps share DataManager's mode array and must run in LoadJsonData's order: stage
 * structures are built first, table info and save files are layered onto them, themes are
 * reordered, and only then are open states computed.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key whose value 1 marks the terms of use as handled; 0 or a missing key shows
    /// the popup on Korean-language systems.
    /// </summary>
    const string c_key_term = "KEY_CHECK_TERM_USE";

    
    public Transform m_trans_slider_handle;
    public Slider m_slider_loading;
    /// <summary>
    /// Polled by StartIntro through WaitUntil and set only at the very end of LoadJsonData.
    /// </summary>
    private bool m_is_end_load_data = false;
    /// <summary>
    /// Slider progress is current divided by max, where max counts one tick per theme plus one
    /// final tick, so the bar reaches 1 when loading ends.
    /// </summary>
    float m_slider_current = 0;
    float m_slider_max = 0;
    
    public PopupTermsofUse termofUse;
    public GameBoostManager gameBoost;

    public Image img_logo;

    public GameObject m_obj_loding;
    public GameObject m_obj_title;

    /// <summary>
    /// Set either at once by CheckTermOfUse or later by the popup's agree callback.
    /// </summary>
    private bool m_is_term_agreed = false;

    /// <summary>
    /// Runs as a coroutine so the slider can redraw between themes; apart from LoadStageData and
    /// the slider ticks, every step finishes within a single frame.
    /// </summary>
    IEnumerator LoadJsonData()
    {
        m_is_end_load_data = false;

        // Must run before LoadStageData so that max is known before the first tick divides by it.
        SetSliderMaxValue();
        // JSON 데이터 불러오기

        yield return StartCoroutine(LoadStageData());
        // These steps all walk the mode array that LoadStageData has just built.
        LoadTableStageData();
        LoadSaveStageData();

        SetThemeListSort();

        // Open states are computed only after save data is merged, because they read isOpen and
        // isClear from it.
        CalculateModeThemeOpen();

        LoadInappData();
        LoadTranslateData();

        // Achievement
        LoadAchievementData();

        // Daily Quest
        LoadDailyQuestData();

        // progress loading slider
        yield return StartCoroutine(ProgressLoadingSlider());

        m_is_end_load_data = true;
    }
    void SetSliderMaxValue()
    {
        TextAsset info_assets = Resources.Load<TextAsset>("Tables/info");

        TableModeInfo[] array_info = JsonConvert.DeserializeObject<TableModeInfo[]>(info_assets.text);
        for(int j = 0, jmax = array_info.Length; j < jmax; j++)
        {
            // Example: two modes with 10 and 8 themes give 18 here and 19 after the line below,
            // matching 18 per-theme ticks in LoadStageData plus the final tick in LoadJsonData.
            m_slider_max += array_info[j].theme_index.Length;
        }

        // 업적용
        m_slider_max += 1;
    }
    void ResetLoadingCount()
    {
        m_slider_max -= m_slider_current;
        m_slider_current = 0;
        m_slider_loading.value = m_slider_current / m_slider_max;
    }
    IEnumerator ProgressLoadingSlider()
    {
        m_slider_current++;

        // Switches the handle between 1.2 and normal scale on alternate ticks, so it pulses while
        // loading.
        if((m_slider_current % 2) == 0)
        {
            m_trans_slider_handle.localScale = new Vector3(1.2f, 1.2f, 1f);
        }
        else
        {
            m_trans_slider_handle.localScale = Vector3.one;
        }
        
        // Float division: with a max of 19, the 10th tick sets the value to about 0.53.
        m_slider_loading.value = m_slider_current / m_slider_max;

        // Yields one frame so the updated slider is drawn.
        yield return null;
    }

    IEnumerator LoadStageData()
    {
        TextAsset info_assets = Resources.Load<TextAsset>("Tables/info");

        TableModeInfo[] array_info = JsonConvert.DeserializeObject<TableModeInfo[]>(info_assets.text);
        // Replaces any earlier mode array, with one entry per row of the info table in the table's
        // order.
        DataManager.Instance.stage.m_mode_data = new GameModeData[array_info.Length];

        for (int i = 0, imax = array_info.Length; i < imax; i++)
        {
            DataManager.Instance.stage.m_mode_data[i] = new GameModeData((MODE_TYPE)array_info[i].index);

            DataManager.Instance.stage.m_mode_data[i].themes = new GameThemeData[array_info[i].theme_index.Length];

            GameModeData mode = DataManager.Instance.stage.m_mode_data[i];
            for (int j = 0, jmax = array_info[i].theme_index.Length; j < jmax; j++)
            {
                mode.themes[j] = new GameThemeData(mode.mode, array_info[i].theme_index[j]);

                GameThemeData theme = mode.themes[j];
                // Each theme's stage table comes from a path built from the mode and theme
                // numbers; for example, mode 1 theme 3 reads Tables/mode_1/theme_3.
                TextAsset theme_asset = Resources.Load<TextAsset>(string.Format("Tables/mode_{0}/theme_{1}", array_info[i].index, array_info[i].theme_index[j]));
                TableTheme theme_data = JsonConvert.DeserializeObject<TableTheme>(theme_asset.text);

                // Save entries start with a default state for every stage in the table;
                // LoadSaveStageData later passes stored progress onto them.
                theme.save_data = new ThemeSaveData(array_info[i].theme_index[j]);
                theme.save_data.stages = new StageSaveData[theme_data.stages.Length];

                for (int st_j = 0, st_jmax = theme_data.stages.Length; st_j < st_jmax; st_j++)
                {
                    theme.save_data.stages[st_j] = new StageSaveData(theme_data.stages[st_j].index);

                    // The stage lookup key is mode, theme and stage joined by underscores, such as
                    // 1_3_12; because the indexer is used, a repeated key overwrites the earlier
                    // stage instead of throwing.
                    string string_key = string.Format("{0}_{1}_{2}", array_info[i].index, theme_data.index, theme_data.stages[st_j].index);
                    TableManager.Instance.stage.dic_stage[string_key] = theme_data.stages[st_j];
                }

                // progress loading slider
                yield return StartCoroutine(ProgressLoadingSlider());
            }
        }
    }
    void LoadTableStageData()
    {
        // Theme Info Table
        TextAsset theme_info_asset = Resources.Load<TextAsset>("Tables/theme");
        TableThemeInfo[] array_theme_info = JsonConvert.DeserializeObject<TableThemeInfo[]>(theme_info_asset.text);
        for(int i = 0, imax = DataManager.Instance.stage.m_mode_data.Length; i < imax; i++)
        {
            GameModeData mode = DataManager.Instance.stage.m_mode_data[i];
            for(int j = 0, jmax = mode.themes.Length; j < jmax; j++)
            {
                GameThemeData theme = mode.themes[j];
                // Info rows are matched by a combined mode and theme number; a missing row logs an
                // error and leaves that theme without info.
                TableThemeInfo info = GetThemeInfoData(array_theme_info, (int)mode.mode, theme.index);
                if(info == null)
                {
                    Debug.LogError("Theme Info Null(LoadTableData)");
                    continue;
                }
                theme.SetThemeInfoData(info);
            }
        }
    }
    void LoadSaveStageData()
    {
        string path = string.Format("{0}/{1}/", Application.persistentDataPath, "Data");
        for (int i = 0, imax = DataManager.Instance.stage.m_mode_data.Length; i < imax; i++)
        {
            GameModeData mode = DataManager.Instance.stage.m_mode_data[i];
            for (int j = 0, jmax = mode.themes.Length; j < jmax; j++)
            {
                GameThemeData theme = mode.themes[j];
                // The file name joins the mode with a two-digit theme; for example, mode 1 theme 3
                // reads theme103.data in the Data folder.
                string json_save_theme = FileInOut.ReadFile(string.Format("{0}theme{1}{2:D2}.data", path, (int)mode.mode, theme.index), true);
                ThemeSaveData save_theme = JsonConvert.DeserializeObject<ThemeSaveData>(json_save_theme);
                // When deserialization yields null, the theme keeps the defaults from
                // LoadStageData.
                if (save_theme == null)
                {
                    continue;
                }
                theme.save_data.SetSaveData(save_theme);
            }
        }
        
        // mode save data
        string file_mode = string.Format("{0}/{1}/mode.data", Application.persistentDataPath, "Data");
        string file_contents_mode = FileInOut.ReadFile(file_mode, true);
        ModeSaveData[] array_mode_info = JsonConvert.DeserializeObject<ModeSaveData[]>(file_contents_mode);
        // With no usable mode file, mode open flags are left to CalculateModeThemeOpen.
        if(array_mode_info == null || array_mode_info.Length == 0)
        {
            return;
        }

        for (int i = 0, imax = array_mode_info.Length; i < imax; i++)
        {
            GameModeData find_mode = DataManager.Instance.stage.GetModeByType(array_mode_info[i].mode);
            // Saved modes whose type is not in the built array are ignored.
            if (find_mode != null)
            {
                find_mode.isOpen = array_mode_info[i].isOpen;
            }
        }
    }

    void LoadAchievementData()
    {
        string file_achievement = string.Format("{0}/{1}/mission.data", Application.persistentDataPath, "Data");
        string file_contents_achievement = FileInOut.ReadFile(file_achievement, true);

        TextAsset info_assets = Resources.Load<TextAsset>("Tables/mission");
        TextAsset table_assets = Resources.Load<TextAsset>("Tables/achievement");
        // The mission table decides how many achievements exist and the order in which they are
        // created; the achievement table and the save file are joined to it by index.
        AchievementInfoData[] info = JsonConvert.DeserializeObject<AchievementInfoData[]>(info_assets.text);
        AchievementTableData[] table = JsonConvert.DeserializeObject<AchievementTableData[]>(table_assets.text);
        AchievementSaveData[] save = JsonConvert.DeserializeObject<AchievementSaveData[]>(file_contents_achievement);

        DataManager.Instance.achievement.m_achievement_datas = new AchievementData[info.Length];

        for(int i = 0, max = DataManager.Instance.achievement.m_achievement_datas.Length; i < max; i++)
        {
            DataManager.Instance.achievement.m_achievement_datas[i] = new AchievementData(info[i]);

            int index = DataManager.Instance.achievement.m_achievement_datas[i].index;

            for(int j = 0, jmax = table.Length; j < jmax; j++)
            {
                // Only the first table row with a matching index is applied.
                if(index == table[j].index)
                {
                    string theme = string.Empty;
                    // Only clear-theme achievements look up a theme and pass its theme field; all
                    // others pass an empty string. The lookup needs the stage data loaded
                    // beforehand.
                    if(table[j].type == ACHIEVEMENT_TYPE.CLEAR_THEME)
                    {
                        GameModeData mode_data = DataManager.Instance.stage.GetModeByType(table[j].mode);
                        GameThemeData theme_data = mode_data.GetThemeByIndex(table[j].theme);
                        theme = theme_data.theme;
                    }

                    DataManager.Instance.achievement.m_achievement_datas[i].SetTableData(table[j], theme);

                    break;
                }
            }

            // A missing save leaves every achievement in its initial state.
            if (save != null)
            {
                for (int j = 0, jmax = save.Length; j < jmax; j++)
                {
                    if (index == save[j].index)
                    {
                        DataManager.Instance.achievement.m_achievement_datas[i].SetSaveData(save[j]);
                        break;
                    }
                }
            }
        }

        // The final order follows each entry's sort value, not the mission table's order;
        // Array.Sort is not stable, so entries with equal sort values may end up in any order.
        Array.Sort(DataManager.Instance.achievement.m_achievement_datas, (x, y) => x.sort.CompareTo(y.sort));
    }

    TableThemeInfo GetThemeInfoData(TableThemeInfo[] array_theme_info, int mode_index, int theme_index)
    {
        int final_index = -1;
        // Builds the row id by appending the theme as two digits to the mode: mode 2 theme 5 gives
        // 205, while a theme of 100 or more adds a digit, so mode 2 theme 105 gives 2105.
        if (int.TryParse(string.Format("{0}{1:D2}", mode_index, theme_index), out final_index))
        {
            for (int i = 0, imax = array_theme_info.Length; i < imax; i++)
            {
                if (array_theme_info[i].index == final_index)
                {
                    return array_theme_info[i];
                }
            }
        }

        // Returned when no row has that id.
        return null;
    }

    // 모드 별 theme 정렬 처리
    void SetThemeListSort()
    {
        // load all sort json
        TextAsset sort_classic_asset = Resources.Load<TextAsset>("Tables/sort_classic");
        TableThemeSort[] array_sort_classic = JsonConvert.DeserializeObject<TableThemeSort[]>(sort_classic_asset.text);
        for(int i = 0, imax = array_sort_classic.Length; i < imax; i++)
        {
            // Called on every row before the rows' theme_index is compared below.
            array_sort_classic[i].SetThemeIndex();
        }

        TextAsset sort_double_asset = Resources.Load<TextAsset>("Tables/sort_double");
        TableThemeSort[] array_sort_double = JsonConvert.DeserializeObject<TableThemeSort[]>(sort_double_asset.text);
        for (int i = 0, imax = array_sort_double.Length; i < imax; i++)
        {
            array_sort_double[i].SetThemeIndex();
        }

        TextAsset sort_trick_asset = Resources.Load<TextAsset>("Tables/sort_trick");
        TableThemeSort[] array_sort_trick = JsonConvert.DeserializeObject<TableThemeSort[]>(sort_trick_asset.text);
        for (int i = 0, imax = array_sort_trick.Length; i < imax; i++)
        {
            array_sort_trick[i].SetThemeIndex();
        }

        // save sort data
        for (int i = 0, imax = DataManager.Instance.stage.m_mode_data.Length; i < imax; i++)
        {
            GameModeData mode = DataManager.Instance.stage.m_mode_data[i];
            TableThemeSort[] sort = null;
            // Each mode type picks its own sort table; all three tables are loaded whatever modes
            // are present.
            switch (mode.mode)
            {
                case MODE_TYPE.CLASSIC:
                    sort = array_sort_classic;
                    break;

                case MODE_TYPE.DOUBLE:
                    sort = array_sort_double;
                    break;

                case MODE_TYPE.TRICK:
                    sort = array_sort_trick;
                    break;
            }


            for (int j = 0, jmax = mode.themes.Length; j < jmax; j++)
            {
                GameThemeData theme = mode.themes[j];
                // A theme missing from its mode's table keeps order 0, so it sorts ahead of every
                // theme with a positive order.
                int order = 0;
                for(int k = 0, kmax = sort.Length; k < kmax; k++)
                {
                    if(sort[k].theme_index == theme.index)
                    {
                        order = sort[k].order;
                        break;
                    }
                }

                theme.sort = order;
            }

            // Reorders the mode's theme array in place, so later walks by index see the sorted
            // order.
            Array.Sort(mode.themes, (x, y) => x.sort.CompareTo(y.sort));
        }
    }

    void CalculateModeThemeOpen()
    {
        for (int i = 0, imax = DataManager.Instance.stage.m_mode_data.Length; i < imax; i++)
        {
            GameModeData mode = DataManager.Instance.stage.m_mode_data[i];
            GameThemeData base_theme = null;
            for (int j = 0, jmax = mode.themes.Length; j < jmax; j++)
            {
                GameThemeData theme = mode.themes[j];
                // The theme with index 1 decides whether the whole mode opens, wherever sorting
                // placed it.
                if (theme.index == 1) base_theme = theme;

                // 처음 열림일 경우 처리
                if (theme.open == 0)
                {
                    theme.save_data.isOpen = true;
                }

                // Stage 0 is forced open first. This also keeps the loop below from reading
                // stages[k - 1] at k = 0, because the left-hand test is false there.
                if (theme.save_data.stages.Length > 0)
                {
                    theme.save_data.stages[0].isOpen = true;
                }

                // Opens at most one stage per theme: the first closed stage whose predecessor is
                // cleared. Example: stages that are open and cleared, open and cleared, closed,
                // closed get only the third one opened.
                for (int k = 0, kmax = theme.save_data.stages.Length; k < kmax; k++)
                {
                    if (!theme.save_data.stages[k].isOpen && theme.save_data.stages[k - 1].isClear)
                    {
                        theme.save_data.stages[k].isOpen = true;
                        break;
                    }
                }

                // clear count calc
                theme.CalculateClearCount();
            }

            // mode open calc
            if (base_theme != null && base_theme.save_data.isOpen)
            {
                // Only ever sets true, so an open flag restored from mode.data is never cleared
                // here.
                mode.isOpen = true;
            }
        }
    }

    void LoadInappData()
    {
        TextAsset inapp_assets = Resources.Load<TextAsset>("Tables/inapp");

        // Replaces the whole in-app table array with the parsed rows.
        TableManager.Instance.inapp.array_inapp = JsonConvert.DeserializeObject<TableInApp[]>(inapp_assets.text);
    }

    void LoadTranslateData()
    {
        TextAsset language_asset = Resources.Load<TextAsset>("Tables/language");

        TableLanguageData[] datas = JsonConvert.DeserializeObject<TableLanguageData[]>(language_asset.text);

        // Each row fills one key in eleven language dictionaries; a repeated key overwrites the
        // earlier row's text.
        for (int i = 0, imax = datas.Length; i < imax; i++)
        {
            TranslateManager.Instance.dic_korean[datas[i].key] = datas[i].KO;
            TranslateManager.Instance.dic_english[datas[i].key] = datas[i].EN;
            TranslateManager.Instance.dic_spanish[datas[i].key] = datas[i].ES;
            TranslateManager.Instance.dic_russian[datas[i].key] = datas[i].RU;
            TranslateManager.Instance.dic_chinese[datas[i].key] = datas[i].ZH;
            TranslateManager.Instance.dic_hindi[datas[i].key] = datas[i].HI;
            TranslateManager.Instance.dic_german[datas[i].key] = datas[i].DE;
            TranslateManager.Instance.dic_japanese[datas[i].key] = datas[i].JA;
            TranslateManager.Instance.dic_french[datas[i].key] = datas[i].FR;
            TranslateManager.Instance.dic_indonesio[datas[i].key] = datas[i].ID;
            TranslateManager.Instance.dic_portuguese[datas[i].key] = datas[i].PT;
        }
    }

    void LoadDailyQuestData()
    {
        TextAsset info_asset = Resources.Load<TextAsset>("Tables/daily");
        TableDaily[] datas = JsonConvert.DeserializeObject<TableDaily[]>(info_asset.text);

        DataManager.Instance.daily.m_daily_data = new DailyMissionData[datas.Length];

        // A fixed past timestamp is the default when no save exists; saved times overwrite it
        // below.
        DataManager.Instance.daily.m_daily_time = new DateTime(1986, 10, 20);
        for (int i = 0, imax = datas.Length; i < imax; i++)
        {
            DataManager.Instance.daily.m_daily_data[i] = new DailyMissionData(datas[i]);
        }

        DataManager.Instance.daily.ChangeDailyMissionData();

        string file_daily = string.Format("{0}/{1}/daily.data", Application.persistentDataPath, "Data");
        string file_contents_daily = FileInOut.ReadFile(file_daily, true);
        DailySaveData save_data = JsonConvert.DeserializeObject<DailySaveData>(file_contents_daily);

        if (save_data != null)
        {
            DataManager.Instance.daily.m_daily_time = save_data.time;
            DataManager.Instance.daily.m_daily_bonus_time = save_data.time_daily_bonus;
            if (save_data.array_dailys != null)
            {
                for (int i = 0, imax = save_data.array_dailys.Length; i < imax; i++)
                {
                    // Each saved entry is matched to a table entry by its type.
                    DailyMissionData find_daily_data = DataManager.Instance.daily.GetDailyDataByType(save_data.array_dailys[i].type);
                    find_daily_data.SetSavedData(save_data.array_dailys[i]);
                }
            }
        }

        // Runs last, after saved times and mission states have been restored.
        DataManager.Instance.daily.CheckNewDayMission();
    }

    string ConvertUTF8(WWW www)
    {
        return Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3);
    }

    void TestClearTheme()
    {
        for (int i = 0, imax = DataManager.Instance.stage.m_mode_data.Length; i < imax; i++)
        {
            for(int j = 0, jmax = DataManager.Instance.stage.m_mode_data[i].themes.Length; j < jmax; j++)
            {
                for (int k = 0, kmax = DataManager.Instance.stage.m_mode_data[i].themes[j].save_data.stages.Length; k < kmax; k++)
                {
                    if (k != kmax - 1)
                    {
                        DataManager.Instance.stage.m_mode_data[i].themes[j].save_data.stages[k].isOpen = true;
                        DataManager.Instance.stage.m_mode_data[i].themes[j].save_data.stages[k].isClear = true;
                    }
                    else
                    {
                        DataManager.Instance.stage.m_mode_data[i].themes[j].save_data.stages[k].isOpen = true;
                    }
                }
            }
        }
    }

    private void AllOpenMode()
    {
        for(int i = 0, imax = DataManager.Instance.stage.m_mode_data.Length; i < imax; i++)
        {
            DataManager.Instance.stage.m_mode_data[i].isOpen = true;
        }
    }

    /// <summary>
    /// Hides the loading panel and waits one frame before the boot sequence starts.
    /// </summary>
    IEnumerator Start()
    {
        m_obj_loding.SetActive(false);

        yield return null;

        StartCoroutine(StartIntro());
    }

    IEnumerator StartIntro()
    {
        DataNode.Init(TableManager.Instance);
        DataNode.Init(DataManager.Instance);
        
        AdManager.Instance.Init();
        GPGSManager.Instance.Init();
        AnalyticsManager.Instance.Init();
        gameBoost.Init();
        
        // The logo is held for three seconds after the services start.
        yield return new WaitForSeconds(3f);
        
       
        // Fades the logo from white to black: time drops by three times the frame delta, so the
        // fade lasts about a third of a second, or about 20 frames at 60 fps.
        float time = 1f;
        while(time > 0)
        {
            time -= Time.deltaTime * 3f;
            img_logo.color = new Color(time, time, time, 1);
            yield return null;
        }
        img_logo.gameObject.SetActive(false);

        CheckTermOfUse();

        // Holds until CheckTermOfUse or the popup's callback sets the agreement flag.
        yield return new WaitUntil(() => m_is_term_agreed == true);

        // Started without a yield so the title and loading panels below appear while it runs; the
        // wait that follows holds until it finishes.
        StartCoroutine(LoadJsonData());

        m_obj_title.SetActive(true);
        m_obj_loding.SetActive(true);

        yield return new WaitUntil(() => m_is_end_load_data == true);

        m_obj_loding.SetActive(false);

        // Runs only after all tables and saves are in place.
        DataManager.Instance.Init();
        InAppManager.Instance.Init();


        // Play Games sign-in is attempted only when the stored flag is 1; a missing key counts as
        // 0.
        if(PlayerPrefs.GetInt("KEY_GOOGLE_LOGIN_ENABLE", 0) == 1)
        {
            GPGSManager.Instance.Login();
        }

        // Shown before the scene switch; AdManager skips it when ads have been removed.
        AdManager.Instance.ShowBanner();


        SceneManager.LoadScene("Main");
    }

    void CheckTermOfUse()
    {
        // The popup appears only on Korean-language systems that have not recorded the terms.
        // Every other case records the key as 1 and agrees at once, so the popup does not appear
        // on later launches even if the language changes.
        if(PlayerPrefs.GetInt(c_key_term, 0) == 0 && Application.systemLanguage == SystemLanguage.Korean)
        {
            termofUse.gameObject.SetActive(true);
            termofUse.SetAgreeCallBack(() =>
            {
                m_is_term_agreed = true;
            });
            // Cleared here so the wait in StartIntro holds until the popup's callback fires.
            m_is_term_agreed = false;
        }
        else
        {
            PlayerPrefs.SetInt(c_key_term, 1);
            m_is_term_agreed = true;
        }
    }
}

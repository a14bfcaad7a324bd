/*
 * Holds the game's shared runtime state behind one singleton. That state covers the star and hint
 * balances, the language, sound and ad settings kept in PlayerPrefs, and nested nodes for
 * achievements, daily missions, stage progress, house-ad config and stage-list UI rows. The nodes
 * reach each other and the balances through Singleton<DataManager>.Instance, so one stage clear
 * spreads into star, hint, achievement and daily updates. Progress changes are written as JSON
 * files under persistentDataPath/Data, while balances and settings go to PlayerPrefs on every set.
 * Init must run first, since it builds the language list that loading checks, and Event* fields
 * announce changes to listeners.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

public class DataManager : Singleton<DataManager>
{
    /// <summary>
    /// PlayerPrefs keys whose values equal their names, so changing a value leaves any stored entry
    /// under the old key unread.
    /// </summary>
    public const string KEY_CHECK_TERM_USE = "KEY_CHECK_TERM_USE";
    public const string KEY_GET_STAR_COUNT = "KEY_GET_STAR_COUNT";
    public const string KEY_GET_HINT_COUNT = "KEY_GET_HINT_COUNT";
    public const string KEY_GET_LANGUAGE = "KEY_GET_LANGUAGE";
    public const string KEY_GET_BGM_ON = "KEY_GET_BGM_ON";
    public const string KEY_GET_SFX_ON = "KEY_GET_SFX_ON";
    public const string KEY_GET_LOAD_CLEAR_DATA = "KEY_GET_LOAD_CLEAR_DATA";
    public const string KEY_GET_REMOVE_AD = "KEY_GET_REMOVE_AD";
    public const string KEY_GOOGLE_LOGIN_ENABLE = "KEY_GOOGLE_LOGIN_ENABLE";

    /// <summary>
    /// Tracks achievement progress in m_achievement_datas. Each Add*, ClearTheme or GetReward call
    /// changes one entry, recomputes reward availability, writes all entries to mission.data and
    /// only then raises m_event_change_achievement, so listeners see the saved state.
    /// </summary>
    public class AchievementNode
    {
        //store dat
        public AchievementData[] m_achievement_datas;

        /// <summary>
        /// Chosen through SetSelectAchievementData, which matches each entry's index field rather
        /// than its array position; null when no entry has that index.
        /// </summary>
        public AchievementData m_select_achievement_data;

        // event
        public EventVoid m_event_change_achievement = new EventVoid();
        /// <summary>
        /// Raised by CheckEnableReward with true when at least one entry is in the CLEAR state.
        /// </summary>
        public EventBool m_event_enable_reward = new EventBool();

        // Functions
        public void SetSelectAchievementData(int achievement_index)
        {
            m_select_achievement_data = getAchievementByIndex(achievement_index);
        }

        public void AddDailyLogin()
        {
            // The lookup returns null when nothing matches and this path dereferences the result,
            // so the array must hold a VISIT entry; the same holds for VIEW_AD and GET_STAR below.
            AchievementData achievement_data = getAchievementByType(ACHIEVEMENT_TYPE.VISIT);
            achievement_data.current++;
            achievement_data.ChangeState();
            CheckEnableReward();
            SaveAchievementData();
            m_event_change_achievement.Invoke();
        }

        public void AddShowAD()
        {
            AchievementData achievement_data = getAchievementByType(ACHIEVEMENT_TYPE.VIEW_AD);
            achievement_data.current++;
            achievement_data.ChangeState();
            CheckEnableReward();
            SaveAchievementData();
            m_event_change_achievement.Invoke();
        }

        public void AddGetStar()
        {
            AchievementData achievement_data = getAchievementByType(ACHIEVEMENT_TYPE.GET_STAR);
            achievement_data.current++;
            achievement_data.ChangeState();
            // Reports analytics each time the count reaches a multiple of clear. With clear 10,
            // current 20 sends quest step 2 and current 21 sends nothing. clear must be non-zero
            // or the integer modulo throws.
            if (achievement_data.current % achievement_data.clear == 0)
                Singleton<AnalyticsManager>.Instance.SendQuestStar(achievement_data.current/achievement_data.clear);
            CheckEnableReward();
            SaveAchievementData();
            m_event_change_achievement.Invoke();
        }

        public void ClearTheme(MODE_TYPE mode, int theme_index)
        {
            AchievementData achievement_data = getAchievementByTheme(mode, theme_index);
            // Theme achievements count only while ACTIVE and not yet complete. GetReward sets
            // complete, so a claimed theme never counts again. A CLEAR_THEME entry for this mode
            // and theme must exist, since a null result is dereferenced.
            if (achievement_data.state != ACHIEVEMENT_STATE.ACTIVE || achievement_data.complete)
                return;
            achievement_data.current++;
            achievement_data.ChangeState();
            Singleton<AnalyticsManager>.Instance.SendQuestTheme(mode, theme_index);
            CheckEnableReward();
            SaveAchievementData();
            m_event_change_achievement.Invoke();
        }

        public void GetReward(int achievement_index)
        {
            AchievementData achievement_data = getAchievementByIndex(achievement_index);
            // Rewards are paid only from the CLEAR state; any other state returns with nothing
            // saved or raised.
            if (achievement_data.state != ACHIEVEMENT_STATE.CLEAR)
                return;
            if (achievement_data.type == ACHIEVEMENT_TYPE.CLEAR_THEME)
                achievement_data.complete = true;
            achievement_data.clear_count++;

            // Repeatable achievements move their goal forward by one step: max 10 with clear 10
            // becomes 20, and ChangeState is then called on the raised goal.
            if (achievement_data.repeat == true)
                achievement_data.max = achievement_data.max + achievement_data.clear;
            achievement_data.ChangeState();

            // The analytics place is derived from the achievement type by the fixed offset of
            // MISSION_LOGIN (7), so both enums must keep this alignment. An achievement type with
            // value 2 is reported as hint place 9.
            AnalyticsManager.GET_HINT_PLACE place = (AnalyticsManager.GET_HINT_PLACE)((int)achievement_data.type + (int)AnalyticsManager.GET_HINT_PLACE.MISSION_LOGIN);
            Singleton<AnalyticsManager>.Instance.SendGetHint(place, achievement_data.reward);
            // The hint reward goes into the DataManager balance, which also writes it to
            // PlayerPrefs.
            Singleton<DataManager>.Instance.AddHintCount(achievement_data.reward);
            CheckEnableReward();
            SaveAchievementData();
            m_event_change_achievement.Invoke();
        }

        public bool CheckEnableReward()
        {
            bool enable = false;
            // Stops at the first CLEAR entry; an empty array yields false. The result is both
            // broadcast and returned.
            for (int i = 0, icnt = m_achievement_datas.Length; i < icnt; i++)
            {
                if (m_achievement_datas[i].state == ACHIEVEMENT_STATE.CLEAR)
                {
                    enable = true; break;
                }
            }
            m_event_enable_reward.Invoke(enable);
            return enable;
        }

        public void SaveAchievementData()
        {
            // All achievements are rewritten as one JSON array of AchievementSaveData to
            // persistentDataPath/Data/mission.data.
            string saveFile = string.Format("{0}/{1}/mission.data", Application.persistentDataPath, "Data");
            AchievementSaveData[] save_data = getAchievementSaveData();
            string save_data_string = JsonConvert.SerializeObject(save_data);
            FileInOut.WriteFile(saveFile, save_data_string, true);
        }

        public int getEnableRewardIndex()
        {
            // Returns the array position of the first CLEAR entry, not its index field. 0 comes
            // back both when none is CLEAR and when the first entry is, so only CheckEnableReward
            // tells those cases apart.
            int index = 0;
            for (int i = 0, icnt = m_achievement_datas.Length; i < icnt; i++)
            {
                if (m_achievement_datas[i].state == ACHIEVEMENT_STATE.CLEAR)
                {
                    index = i; break;
                }
            }
            return index;
        }

        /// <summary>
        /// Linear search on each entry's index field; null when absent.
        /// </summary>
        AchievementData getAchievementByIndex(int index)
        {
            for (int i = 0, icnt = m_achievement_datas.Length; i < icnt; i++)
            {
                if (m_achievement_datas[i].index == index)
                    return m_achievement_datas[i];
            }
            return null;
        }

        public AchievementData getAchievementByType(ACHIEVEMENT_TYPE type)
        {
            for (int i = 0, icnt = m_achievement_datas.Length; i < icnt; i++)
            {
                if (m_achievement_datas[i].type == type)
                    return m_achievement_datas[i];
            }
            return null;
        }

        AchievementData getAchievementByTheme(MODE_TYPE mode, int theme_index)
        {
            for (int i = 0, icnt = m_achievement_datas.Length; i < icnt; i++)
            {
                // Only CLEAR_THEME entries are compared on mode and theme; the first entry
                // matching both is returned.
                if (m_achievement_datas[i].type == ACHIEVEMENT_TYPE.CLEAR_THEME && m_achievement_datas[i].mode == mode &&
                    m_achievement_datas[i].theme == theme_index)
                    return m_achievement_datas[i];
            }
            return null;
        }

        AchievementSaveData[] getAchievementSaveData()
        {
            // One save record per entry, in the same order as m_achievement_datas.
            AchievementSaveData[] saveData = new AchievementSaveData[m_achievement_datas.Length];
            for (int i = 0, icnt = m_achievement_datas.Length; i < icnt; i++)
            {
                saveData[i] = new AchievementSaveData(m_achievement_datas[i]);
            }
            return saveData;
        }
    }

    /// <summary>
    /// Holds the daily bonus and daily missions. The two DateTime fields store the midnight of the
    /// day the bonus was last claimed and of the day the missions were last rolled. Each gate opens
    /// 24 hours after that midnight.
    /// </summary>
    public class DailyData
    {
        public DateTime m_daily_bonus_time;
        public DateTime m_daily_time;
        public DailyMissionData[] m_daily_data;

        /// <summary>
        /// Set by SetSelectedDaily; null until then or when no mission has the requested type.
        /// </summary>
        public DailyMissionData m_select_daily_data = null;

        public EventVoid m_event_change_daily_mission = new EventVoid();

        public bool CheckNewDailyBonus()
        {
            // Example: a bonus claimed at 22:00 stores that day's 00:00, so this turns true at the
            // next midnight, two hours later, not 24 hours after the claim. Local time from
            // DateTime.Now is used.
            if ((DateTime.Now - m_daily_bonus_time).TotalHours >= 24)
                return true;
            return false;
        }

        public void GetDailyBonus(int bonus_count)
        {
            // The claim also counts as a VISIT for achievements, which saves mission.data before
            // daily.data is written below.
            Singleton<DataManager>.Instance.achievement.AddDailyLogin();

            m_daily_bonus_time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            Singleton<AnalyticsManager>.Instance.SendGetHint(AnalyticsManager.GET_HINT_PLACE.DAILY_LOGIN, bonus_count);
            Singleton<DataManager>.Instance.AddHintCount(bonus_count);

            SaveDailyData();
        }

        public bool CheckNewDayMission()
        {
            if ((DateTime.Now - m_daily_time).TotalHours >= 24)
            {
                // Rolling stamps today's midnight first, so a second call on the same day returns
                // false without rerolling.
                m_daily_time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                ChangeDailyMissions();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Private reroll used by CheckNewDayMission; the public ChangeDailyMissionData rerolls
        /// without saving or raising the event.
        /// </summary>
        void ChangeDailyMissions()
        {
            ChangeDailyMissionData();

            SaveDailyData();
            m_event_change_daily_mission.Invoke();
        }

        public void ChangeDailyMissionData()
        {
            for (int i = 0, icnt = m_daily_data.Length; i < icnt; i++)
            {
                // Each mission rolls only among its own candidate themes whose mode and theme are
                // both open. At least one must qualify: an empty list makes Random.Range(0,0)
                // return 0, and indexing the empty array throws.
                GameThemeData[] enable_theme = getEnableThemes(m_daily_data[i].array_themes);
                GameThemeData random_theme = enable_theme[UnityEngine.Random.Range(0,enable_theme.Length)];
                // Integer Random.Range excludes the upper bound, so any stage of the chosen theme
                // may be picked, whether or not it is open.
                StageSaveData random_stage = random_theme.save_data.stages[UnityEngine.Random.Range(0,random_theme.save_data.stages.Length)];
                m_daily_data[i].hint_count = getHintCount();
                // Progress flags are reset but isOpen is kept, so a mission bought with stars or
                // cash stays open across days.
                m_daily_data[i].isClear = false;
                m_daily_data[i].isGetReward = false;

                m_daily_data[i].mode = random_theme.mode;
                m_daily_data[i].theme_index = random_theme.index;
                m_daily_data[i].stage_index = random_stage.index;
            }
        }

        public void OpenDaily(DAILY_MISSION_TYPE type)
        {
            DailyMissionData data = GetDailyDataByType(type);
            // Stars are spent only when the mission is closed and the balance covers its open
            // cost: 5 stars with cost 3 leaves 2. Otherwise nothing changes and no event fires.
            if (data.isOpen == false && Singleton<DataManager>.Instance.m_star_count >= data.open)
            {
                Singleton<DataManager>.Instance.AddStarCount(-data.open);
                data.isOpen = true;
                SaveDailyData();
                m_event_change_daily_mission.Invoke();
            }
        }
        
        public void OpenDailyByCash(DAILY_MISSION_TYPE type)
        {
            // Opens without checking or spending stars, followed by the same save and event as the
            // star path.
            DailyMissionData data = GetDailyDataByType(type);
            data.isOpen = true;
            SaveDailyData();
            m_event_change_daily_mission.Invoke();
        }

        public bool CheckClearDaily()
        {
            bool any_clear = false;

            // The stage just played is read from the stage node's selection, so this must run
            // while that selection still points at the cleared stage.
            MODE_TYPE mode = Singleton<DataManager>.Instance.stage.m_select_mode;
            int theme = Singleton<DataManager>.Instance.stage.m_select_theme_index;
            int stage = Singleton<DataManager>.Instance.stage.m_select_stage_index;

            for (int i = 0, icnt = m_daily_data.Length; i < icnt; i++)
            {
                // Cleared or locked missions are skipped, so each open mission pays out at most
                // once per roll.
                if (m_daily_data[i].isClear || !m_daily_data[i].isOpen)
                    continue;
                // Several missions may target the same stage; each match pays its own hint_count
                // and saves separately.
                if (m_daily_data[i].mode == mode && m_daily_data[i].theme_index == theme && m_daily_data[i].stage_index == stage)
                {
                    m_daily_data[i].isClear = true;
                    m_daily_data[i].isGetReward = true;
                    any_clear = true;
                    Singleton<AnalyticsManager>.Instance.SendGetHint(AnalyticsManager.GET_HINT_PLACE.DAILY_MISSION, m_daily_data[i].hint_count);
                    Singleton<DataManager>.Instance.AddHintCount(m_daily_data[i].hint_count);
                    SaveDailyData();
                    m_event_change_daily_mission.Invoke();
                }
            }

            return any_clear;
        }

        public bool IsAnyEnableDailyQuest()
        {
            for (int i = 0, icnt = m_daily_data.Length; i < icnt; i++)
            {
                // True when some mission is open and not yet cleared; false for an empty list.
                if (m_daily_data[i].isOpen && !m_daily_data[i].isClear)
                    return true;
            }
            return false;
        }

        public void SetSelectedDaily(DAILY_MISSION_TYPE type)
        {
            m_select_daily_data = GetDailyDataByType(type);
        }

        public DailyMissionData GetDailyDataByType(DAILY_MISSION_TYPE type)
        {
            // Returns the first mission of the type, or null when none exists. OpenDaily and
            // OpenDailyByCash dereference the result without a check.
            DailyMissionData data = null;
            for (int i = 0, icnt = m_daily_data.Length; i < icnt; i++)
            {
                if (m_daily_data[i].type == type)
                {
                    data = m_daily_data[i];
                    break;
                }
            }
            return data;
        }


        int getHintCount()
        {
            // Random.Range(0, 10) gives 0 to 9. Values 0-5 yield 1 hint (60%), 6-8 yield 2 (30%),
            // and 9 yields 3 (10%).
            int per = UnityEngine.Random.Range(0, 10);
            if (per < 6) return 1;
            else if (per < 9) return 2;
            else return 3;
        }


        GameThemeData[] getEnableThemes(GameThemeData[] themes)
        {
            System.Collections.Generic.List<GameThemeData> enable_theme = new System.Collections.Generic.List<GameThemeData>();
            for (int i = 0, icnt = themes.Length; i < icnt; i++)
            {
                // A theme counts as enabled only when both its mode and the theme itself are open.
                // GetModeByType must find the mode, or this throws.
                if (Singleton<DataManager>.Instance.stage.GetModeByType(themes[i].mode).isOpen == false)
                    continue;
                if (themes[i].save_data.isOpen == false)
                    continue;
                enable_theme.Add(themes[i]);
            }
            return enable_theme.ToArray();
        }

        void SaveDailyData()
        {
            // Saves a snapshot of the DataManager's daily node, not of this instance, to
            // persistentDataPath/Data/daily.data.
            DailySaveData data = new DailySaveData(Singleton<DataManager>.Instance.daily);
            string save_string = JsonConvert.SerializeObject(data);
            string saveFile = string.Format("{0}/{1}/daily.data", Application.persistentDataPath, "Data");
            FileInOut.WriteFile(saveFile, save_string, true);
        }
    }

    /// <summary>
    /// Holds the game-boost configuration whose androad list UIData draws house ads from.
    /// </summary>
    public class GameBoostInfoData
    {
        public GameBoostData gameboostData;
    }

    /// <summary>
    /// Keeps stage progress and the current selection. The selection must be set mode, then theme,
    /// then stage, since each setter reads the data chosen by the one before. Clearing a stage
    /// updates stars, hints, achievements, unlocks and analytics, and writes that theme to its own
    /// file.
    /// </summary>
    public class StageData
    {
        // store data
        public GameModeData[] m_mode_data;

        // selected datas
        public GameModeData m_select_mode_data { get; private set; }
        public GameThemeData m_select_theme_data { get; private set; }
        public StageSaveData m_select_stage_data { get; private set; }
        public MODE_TYPE m_select_mode { get; private set; }
        public int m_select_theme_index { get; private set; }
        /// <summary>
        /// Indices as passed to the setters; the matching data properties hold the looked-up
        /// objects.
        /// </summary>
        public int m_select_stage_index { get; private set; }

        // game play time
        float m_stage_start_time = 0.0f;
        /// <summary>
        /// Start and pause stamps in realtimeSinceStartup seconds. PauseGame shifts the start
        /// forward by each pause, so the measured play time leaves pauses out.
        /// </summary>
        float m_stage_pause_time = 0.0f;
        public int m_play_time { get; private set; }

        // event
        public EventVoid m_event_change_mode = new EventVoid();
        public EventVoid m_event_change_theme = new EventVoid();
        public EventVoid m_event_change_stage = new EventVoid();

        // function
        public void SetSelectedMode(MODE_TYPE mode)
        {
            m_select_mode = mode;
            m_select_mode_data = GetModeByType(m_select_mode);
        }

        public void SetSelectedTheme(int theme)
        {
            m_select_theme_index = theme;
            // Reads m_select_mode_data, so SetSelectedMode must have run first.
            m_select_theme_data = m_select_mode_data.GetThemeByIndex(m_select_theme_index);
        }

        public void SetSelectedStage(int stage)
        {
            m_select_stage_index = stage;
            m_select_stage_data = m_select_theme_data.save_data.GetStageByIndex(m_select_stage_index);

            // Only stage selection raises an event; mode and theme changes are silent.
            m_event_change_stage.Invoke();
        }

        public GameModeData GetModeByType(MODE_TYPE mode)
        {
            // The fast path expects mode values to start at 1 and match array positions: mode
            // value 2 checks m_mode_data[1]. A value outside 1..Length throws here before the scan
            // runs, and a mismatch falls back to the linear search.
            if (m_mode_data[(int)mode - 1].mode == mode)
                return m_mode_data[(int)mode - 1];
            for (int i = 0, icnt = m_mode_data.Length; i < icnt; i++)
            {
                if (m_mode_data[i].mode == mode)
                    return m_mode_data[i];
            }
            return null;
        }

        public void StartStage()
        {
            // Only NORMAL games record a start stamp. Other types keep the previous stamp, which
            // CalculatePlayTime still reads.
            if (Singleton<DataManager>.Instance.m_game_type == GAME_TYPE.NORMAL)
            {
                m_stage_start_time = Time.realtimeSinceStartup;
                Singleton<AnalyticsManager>.Instance.SendStartStage();
            }
        }

        public void PauseGame(bool isPause)
        {
            if (Singleton<DataManager>.Instance.m_game_type == GAME_TYPE.DAILY)
                return;
            // Example: start 100, pause at 130, resume at 150 makes the start 120, so a clear at
            // 170 counts 50 seconds. DAILY games ignore pauses. Two pauses without a resume
            // overwrite the pause stamp.
            if (isPause)
                m_stage_pause_time = Time.realtimeSinceStartup;
            else
                m_stage_start_time += Time.realtimeSinceStartup - m_stage_pause_time;
        }

        public void ClearStage()
        {
            // Order matters. CheckRewardStar reads isClear before CalculateStageClear sets it, so
            // a first clear earns a star and a replay does not. SendAchievement and the save run
            // after the clear flags are set.
            CalculatePlayTime();
            CheckRewardStar();
            Check20THClearStage();
            CalculateStageClear();
            SendAchievement();

            Singleton<AnalyticsManager>.Instance.SendClearStage();
            AdManager.Instance.AddConditionAd_StageClear();
            SaveThemeData(m_select_mode, m_select_theme_index);
        }

        void CalculatePlayTime()
        {
            // Elapsed real time since the adjusted start stamp, rounded to whole seconds.
            m_play_time = Mathf.RoundToInt(Time.realtimeSinceStartup - m_stage_start_time);

            // Clear times of 1200 seconds (20 minutes) or more are not reported.
            if (m_play_time < 1200)
                Singleton<AnalyticsManager>.Instance.SendClearTime(m_play_time);
        }

        void CheckRewardStar()
        {
            if (m_select_stage_data.isClear == false)
            {
                Singleton<DataManager>.Instance.achievement.AddGetStar();
                Singleton<DataManager>.Instance.AddStarCount(1);
            }
        }
        void Check20THClearStage()
        {
            // The stage's bonus hint is paid once: clearing isHintItem stops later clears from
            // paying again. The popup flag is left for the UI to act on.
            if (m_select_stage_data.isHintItem == true)
            {
                Singleton<AnalyticsManager>.Instance.SendGetHint(AnalyticsManager.GET_HINT_PLACE.CLEAR_STAGE_20TH, StaticData.hint_reward_clear_stage_20th);
                Singleton<DataManager>.Instance.AddHintCount(StaticData.hint_reward_clear_stage_20th);
                m_select_stage_data.isHintItem = false;

                Singleton<DataManager>.Instance.uidata.m_is_show_bonus_stage_popup = true;
            }
        }

        void CalculateStageClear()
        {
            m_select_stage_data.isClear = true;
            m_select_theme_data.CalculateClearCount();
            // The next stage is looked up by index + 1. When none exists, this stage was the
            // theme's last and the theme itself counts as cleared.
            StageSaveData next_stage_data = m_select_theme_data.save_data.GetStageByIndex(m_select_stage_data.index + 1);
            if (next_stage_data != null)
                next_stage_data.isOpen = true;
            else
            {
                m_select_theme_data.save_data.isClear = true;
                // isGetReward guards the theme reward, so replays of the last stage pay nothing
                // more. The achievement, hints, effect and popup flag are set only on the first
                // full clear.
                if (m_select_theme_data.save_data.isGetReward == false)
                {
                    Singleton<DataManager>.Instance.achievement.ClearTheme(m_select_mode, m_select_theme_index);
                    Singleton<AnalyticsManager>.Instance.SendGetHint(AnalyticsManager.GET_HINT_PLACE.CLEAR_THEME, StaticData.hint_reward_clear_theme);
                    Singleton<DataManager>.Instance.AddHintCount(StaticData.hint_reward_clear_theme);
                    m_select_theme_data.show_clear_effect = true;

                    m_select_theme_data.save_data.isGetReward = true;

                    Singleton<DataManager>.Instance.uidata.m_is_show_bonus_theme_popup = true;
                }
            }
        }

        public void SaveAllThemeData()
        {
            // Writes one file per theme across all modes. Null modes or themes are logged and
            // skipped rather than stopping the save.
            for (int i = 0, icnt = m_mode_data.Length; i < icnt; i++)
            {
                GameModeData mode = m_mode_data[i];
                if (mode == null)
                {
                    Debug.LogError("Mode Data NULL!(SaveAll)");
                    continue;
                }

                for (int j = 0, jcnt = mode.themes.Length; j < jcnt; j++)
                {
                    GameThemeData theme = mode.themes[j];
                    if (theme == null)
                    {
                        Debug.LogError("Theme Data NULL!(SaveAll)");
                        continue;
                    }
                    SaveThemeData(mode.mode, theme.index);
                }
            }
        }

        public void SaveThemeData(MODE_TYPE mode, int theme_index)
        {
            GameModeData mode_data = GetModeByType(mode);
            if (mode_data == null)
            {
                Debug.LogError("Mode Data NULL!(Save)");
                return;
            }
            GameThemeData theme_data = mode_data.GetThemeByIndex(theme_index);
            if (theme_data == null)
            {
                Debug.LogError("Theme Data NULL!(Save)");
                return;
            }

            string path = string.Format("{0}/{1}/", Application.persistentDataPath, "Data");
            string save_string = JsonConvert.SerializeObject(theme_data.save_data);
            // The file name joins the mode number and a two-digit theme index: mode 2, theme 5
            // gives theme205.data.
            FileInOut.WriteFile(string.Format("{0}theme{1}{2:D2}.data", path, (int)mode_data.mode, theme_data.index), save_string, true);
        }

        void SaveMode()
        {
            // Only isOpen and mode of each mode are stored, in m_mode_data order, as one JSON
            // array in Data/mode.data.
            ModeSaveData[] mode_data = new ModeSaveData[m_mode_data.Length];
            for (int i = 0, icnt = mode_data.Length; i < icnt; i++)
            {
                mode_data[i].isOpen = m_mode_data[i].isOpen;
                mode_data[i].mode = m_mode_data[i].mode;
            }
            string save_string = JsonConvert.SerializeObject(mode_data);

            string path = string.Format("{0}/{1}/mode.data", Application.persistentDataPath, "Data");
            FileInOut.WriteFile(path, save_string, true);
        }

        public bool IsEnableNextStage()
        {
            // True when the selected theme has a stage with the next index; whether that stage is
            // open is not checked.
            StageSaveData _next_stage_data = m_select_theme_data.GetStageByIndex(m_select_stage_index + 1);
            if (_next_stage_data != null)
                return true;
            return false;
        }

        public bool SetNextStage()
        {
            StageSaveData _next_stage_data = m_select_theme_data.GetStageByIndex(m_select_stage_index + 1);
            if (_next_stage_data != null)
            {
                // Advancing goes through SetSelectedStage, so the stage event fires just as for a
                // manual choice.
                SetSelectedStage(m_select_stage_index+1);

                return true;
            }
            return false;
        }

        public void OpenModeByStar(MODE_TYPE mode)
        {
            GameModeData mode_data = GetModeByType(mode);
            // An already-open mode, or a balance below the mode's star cost, leaves everything
            // unchanged. Opening also unlocks the mode's first theme and then charges the cost.
            if (mode_data.isOpen)
                return;
            if (mode_data.GetOpenStarCount() > Singleton<DataManager>.Instance.m_star_count)
                return;

            mode_data.isOpen = true;
            mode_data.themes[0].save_data.isOpen = true;
            Singleton<DataManager>.Instance.AddStarCount(-mode_data.GetOpenStarCount());
            SaveMode();
            SaveAllThemeData();
            m_event_change_mode.Invoke();
        }

        public void OpenModeByCash(MODE_TYPE mode)
        {
            GameModeData mode_data = GetModeByType(mode);
            mode_data.isOpen = true;
            mode_data.themes[0].save_data.isOpen = true;
            // The cash unlock skips the star check and charge but saves the same files and raises
            // the same event.
            SaveMode();
            SaveAllThemeData();
            m_event_change_mode.Invoke();
        }

        public bool OpenThemeEnable(MODE_TYPE mode, int theme_index)
        {
            GameModeData mode_data = GetModeByType(mode);
            GameThemeData theme_data = mode_data.GetThemeByIndex(theme_index);
            // Check paired with OpenThemeByStar, which tests neither the balance nor whether the
            // theme is already open. Returns false when the theme is open or its cost exceeds the
            // balance.
            if (theme_data.save_data.isOpen)
                return false;
            if (theme_data.open > Singleton<DataManager>.Instance.m_star_count)
                return false;
            return true;
        }

        public bool OpenThemeByStar(MODE_TYPE mode, int theme_index)
        {
            GameModeData mode_data = GetModeByType(mode);
            GameThemeData theme_data = mode_data.GetThemeByIndex(theme_index);

            // Charges theme_data.open without a balance check, and returns true in every case.
            theme_data.save_data.isOpen = true;
            Singleton<DataManager>.Instance.AddStarCount(-theme_data.open);
            SaveMode();
            SaveAllThemeData();
            m_event_change_theme.Invoke();
            return true;
        }

        public void OpenThemeByCash(MODE_TYPE mode, int theme_index)
        {
            GameModeData mode_data = GetModeByType(mode);
            GameThemeData theme_data = mode_data.GetThemeByIndex(theme_index);

            theme_data.save_data.isOpen = true;
            SaveMode();
            SaveAllThemeData();
            m_event_change_theme.Invoke();
        }

        void SendAchievement()
        {
            // Progress is the selected stage index as a share of the theme's stage count: index 5
            // of 20 stages gives 25%. An index equal to the count is pinned to 100.
            double achievement_percent = (double)m_select_stage_index / m_select_theme_data.save_data.stages.Length * 100.0;
            if (m_select_stage_index == m_select_theme_data.save_data.stages.Length)
                achievement_percent = 100.0;
            GPGSManager.Instance.UnLockAchievement(GPGSManager.Instance.getAchievementID(m_select_mode, m_select_theme_index), achievement_percent);
        }
    }

    /// <summary>
    /// UI-facing state: stage list rows for the selected theme, one-shot popup flags set by
    /// StageData, and the current house ad.
    /// </summary>
    public class UIData
    {
        public System.Collections.Generic.List<StageScrollItemData> m_list_stage_item_datas = new System.Collections.Generic.List<StageScrollItemData>();

        public int m_reward_hint_count { get; set; }

        public bool m_is_tutorial { get; set; } = false;

        public bool m_is_show_bonus_stage_popup { get; set; } = false;

        public bool m_is_show_bonus_theme_popup { get; set; } = false;
        

        float m_in_house_ad_time = 0.0f;
        GameBoostInHouseData m_inhouseData;


        public void SetStageItemData()
        {
            m_list_stage_item_datas.Clear();

            // Stages are grouped four per row: 10 stages give ceil(2.5) = 3 rows, the last holding
            // two.
            int count = Mathf.CeilToInt(Singleton<DataManager>.Instance.stage.m_select_theme_data.save_data.stages.Length / 4.0f);
            int index_advertise = -2;
            for (int i = 0; i < count; i++)
            {
                StageScrollItemData itemData = new StageScrollItemData();
                for (int j = 0; j < 4; j++)
                {
                    int index = i * 4 + j;
                    if (index >= Singleton<DataManager>.Instance.stage.m_select_theme_data.save_data.stages.Length)
                        break;
                    itemData.stage_data[j] = Singleton<DataManager>.Instance.stage.m_select_theme_data.save_data.stages[index];
                    // index_advertise ends as the last row holding an open, uncleared stage, or -2
                    // when no such stage exists.
                    if (itemData.stage_data[j].isOpen && !itemData.stage_data[j].isClear)
                        index_advertise = i;
                }
                m_list_stage_item_datas.Add(itemData);
            }

            SetStageItemDataInsertInHouseData(index_advertise);
        }

        void SetStageItemDataInsertInHouseData(int index_advertise)
        {
            GameBoostInHouseData inHouseData = GetInHouseAdvertise();

            // No ad row without a loaded house ad (the game-boost config or its banner failed).
            if (inHouseData == null || inHouseData.adimgSprite == null)
                return;

            if (index_advertise == -2)
            {
                // With no playable stage found, the ad row goes before the last row. This needs at
                // least one row, since an empty list makes the position -1.
                m_list_stage_item_datas.Insert(m_list_stage_item_datas.Count - 1, new StageScrollItemData { isShowAds = true, inhouseData = inHouseData });
            }
            else
            {
                // Otherwise the ad row takes that row's position and pushes it down. With rows 0-2
                // and the playable stage in row 1, the ad becomes row 1 and that stage's row
                // becomes row 2.
                m_list_stage_item_datas.Insert(index_advertise, new StageScrollItemData { isShowAds = true, inhouseData = inHouseData });
            }
        }

        public GameBoostInHouseData GetInHouseAdvertise()
        {
            // The house ad is drawn at random from the list. Random.Range excludes the upper
            // bound, so every entry can be chosen. None is loaded until the config is fetched.
            if (Singleton<DataManager>.Instance.gameboost.gameboostData.androad.Length == 0)
                return null;
            // The drawn ad is kept in m_inhouseData as well as returned; each call may draw a
            // different one.
            m_inhouseData = Singleton<DataManager>.Instance.gameboost.gameboostData.androad[UnityEngine.Random.Range(0, Singleton<DataManager>.Instance.gameboost.gameboostData.androad.Length)];
            return m_inhouseData;
        }
    }

    #region Store Save Data
    /// <summary>
    /// Private setters: only DataManager can assign these nodes, and the nested classes reach them
    /// through Singleton&lt;DataManager&gt;.Instance.
    /// </summary>
    [DataNode]
    public AchievementNode achievement { get; private set; }

    [DataNode]
    public DailyData daily { get; private set; }

    [DataNode]
    public GameBoostInfoData gameboost { get; private set; }

    [DataNode]
    public StageData stage { get; private set; }

    [DataNode]
    public UIData uidata { get; private set; }
    #endregion

    #region Game common Datas

    // game state
    public GAME_STATE m_game_state { get; private set; }
    /// <summary>
    /// Raised on every SetGameState, even when the state does not change.
    /// </summary>
    public EventVoid m_event_change_game_state = new EventVoid();
    public void SetGameState(GAME_STATE state)
    {
        m_game_state = state;
        m_event_change_game_state.Invoke();
    }

    // daily state
    public GAME_TYPE m_game_type { get; private set; } = GAME_TYPE.NORMAL;
    /// <summary>
    /// Read by StageData to decide whether start timing (NORMAL) and pause handling (not DAILY)
    /// apply.
    /// </summary>
    public void SetGameType(GAME_TYPE type)
    {
        m_game_type = type;
    }

    // notice
    public NOTICE_TYPE m_notice_type { get; private set; }
    public void SetNoticeType(NOTICE_TYPE notice)
    {
        m_notice_type = notice;
    }

    // star & hint
    public int m_star_count { get; private set; } = 0;
    /// <summary>
    /// Balances are written to PlayerPrefs on every change. They can go negative, since the Add*
    /// methods do not clamp.
    /// </summary>
    public int m_hint_count { get; private set; } = 0;
    public EventInteger m_event_star_count = new EventInteger();
    public EventInteger m_event_hint_count = new EventInteger();

    // languages
    public SystemLanguage m_language { get; private set; }
    public SystemLanguage[] m_enable_languages { get; private set; } = null;
    public EventVoid m_event_change_language = new EventVoid();

    // ads
    public bool isRemoveAD { get; private set; } = false;
    #endregion

    #region UI setting Datas
    // Sound option
    public bool isBGM_ON { get; private set; } = false;
    public bool isSFX_ON { get; private set; } = false;
    public bool isLoadClearData { get; private set; } = false;
    public EventVoid m_event_change_sound_onoff = new EventVoid();

    // etc
    public EventVoid m_event_isshow_reward_ad_ingame = new EventVoid();

    #endregion

    #region Functions
    public void Init()
    {
        // The list must exist before LoadData, because SetLanguage checks each language against
        // it. Its order also sets the cycle used by ChangeLanguage.
        m_enable_languages = new SystemLanguage[] { SystemLanguage.English, 
            SystemLanguage.Korean,
            SystemLanguage.Spanish,
            SystemLanguage.Russian,
            SystemLanguage.ChineseSimplified,
            SystemLanguage.German,
            SystemLanguage.Japanese,
            SystemLanguage.French,
            SystemLanguage.Indonesian,
            SystemLanguage.Portuguese };

        LoadData();
    }

    void LoadData()
    {
        // load basic data
        SetStarCount(PlayerPrefs.GetInt(KEY_GET_STAR_COUNT, 0));
        SetHintCount(PlayerPrefs.GetInt(KEY_GET_HINT_COUNT, 0));
        SetLanguage((SystemLanguage)PlayerPrefs.GetInt(KEY_GET_LANGUAGE, (int)Application.systemLanguage));
        SetBGMActive(PlayerPrefs.GetInt(KEY_GET_BGM_ON, 1) != 0);
        SetSFXActive(PlayerPrefs.GetInt(KEY_GET_SFX_ON, 1) != 0);
        SetLoadClearDataActive(PlayerPrefs.GetInt(KEY_GET_LOAD_CLEAR_DATA, 1) != 0);
        SetRemoveAD(!(PlayerPrefs.GetInt(KEY_GET_REMOVE_AD, 0) == 0));
    }

    public void SetRemoveAD(bool isRemove)
    {
        isRemoveAD = isRemove;

        // Turning removal off stores 0 but does not show the banners again.
        PlayerPrefs.SetInt(KEY_GET_REMOVE_AD, isRemove == true ? 1 : 0);

        if(isRemoveAD == true)
        {
            AdManager.Instance.HideBanner();
            AdManager.Instance.HideBigBanner();
        }
    }

    // UI action
    public void SetBGMActive(bool isActive)
    {
        isBGM_ON = isActive;
        PlayerPrefs.SetInt(KEY_GET_BGM_ON, isActive == true ? 1 : 0);
        m_event_change_sound_onoff.Invoke();
    }

    public void SetSFXActive(bool isActive)
    {
        isSFX_ON = isActive;
        PlayerPrefs.SetInt(KEY_GET_SFX_ON, isActive == true ? 1 : 0);
        m_event_change_sound_onoff.Invoke();
    }

    public void SetLoadClearDataActive(bool isActive)
    {
        isLoadClearData = isActive;
        PlayerPrefs.SetInt(KEY_GET_LOAD_CLEAR_DATA, isActive == true ? 1 : 0);
    }

    public void ChangeLanguage()
    {
        for (int i = 0, icnt = m_enable_languages.Length; i < icnt; i++)
        {
            // Moves to the next language, wrapping from the last to the first: English becomes
            // Korean, and Portuguese becomes English. If the current language is not in the list,
            // nothing changes.
            if(m_enable_languages[i] == m_language)
            {
                i++;
                if (i == icnt) i = 0;
                SetLanguage(m_enable_languages[i]); break;
            }
        }
    }

    public void SetLanguage(SystemLanguage language)
    {
        // Unsupported languages fall back to English. Work happens only on an actual change, so
        // setting the current language again raises no event and writes nothing.
        if (Array.Exists(m_enable_languages, any => any.Equals(language)) == false) language = SystemLanguage.English;
        if (m_language != language)
        {
            m_language = language;
            Singleton<TranslateManager>.Instance.SetLanguageData(language);
            PlayerPrefs.SetInt(KEY_GET_LANGUAGE, (int)language);
            m_event_change_language.Invoke();
        }
    }

    public void SetStarCount(int star_count)
    {
        // Set replaces the balance and Add applies a signed delta; both notify listeners and
        // persist.
        m_star_count = star_count;
        m_event_star_count.Invoke(m_star_count);
        PlayerPrefs.SetInt(KEY_GET_STAR_COUNT, m_star_count);
    }

    public void AddStarCount(int star_delta)
    {
        m_star_count += star_delta;
        m_event_star_count.Invoke(m_star_count);
        PlayerPrefs.SetInt(KEY_GET_STAR_COUNT, m_star_count);
    }

    public void SetHintCount(int hint_count)
    {
        m_hint_count = hint_count;
        m_event_hint_count.Invoke(m_hint_count);
        PlayerPrefs.SetInt(KEY_GET_HINT_COUNT, m_hint_count);
    }

    public void AddHintCount(int hint_delta)
    {
        m_hint_count += hint_delta;
        m_event_hint_count.Invoke(m_hint_count);
        PlayerPrefs.SetInt(KEY_GET_HINT_COUNT, m_hint_count);
    }
    #endregion
}

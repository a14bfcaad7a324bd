/*
 * Each public method turns one game occurrence into a single Firebase Analytics event with a fixed
 * event name and named parameters, so callers pass only what the stage data does not already hold.
 * Start and clear events read the current selection from DataManager's stage data at the moment of
 * the call, so they must be sent after the mode, theme and stage have been selected. Enum values
 * are sent as their names via ToString, and flags are sent as 1 or 0.
 */
using Firebase.Analytics;

/// <summary>
/// Sends each analytics report as one Firebase event with its parameters. Stage events carry the
/// selected mode, theme and stage.
/// </summary>
public class FirebaseAnayliticsManager : Singleton<FirebaseAnayliticsManager>
{
    public void SendStartStage()
    {
        FirebaseAnalytics.LogEvent("start_stage", GetStageParameters());
    }

    public void SendClearStage()
    {
        FirebaseAnalytics.LogEvent("clear_stage", GetStageParameters());
    }

    public void SendClearTime(int time)
    {
        DataManager.StageData stage = Singleton<DataManager>.Instance.stage;
        // The three stage parameters are repeated here instead of coming from GetStageParameters,
        // because LogEvent takes a single params array and the time has to go into that same
        // array.
        FirebaseAnalytics.LogEvent("clear_time",
            new Parameter("mode", stage.m_select_mode.ToString()),
            new Parameter("theme", stage.m_select_theme_index),
            new Parameter("stage", stage.m_select_stage_index),
            new Parameter("time", time));
    }

    public void SendUseHint(int hint_count)
    {
        FirebaseAnalytics.LogEvent("use_hint", new Parameter("count", hint_count));
    }

    public void SendGetHint(AnalyticsManager.GET_HINT_PLACE hint_place, int count)
    {
        FirebaseAnalytics.LogEvent("get_hint",
            new Parameter("place", hint_place.ToString()),
            new Parameter("count", count));
    }

    public void SendQuestTheme(MODE_TYPE mode, int theme_index)
    {
        FirebaseAnalytics.LogEvent("quest_theme",
            new Parameter("mode", mode.ToString()),
            new Parameter("theme", theme_index));
    }

    public void SendQuestStar(int count)
    {
        FirebaseAnalytics.LogEvent("quest_star", new Parameter("count", count));
    }

    /// <summary>
    /// A theme index of -1 means the stars opened the mode itself.
    /// </summary>
    public void SendUseStar(MODE_TYPE mode, int theme_index)
    {
        FirebaseAnalytics.LogEvent("use_star",
            new Parameter("mode", mode.ToString()),
            new Parameter("theme", theme_index));
    }

    public void SendViewScene(ANALYTICS_SCENE_TYPE scene)
    {
        FirebaseAnalytics.LogEvent("view_scene", new Parameter("scene", scene.ToString()));
    }

    public void SendQuitScene(bool isnormal)
    {
        // This overload, like the two below, uses the event name quit_scene, but it sends no scene
        // parameter at all.
        FirebaseAnalytics.LogEvent("quit_scene", new Parameter("normal", isnormal ? 1 : 0));
    }

    public void SendQuitScene(bool isnormal, bool isShop)
    {
        // When isShop is false, the scene parameter is still sent, as an empty string, so the
        // event always has two parameters.
        FirebaseAnalytics.LogEvent("quit_scene",
            new Parameter("normal", isnormal ? 1 : 0),
            new Parameter("scene", isShop ? ANALYTICS_SCENE_TYPE.SHOP.ToString() : string.Empty));
    }

    public void SendQuitScene(bool isnormal, UIManager.SCENE_TYPE scene)
    {
        FirebaseAnalytics.LogEvent("quit_scene",
            new Parameter("normal", isnormal ? 1 : 0),
            new Parameter("scene", scene.ToString()));
    }

    /// <summary>
    /// Each call builds a new array from the DataManager singleton's current selection, so both
    /// start_stage and clear_stage report whatever is selected when they are sent.
    /// </summary>
    Parameter[] GetStageParameters()
    {
        DataManager.StageData stage = Singleton<DataManager>.Instance.stage;
        return new Parameter[]
        {
            new Parameter("mode", stage.m_select_mode.ToString()),
            new Parameter("theme", stage.m_select_theme_index),
            new Parameter("stage", stage.m_select_stage_index),
        };
    }
}

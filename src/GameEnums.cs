/// <summary>
/// Mode values start at 1: GetModeByType reads mode - 1 and the mode notices' titles mode - 2.
/// </summary>
public enum MODE_TYPE
{
    CLASSIC = 1,
    DOUBLE,
    TRICK,
}

public enum GAME_STATE
{
    START_EFFECT,
    PLAY,
    END_EFFECT,
    END,
}

public enum GAME_TYPE
{
    NORMAL,
    DAILY,
}

public enum NOTICE_TYPE
{
    OPEN_MODE_ENABLE,
    OPEN_MODE_LACK_STAR,
    OPEN_MODE_STAR,
    OPEN_MODE_CASH,
    OPEN_THEME_ENABLE,
    OPEN_THEME_LACK_STAR,
    OPEN_THEME,
    DAILY_MISSION_ENABLE,
    DAILY_MISSION_LACK_STAR,
    DAILY_MISSION_OPEN,
    DAILY_MISSION_ALREADY,
    DAILY_MISSION_CLEAR,
}

public enum BLOCK_STATE
{
    NONE,
    SELECTED,
    PUT_MAP,
    PUT_WAIT,
    RESET_BLOCK,
}

/// <summary>
/// type + 7 is its AnalyticsManager.GET_HINT_PLACE; the mission sprite arrays follow this order.
/// </summary>
public enum ACHIEVEMENT_TYPE
{
    VISIT = 0,
    VIEW_AD,
    GET_STAR,
    CLEAR_THEME,
}

/// <summary>
/// ENABLE: a repeatable goal in progress; ACTIVE: a one-off goal in progress; CLEAR: the reward can
/// be claimed; COMPLETE: rewarded for good.
/// </summary>
public enum ACHIEVEMENT_STATE
{
    ENABLE,
    ACTIVE,
    CLEAR,
    COMPLETE,
}

/// <summary>
/// Indexes the daily title sprites.
/// </summary>
public enum DAILY_MISSION_TYPE
{
    EASY,
    NORMAL,
    HARD,
    MASTER,
    JUNIOR,
}

/// <summary>
/// The board cell's sprite index is type + 1. DISABLE is a cell shown on the board that no piece
/// may cover.
/// </summary>
public enum MAP_TILE_TYPE
{
    EMPTY = 0,
    ENABLE,
    DISABLE,
}

public enum ANALYTICS_SCENE_TYPE
{
    SHOP,
    QUEST,
    DAILY_MISSION,
}

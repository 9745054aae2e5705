public enum GAME_STATE
{
    MAIN_MENU,
    PLAYING,
    GAME_OVER
}

public enum GAME_OVER_REASON
{
    BOUNCED,
    SAVED,
    MISSED,
    BOUNCED_TO_MANY
}

/// <summary>
/// Each first-touch variant follows its touch, as Ball.ResetCollisionTimer needs; HEADER_UP has
/// none. GameManager.mScoreMatrix has one entry per value.
/// </summary>
public enum LAST_TOUCH
{
    HEADER,
    HEADER_FIRST_TIME,
    HEADER_UP,
    OVERHEADKICK,
    OVERHEADKICK_FIRST_TIME
}

public enum PLAYER_ANIMATION
{
    IDLE,
    GOTO_IDLE,
    WALKING,
    RUNNING,
    HEADING,
    OVERHEADKICK
}

/// <summary>
/// Index into SoundManager.mMenuSounds.
/// </summary>
public enum MENU_SOUNDS
{
    MENU_PLAY,
    MENU_BACK,
    MENU_FORWARD
}

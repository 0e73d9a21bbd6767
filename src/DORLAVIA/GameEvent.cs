namespace DORLAVIA
{
    /// <summary>
    /// Not the same type as EVROVIA.GameEvent. The names match, but this enum has no skill events,
    /// and values split from RUBY_REWARD_CLICK onward. A value of one enum therefore cannot be cast
    /// into the other by integer.
    /// </summary>
    public enum GameEvent
    {
        PLAY,
        LEADER_BOARD,
        SHOP,
        TEST_START_NEW,
        TEST_PAUSE,
        TEST_RESUME,
        TEST_SLOW,
        TEST_SHOT_BALL,
        TEST_BALLS_BACK,
        TEST_NEXT_TURN,
        TEST_GAME_OVER,
        TEST_WIN,
        TOGGLE_PANEL_EDIT,
        SKILL_LIGHTNING,
        SKILL_ADD_BALLS,
        SKILL_UNDO_SHOT,
        SHOW_CONTINUE,
        CLICK_TAB_SHOP,
        CLICK_TAB_100_BALL,
        CLICK_TAB_LEVEL,
        CLICK_TAB_CLASSIC,
        CLICK_TAB_BALL,
        CLICK_SETTING,
        CLICK_PAUSE,
        CLICK_PLAY_CLASSIC,
        CLICK_PLAY_100,
        CLICK_PLAY_LEVEL,
        CLICK_MENU,
        CLICK_RETRY,
        CLICK_CLOSE_SETTING,
        CLICK_CLOSE_PAUSE,
        CLICK_NEXT_LEVEL,
        SHOW_WARNING,
        HIDE_WARNING,
        CLICK_CONTINUE,
        CLOSE_CONTINUE,
        UPDATE_LINEDOWN,
        SPEED_UP,
        MULTI_LINE_DOWN,
        STEP_LINE_DOWN,
        RESET_START_POS_Y,
        UPDATE_NEXT_POS,
        SHOP_BALL_CLICK,
        UPDATE_REWARD_PROGRESS,
        UPDATE_RUBY,
        IAP_PACK_CLICK,
        IAP_RUBY_CLICK,
        CLICK_HTP,
        CLICK_NEXT_HTP,
        CLICK_BACK_HTP,
        CLICK_CLOSE_HTP,
        CLICK_SOUND,
        OPEN_POPUP_SHOP,
        CLOSE_POPUP_SHOP,
        CLICK_SKILL_LIGHTNING,
        CLICK_SKILL_UNDO,
        CLICK_SKILL_ADDBALL,
        CONTINUE_AFTER_LOSE,
        LOG_PLAY,
        LOG_BUY_IAP,
        LOG_BUY_BALL,
        LOG_SHOW_FULL_AD,
        CLICK_RETRY_GAME_OVER,
        FIRST_TIME_PLAY,
        SHOW_GDPR,
        CLOSE_GDPR,
        CLICK_FACEBOOK,
        CLICK_NEXT_LEVEL_SHOW_AD,
        IAP_NOADS_CLICK,
        RUBY_REWARD_CLICK,
        AFTER_REWARD_DONE,
        RELOAD_SHOP_UI,
        HIDE_REWARD_EFFECT,
        RESTORE_PURCHASE,
        SET_AB_BANNER,
        HIDE_DAILY_REWARD,
        SCHEDULE_DAILY_NOTI,
        CLICK_RETRY_PAUSE,
        ACTIVE_NO_ADS,
        SET_LOCALIZED_PRICE,
        CLICK_FB_LOGIN,
        CLICK_GUEST_LOGIN,
        CLICK_CONFIRM_NAME,
        CLICK_WORLD_LB,
        CLICK_FRIEND_LB,
        CLICK_CLASSIC_LB,
        CLICK_100BALL_LB,
        CLICK_LEVEL_LB,
        CLICK_TAB_LB,
        CLOSE_CHEAT_CODE,
        CLICK_TAB_BALL_SHOP,
        CLICK_TAB_IAP_SHOP,
        CLOSE_INPUT_NAME_LB,
        LOG_LEADERBOARD,
        LOG_TUT_DONE,
        LOG_PREVIEW_COUNT,
        HIDE_LOGO_AFTER_LOADED_AD,
        SHOW_LOGO_AD_LOAD_FAIL,
        INIT_COUNT_SKILL,
        /// <summary>
        /// DONE is declared before CLICK here. The order is reversed compared with
        /// EVROVIA.GameEvent.
        /// </summary>
        REWARD_DAILY_DONE,
        REWARD_DAILY_CLICK,
        SHOW_REWARD_EFFECT,
        REWARD_GO_CLICK,
        REWARD_GO_DONE,
        SET_REWARD_GO,
        RANDOM_REWARD_GO
    }

    /// <summary>
    /// A separate type from EVROVIA.IComponentMap with identical members. Implementing one does
    /// not satisfy code that expects the other.
    /// </summary>
    public interface IComponentMap
    {
        int[] GetArrayObjID();
        bool IsContain(int objID);
        void Remove(int objID);
    }
}

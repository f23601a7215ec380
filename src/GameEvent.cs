/// <summary>
/// Analytics event names; AlriRelAnalytic sends each as its ToString().
/// </summary>
public enum GameEvent
{
    mode_scene,
    mode_scene_click_back,
    mode_scene_click_create_room,
    mode_scene_click_join_room,
    quickplay_scene,
    friend_scene,
    friend_scene_click_leave_room,
    friend_scene_wait_timeout,
    matchtime_pvp,
    pvp_win_click_home,
    pvp_win_click_replay,
    pause_click_home,
    pause_click_replay,
    pause_click_resume,
    single_over_click_saveme,
    inapp_buy_remove_ads_success,
    inapp_buy_remove_ads_failed
}

/// <summary>
/// Preference keys; GamePrefrence stores each under its name.
/// </summary>
public enum PreKey
{
    BestScore,
    NickName,
    UserId,
    PvPWin,
    PvPLose,
    RemoveAds,
    RateFinished,
    SurveyDone,
    Tutorial,
    UseTouchControl,
    FBPublishActionPermissed
}

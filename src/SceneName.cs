/// <summary>
/// The scenes in build order; each name is also the scene's file name.
/// </summary>
public enum SceneName
{
    Home,
    Mode,
    QuickPlay,
    Friend,
    Game
}

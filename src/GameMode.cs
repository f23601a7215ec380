/// <summary>
/// Noraml is a single game and PvP is a two-player match.
/// </summary>
public enum GameMode
{
    Noraml,
    PvP
}

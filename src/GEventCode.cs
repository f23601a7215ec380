/// <summary>
/// Photon event codes raised between the two players of a match.
/// </summary>
public enum GEventCode : byte
{
    LEVEL_DATA = 1,
    GAME_READY = 2,
    SCORE_CHANGE = 3,
    POWER_CHANGE = 4,
    HP_CHANGE = 5,
    BONUS_CHANGE = 6,
    PLAYER_DEATH = 7,
    END_GAME = 8,
    REPLAY_REQUEST = 9,
    REPLAY_RESPONSE = 10
}

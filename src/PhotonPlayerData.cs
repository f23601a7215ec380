/// <summary>
/// The local player's profile and match state, as sent to the opponent.
/// </summary>
public class PhotonPlayerData
{
    public int win;
    public int lose;
    public int exp;
    public string os;
    public string nickname;
    public int bestScore;
    public int lastBestScore;
    public string userId;
    public int score;
    public int power;
    public int hp;
    public BonusType bonusType;
}

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs a game in the Game scene: scoring, power-ups, the background colours and the end of a game.
/// A single game offers one save-me; a PvP match ends when a player dies and the survivor either
/// overtakes the dead player's score or outlasts the 30 s countdown, and may be replayed.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// PowerUp shows its own text on every this many power levels.
    /// </summary>
    public const int POWER_TEXT_STEP = 5;

    private static GameManager mInstance;

    public float lastSpecialBonusSpawnTime;
    private bool isOptDeath;
    private bool isMatchEnded;
    private bool isReplayStarted;

    public static GameManager Instance
    {
        get { return mInstance; }
    }

    public float LastSpecialBonusSpawnTime
    {
        get { return lastSpecialBonusSpawnTime; }
        set { lastSpecialBonusSpawnTime = value; }
    }

    public bool IsPlayerSaved { get; set; }
    public float StartMatchTime { get; private set; }
    public int OptScore { get; set; }
    public string OptTime { get; private set; }
    public bool IsReplayRequesting { get; set; }
    public bool IsReplayDeny { get; set; }

    private void Awake()
    {
        mInstance = this;
        PopupSystem.Instance.Init();
        OptTime = CountUpClock.Format(0);
        // Circles dropping a special bonus at once are held back for the first 10 s.
        lastSpecialBonusSpawnTime = Time.realtimeSinceStartup;
    }

    private void Start()
    {
        PopupSystem.Instance.currentScene = SceneName.Game;
        PopupSystem.Instance.ResetAllParameter();
        PopupSystem.Instance.ShowHUD(0f, 0.5f);
        StartMatchTime = Time.realtimeSinceStartup;
        AlriRelAnalytic.SetCurrentScene(SceneName.Game);
    }

    public void AddScore(int score)
    {
        PopupSystem.Instance.UpdateScore(score, false);
    }

    /// <summary>
    /// Returns true when it showed a power text itself, so the caller leaves out its own.
    /// </summary>
    public bool PowerUp(int power)
    {
        PopupSystem.Instance.UpdatePower(power, false);
        if (PopupSystem.Instance.Power % POWER_TEXT_STEP != 0)
        {
            return false;
        }
        Util.SpinUpText(Player.Instance.FirePos, string.Format("Power X{0}!", PopupSystem.Instance.Power), 2);
        return true;
    }

    public void ChangeBackgroundColor()
    {
        ColorManager.ColorGroup group = ColorManager.getNextColor();
        Background[] backgrounds = FindObjectsOfType<Background>();
        for (int i = 0; i < backgrounds.Length; i++)
        {
            backgrounds[i].GetComponent<tk2dSprite>().color = i % 2 == 0 ? group.topSpoltLightColor : group.bottomSpoltLightColor;
        }
    }

    public void GameOver()
    {
        PopupSystem.Instance.PauseClock();
        PopupSystem.Instance.HideHUD(0f, 0.5f);
        if (PopupSystem.Instance.gameMode == GameMode.PvP)
        {
            PhotonManager.Instance.RaiseEvent(GEventCode.PLAYER_DEATH, PopupSystem.Instance.countUpClock.GetFinalPauseTime());
            if (isOptDeath)
            {
                PopupSystem.Instance.PvPEndMatchResult();
            }
            else
            {
                PopupSystem.Instance.CountDownEndPvPMatch(false);
            }
            return;
        }
        if (IsPlayerSaved)
        {
            EndSingleGame();
            return;
        }
        PopupSystem.Instance.ShowSaveMeTimer(saved =>
        {
            if (!saved)
            {
                // A save-me that ran out is still marked shown; hidden here so the next game offers it.
                // The end popup waits a frame, until the save-me's close has hidden its banner.
                PopupSystem.Instance.savePopup.Hide();
                Invoke("EndSingleGame", 0f);
            }
        });
    }

    private void EndSingleGame()
    {
        PopupSystem popup = PopupSystem.Instance;
        CircleSpawner.Instance.StopSpawn();
        if (popup.Score > popup.BestScore)
        {
            popup.BestScore = popup.Score;
        }
        popup.SaveReferenceOnQuit();
        if (popup.BestScoreChange && popup.IsValideRankUser && popup.IsNewRankScoreGotten)
        {
            popup.AddOrUpdateTopUser(() =>
            {
                popup.AddOrUpdateNormalUser();
            });
        }
        popup.ShowEndlessEndGame(popup.BestScore);
    }

    #region PvP

    /// <summary>
    /// Ends the match on this side: the 30 s countdown stops, so a survivor who died during it is
    /// not given a second result when it runs out.
    /// </summary>
    public void SendPvPEndgameResult()
    {
        isMatchEnded = true;
        if (PopupSystem.Instance.CounDownStartGame != null)
        {
            PopupSystem.Instance.CounDownStartGame.StopCount();
        }
        PopupSystem.Instance.PauseClock();
        PhotonManager.Instance.RaiseEvent(GEventCode.END_GAME, PopupSystem.Instance.countUpClock.GetFinalPauseTime());
    }

    /// <summary>
    /// The opponent died. A survivor gets the 30 s countdown; if this player died first, the
    /// opponent was the last one alive, so the match ends here.
    /// </summary>
    public void OnOptDeath(string optTime)
    {
        OptTime = optTime;
        isOptDeath = true;
        if (isMatchEnded)
        {
            return;
        }
        if (Player.Instance.IsDeath)
        {
            PopupSystem.Instance.PvPEndMatchResult();
        }
        else
        {
            PopupSystem.Instance.CountDownEndPvPMatch(true);
        }
    }

    /// <summary>
    /// The opponent ended the match and sent its time.
    /// </summary>
    public void OnOptEndGame(string optTime)
    {
        OptTime = optTime;
        if (isMatchEnded)
        {
            return;
        }
        isMatchEnded = true;
        LevelDataHandler.Instance.StopSendData();
        CircleSpawner.Instance.StopSpawn();
        PopupSystem.Instance.ShowPvPEndGame(PopupSystem.Instance.Score, OptScore, OptTime);
    }

    /// <summary>
    /// The opponent asks for a replay: agreed at once if this player asked too, else asked. The
    /// question hides the end popup, so declining goes home as its home button does.
    /// </summary>
    public void OnReplayRequestEvent()
    {
        if (IsReplayRequesting)
        {
            PhotonManager.Instance.RaiseEvent(GEventCode.REPLAY_RESPONSE, true);
            OnReplayResponseEvent(true);
            return;
        }
        PopupSystem.Instance.ShowQuestionMessage("Your opponent wants a replay. Play again?", yes =>
        {
            PhotonManager.Instance.RaiseEvent(GEventCode.REPLAY_RESPONSE, yes);
            if (yes)
            {
                if (!PhotonNetwork.isMasterClient)
                {
                    PhotonManager.Instance.OnReceiviedLevelData += OnReplayReceiviedData;
                }
                OnReplayResponseEvent(true);
            }
            else
            {
                PopupSystem.Instance.pvpEndgamePopup.OnHomeClick();
            }
        });
    }

    /// <summary>
    /// Accepted: the master sends a new level and both load it. Declined, or no answer in time:
    /// the player is told and goes home.
    /// </summary>
    public void OnReplayResponseEvent(bool accepted)
    {
        if (!accepted)
        {
            IsReplayDeny = true;
            IsReplayRequesting = false;
            PhotonManager.Instance.OnReceiviedLevelData -= OnReplayReceiviedData;
            PopupSystem.Instance.HideLoading();
            PopupSystem.Instance.ShowMessage("Your opponent did not accept the replay.", () =>
            {
                PopupSystem.Instance.pvpEndgamePopup.OnHomeClick();
            });
            return;
        }
        // Both players asking at once answer each other; the replay starts only once.
        if (isReplayStarted)
        {
            return;
        }
        isReplayStarted = true;
        if (PhotonNetwork.isMasterClient)
        {
            LevelDataHandler.Instance.InitData();
            LevelDataHandler.Instance.SendData();
            PopupSystem.Instance.HideLoading();
            SceneManager.LoadScene("Game");
        }
        else
        {
            PopupSystem.Instance.ShowLoading(string.Empty);
        }
    }

    public void OnReplayReceiviedData(string data)
    {
        PhotonManager.Instance.OnReceiviedLevelData -= OnReplayReceiviedData;
        LevelDataHandler.Instance.SetLevelData(data);
        PopupSystem.Instance.HideLoading();
        SceneManager.LoadScene("Game");
    }

    #endregion
}

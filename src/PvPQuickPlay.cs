/*
 * Runs the PvP matchmaking screen and is the base class for the friend-room screen. It joins a
 * random two-player room, falling back to join-or-create, and runs a 30-second clock. It fills in
 * both players' name, best score, win rate, OS and Facebook avatar. When the opponent joins, each
 * side sends its level data; the non-master stores the data it receives and answers GAME_READY.
 * Each side loads the Game scene after a short delay: the master when GAME_READY arrives, the
 * non-master after storing the data.
 */
using System.Collections;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PvPQuickPlay : Photon.PunBehaviour
{
    #region Public And Protected Attributes

    public UITexture yourAvartar;
    public UITexture optAvartar;
    public UILabel yourName;
    public UILabel optName;
    public UILabel yourBestScore;
    public UILabel optBestScore;
    public UILabel yourWin;
    public UILabel optWin;
    public UILabel yourOS;
    public UILabel optOS;
    public UISprite yourOSIcon;
    public UISprite optOSIcon;
    public GameObject backButton;
    public GameObject loader;
    public GameObject searchAgainButton;
    public UILabel contentMessage;
    public UILabel clock;

    /// <summary>
    /// Created once by StartClock and then paused, resumed or restarted as players come and go.
    /// </summary>
    protected CountDownClock clocker;
    /// <summary>
    /// Load delay in seconds. The master waits 1 s after GAME_READY; the non-master waits 1.6 s
    /// after receiving the data.
    /// </summary>
    private float delayLoadTime = 1;
    /// <summary>
    /// Checked when the delayed load fires, so a master whose opponent left in the meantime stays
    /// on this screen.
    /// </summary>
    private bool isOponentStayConnected;

    #endregion

    #region Event Handlers

    /// <summary>
    /// Hides both OS icons until the info updates turn them on again.
    /// </summary>
    void Start()
    {
        yourOSIcon.gameObject.SetActive(false);
        optOSIcon.gameObject.SetActive(false);

        PopupSystem.Instance.currentScene = SceneName.QuickPlay;
        ShowSearchButton(false);
        UpdateMyInfo();
        StartClock(0, 30);
        // Passes the player's ExP and a two-player limit to the random join.
        PhotonManager.Instance.JoinRandomRoom(PopupSystem.Instance.ExP, 2);
        PopupSystem.Instance.HideHUD(0f, 0.5f);

        AlriRelAnalytic.SetCurrentScene(SceneName.QuickPlay);
        AlriRelAnalytic.LogEvent(GameEvent.quickplay_scene);

        AdmobBannerLoader.Instance.ShowAd();
    }

    #endregion

    /// <summary>
    /// Subscribed only while enabled, so level data and ready events reach this screen only while
    /// it is active.
    /// </summary>
    void OnEnable()
    {
        PhotonManager.Instance.OnReceiviedLevelData += OnReceiviedData;
        PhotonManager.Instance.OnGameReadyEvent += OnOponentReady;
    }

    void OnDisable()
    {
        PhotonManager.Instance.OnReceiviedLevelData -= OnReceiviedData;
        PhotonManager.Instance.OnGameReadyEvent -= OnOponentReady;
    }

    /// <summary>
    /// Loads with Invoke by method name, so renaming LoadPvPGamePlay would quietly break this call.
    /// </summary>
    public void OnOponentReady(object ready)
    {
        Invoke("LoadPvPGamePlay", delayLoadTime);
    }

    /// <summary>
    /// Only the non-master keeps the received data and replies GAME_READY. The master ignores data
    /// sent to it and waits for the ready event instead.
    /// </summary>
    public void OnReceiviedData(string data)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            LevelDataHandler.Instance.SetLevelData(data);
            PhotonManager.Instance.RaiseEvent(GEventCode.GAME_READY);
			Invoke("LoadPvPGamePlay", delayLoadTime + 0.6f);
        }
    }

    #region Protected And Inherited

    /// <summary>
    /// Both the random-join failure and the plain join failure fall back to JoinOrCreateRoom with
    /// the same ExP and size.
    /// </summary>
    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        PhotonManager.Instance.JoinOrCreateRoom(PopupSystem.Instance.ExP, 2);
    }

    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        PhotonManager.Instance.JoinOrCreateRoom(PopupSystem.Instance.ExP, 2);
    }

    /// <summary>
    /// When the opponent arrives, this shows their info and generates and sends level data. It
    /// pauses the clock so it cannot time out during the load.
    /// </summary>
    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        isOponentStayConnected = true;
        UpdateOptInfo(newPlayer);
        LevelDataHandler.Instance.InitData();
        LevelDataHandler.Instance.SendData();
        clocker.Pause();

        if (newPlayer.ID != PhotonNetwork.player.ID)
        {
            ShowPlayerFindSuccess();
        }
    }

    /// <summary>
    /// Reads the opponent's win, os, nickname, bestScore and userId from Photon custom properties.
    /// These direct casts need every key present with that exact type.
    /// </summary>
    private void UpdateOptInfo(PhotonPlayer newPlayer)
    {
		if (newPlayer != null)
		{
			ExitGames.Client.Photon.Hashtable hash = newPlayer.customProperties;

			int win = (int)hash["win"];
			string os = (string)hash["os"];
			string nickname = (string)hash["nickname"];
			int bestScore = (int)hash["bestScore"];
			string userId = (string)hash["userId"];

			UpdateOptInfo(nickname, bestScore, win, os, userId);
		}
		else
		{
			Logger.Log("newPlayer connected null");
		}
    }

    /// <summary>
    /// Clears the opponent's info to placeholders, resumes the clock and shows the back button
    /// again, so the player can keep waiting or leave.
    /// </summary>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        isOponentStayConnected = false;
        UpdateOptInfo("...", 0, 0, "...", string.Empty);
        ShowPlayerHasLeftState();
    }

    /// <summary>
    /// Handles joining a room that already holds the opponent. Here no player-connected event
    /// arrives for that opponent, so the success state and their info are set from the room's
    /// current state.
    /// </summary>
    public override void OnJoinedRoom()
    {
        if (PhotonNetwork.playerList.Length == 2)
        {
            ShowPlayerFindSuccess();
        }

        PhotonPlayer[] others = PhotonNetwork.otherPlayers;
        if (others.Length > 0)
        {
            UpdateOptInfo(others[0]);
        }
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Runs through Invoke after a delay. The master aborts if the opponent has disconnected in the
    /// meantime; the non-master loads regardless.
    /// </summary>
    protected void LoadPvPGamePlay()
    {
        if (PhotonNetwork.isMasterClient && !isOponentStayConnected)
        {
            return;
        }

        Util.ShowIndicator();

        SceneManager.LoadScene("Game");
    }

    /// <summary>
    /// Reuses one clock instance. Calling it again restarts the countdown with the new time and the
    /// same tick and timeout handlers.
    /// </summary>
    protected void StartClock(int minutes, int seconds)
    {
        if (clocker == null)
        {
            clocker = CountDownClock.CreateClockInstance();
        }
        clocker.StartCountdown(minutes, seconds, OnTimeTick, OnTimeOut);
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Resets the screen to the waiting state, restarts the 30-second clock and searches again.
    /// </summary>
    public void OnSearchClick()
    {
        SoundManager.Instance.PlaySfx("click");
        searchAgainButton.SetActive(false);
        ShowPlayerHasLeftState();
        StartClock(0, 30);
        PhotonManager.Instance.JoinRandomRoom(PopupSystem.Instance.ExP, 2);
    }

    public void OnBackClick()
    {
        SoundManager.Instance.PlaySfx("click");

        BackToPvpMode();
    }

    /// <summary>
    /// The win value is shown as a percentage, so 60 becomes "60%". Only the exact text "Android"
    /// picks the Android icon; any other OS text, including the "..." placeholder, gets the iOS
    /// icon.
    /// </summary>
    public void UpdateOptInfo(string name, int bestScore, int win, string os, string userId)
    {
        optName.text = name;
        optBestScore.text = string.Format("{0}", bestScore);
        optOS.text = os;

        optOSIcon.gameObject.SetActive(true);
        optOSIcon.spriteName = os.Equals("Android") ? "android_icon" : "ios_icon";

        // The avatar loads asynchronously. The null check on optAvartar stops the callback writing
        // to a texture that was destroyed by a scene change before the picture arrived.
        if (FB.IsLoggedIn)
        {
            FBManager.Instance.LoadProfilePicture(userId, (
                result) =>
                {
                    if (result != null && optAvartar != null)
                    {
                        Shader shader = Shader.Find("Unlit/Transparent Colored");

                        if (shader != null) {
                            optAvartar.mainTexture = result;
                        }
                    }
                }
            );
        }


        optWin.text = string.Format("{0}%", win);
    }

    /// <summary>
    /// The avatar comes from PopupSystem, not from the avatarUrl parameter.
    /// </summary>
    public void UpdateYourInfo(string name, int bestScore, string avatarUrl, int winPercentage, string os)
    {
        yourName.text = name;
        yourBestScore.text = string.Format("{0}", bestScore);
        yourWin.text = string.Format("{0}%", winPercentage);
        yourOS.text = os;

        yourOSIcon.gameObject.SetActive(true);
        yourOSIcon.spriteName = os.Equals("Android") ? "android_icon" : "ios_icon";

        // The first successful Facebook load is cached on PopupSystem, so later screens reuse the
        // picture without loading it again.
        if (PopupSystem.Instance.avatar == null)
        {
            if (FB.IsLoggedIn)
            {
                FBManager.Instance.LoadProfilePicture("me", (
                result) =>
                {
                    if (result != null && yourAvartar != null)
                    {
                        Shader shader = Shader.Find("Unlit/Transparent Colored");

                        if (shader != null)
                        {
                            PopupSystem.Instance.avatar = result;
                            yourAvartar.mainTexture = result;
                        }
                    }
                }
            );
            }
        }
        else
        {
            yourAvartar.mainTexture = PopupSystem.Instance.avatar;
        }
    }

    public static string GetDefaultAvatarSpriteName()
    {
        return "avatar_default";
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Leaves the room first, then returns to the Mode scene after 0.2 s.
    /// </summary>
    protected void BackToPvpMode()
    {
        PhotonManager.Instance.LeaveRoom();
        Util.ShowIndicator();

        DOTween.Sequence()
            .AppendInterval(0.2f)
            .AppendCallback(() =>
            {
				SceneManager.LoadScene("Mode");
            });
    }

    public void OnTimeTick(string time)
    {
        clock.text = time;
    }

    /// <summary>
    /// Virtual so the friend-room screen can replace it. The base version stops searching and
    /// offers a search-again button.
    /// </summary>
    public virtual void OnTimeOut()
    {
        contentMessage.text = "Please try again!";
        PhotonManager.Instance.LeaveRoom();
        ShowSearchButton(true);
        loader.SetActive(false);
    }

    protected void UpdateMyInfo()
    {
        UpdateYourInfo(PopupSystem.Instance.myData.nickname, PopupSystem.Instance.BestScore, string.Empty, PopupSystem.Instance.WinPercentage, PopupSystem.Instance.OS);
    }

    private void ShowSearchButton(bool show)
    {
        if (searchAgainButton != null)
            searchAgainButton.SetActive(show);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (backButton.activeSelf)
            {
                BackToPvpMode();
            }
        }
    }

    /// <summary>
    /// Hides the back button, so Escape and Back can no longer leave once a match is made.
    /// </summary>
    public void ShowPlayerFindSuccess()
    {
        clocker.Pause();
        if (backButton != null)
        {
            backButton.SetActive(false);
        }

        loader.SetActive(false);
        contentMessage.text = "Match Success!";
    }

    /// <summary>
    /// Shows the waiting state. It is also used by OnSearchClick when starting a new search.
    /// </summary>
    public void ShowPlayerHasLeftState()
    {
        clocker.Resume();
        if (backButton != null)
        {
            backButton.SetActive(true);
        }

        loader.SetActive(true);
        contentMessage.text = "Waiting for opponent...";
    }

    #endregion
}

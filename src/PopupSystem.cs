/*
 * A persistent singleton that holds the local player's data, updates the in-game HUD labels for
 * both normal and PvP modes, and shows popups through CheckActivePopup, which hides the previously
 * shown popup. Init fills myData from saved preferences once, assigns a device id, sets the
 * tutorial flags and starts AppsFlyer. ResetAllParameter refreshes score, power, HP and bonus
 * labels, starts a new count-up clock and begins the start countdown. That countdown holds
 * Time.timeScale at 0 until EnableGame restores it. In PvP mode, changes to the player's own
 * values can be raised as Photon events, and ads are requested only while removeAds is false.
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;

public class PopupSystem : MonoBehaviour {

	public UILabel clock;
	public UILabel score;
	public UILabel power;
	public UILabel pvpClock;
	public UILabel pvpScore;
	public UILabel pvpPower;
	public UILabel pvpHp;
	public UISprite pvpBonus;
	public UILabel pvpOptScore;
	public UILabel pvpOptPower;
	public UILabel pvpOptHp;
	public UISprite pvpOptBonus;
	public UILabel countdown;

	public Texture2D avatar { get; set; }

    public GameMode gameMode = GameMode.Noraml;
    public SceneName currentScene;

	/// <summary>
	/// Threshold compared against myData.bestScore by IsNewRankScoreGotten.
	/// </summary>
	public int minBestScore { get; set; }
	/// <summary>
	/// Device-level identifier filled by GetOrRandomUserId from the PlayerPrefs key "id" or from a
	/// new random string; it is kept apart from myData.userId.
	/// </summary>
	public string id { get; set; }
	public int userRank { get; set; }
	public bool removeAds { get; set; }
	public float lastOptEventTime { get; set; }
	public bool isTutorialLevelBonus { get; set; }
	/// <summary>
	/// All tutorial flags are set together by CheckTutorial and cleared together by ClearTutorial;
	/// isTutorialTouch also makes CountDownStartGame show the drag hand instead of counting down.
	/// </summary>
	public bool isTutorialLevel { get; set; }
	public bool isTutorialLevelClickHand { get; set; }
	public bool isTutorialTouch { get; set; }
	public bool isTutorialLevelCircle { get; set; }
	public bool isTutorialLevelSpeed { get; set; }
	public bool isTutorialLevelHP { get; set; }

	/// <summary>
	/// One static generator is reused by every RandomString call, so successive ids come from the
	/// same sequence rather than from new seeds.
	/// </summary>
	private static System.Random random = new System.Random();
	/// <summary>
	/// Guards Init so preferences are read only once per instance, even if Init is called again.
	/// </summary>
	private bool initReadPrefrence;
	public bool useTouchControl;
	/// <summary>
	/// Real time of the last ad shown by ChecToShowAdByTime; it starts at 0, so the first call
	/// needs minDuration seconds since startup.
	/// </summary>
	private float lastShowAdTime;

	/// <summary>
	/// Picks each of the length characters independently from the fixed alphabet; a length of 0
	/// gives an empty string.
	/// </summary>
	public static string RandomString(int length)
	{
		return new string(Enumerable.Repeat("0123456789ABCDEFGHIJKLMNOPQRSTabcdefghijklmnopqrst", length)
		  .Select(s => s[random.Next(s.Length)]).ToArray());
	}

	/// <summary>
	/// Created by whichever countdown runs first, then reused by the later ones, and parented under
	/// this object.
	/// </summary>
	private CountDownNumber countDownNumber;

	public CountUpClock countUpClock { get; set; }

	/// <summary>
	/// The popup most recently shown through CheckActivePopup; it is deactivated when a different
	/// popup is requested.
	/// </summary>
	private MonoBehaviour activePopup;

	/// <summary>
	/// Set in Awake and used by ShowQuit to report how long this session has run.
	/// </summary>
	private float sessionTimeStart;
	// >>>I: Popup's Components
	public UITweener[] hudTweens;
	public UITweener[] pvpHUDTweens;
	public GameObject dragHandTutorial;
	public GameObject clickHandTutorial;

	public EndlessEndGamePopup endlessEndgamePopup;
	public PvPEndGamePopup pvpEndgamePopup;
	public RatePopup ratePopup;
	public InfoPopup systemPopup;
	public LeaderBoardPopup leaderBoardPopup;
	public InputPopup inputPopup;
	public PausePopup pausePopup;
	public FeedbackPopup feedbackPopup;
	public SharePopup sharePopup;
	public SavePopup savePopup;
	public SurveyPopup surveyPopup;
	public PhotonPlayerData myData;
	public Loader loader;

	// <<<I: Popup's Components
	private static PopupSystem mInstance;
	/// <summary>
	/// Creates the singleton on first use from the Resources prefab named PopupSystem and keeps it
	/// across scene loads; the prefab's Awake also assigns mInstance, and GetComponent then returns
	/// that same component.
	/// </summary>
	public static PopupSystem Instance {
		get {
			if (mInstance == null) {
				GameObject go = (GameObject)Instantiate(Resources.Load("PopupSystem"));
				go.name = "[PopupSystem]";
				mInstance = go.GetComponent<PopupSystem>();
				DontDestroyOnLoad(go);
			}
			return mInstance;
		}
	}

	/// <summary>
	/// Overwrites mInstance unconditionally, so the most recently awakened PopupSystem becomes
	/// Instance.
	/// </summary>
	void Awake() {
		mInstance = this;
		sessionTimeStart = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Reads wins, losses, best score, nickname and user id into a new myData object. It then
	/// derives exp, assigns the device id, checks the tutorial flags and starts AppsFlyer. exp is
	/// computed after win and lose are read because RecalculateEXP reads them through
	/// WinPercentage.
	/// </summary>
	public void Init() {
		if (!initReadPrefrence) {
			initReadPrefrence = true;
			removeAds = GamePrefrence.GetBool(PreKey.RemoveAds, false);

			myData = new PhotonPlayerData();
			myData.win = GamePrefrence.GetInt(PreKey.PvPWin, 0);
			myData.lose = GamePrefrence.GetInt(PreKey.PvPLose, 0);
			removeAds = GamePrefrence.GetBool(PreKey.RemoveAds, false);

			myData.exp = RecalculateEXP();
			myData.os = OsName;
			myData.nickname = GamePrefrence.GetString(PreKey.NickName, string.Empty);
			myData.bestScore = GamePrefrence.GetInt(PreKey.BestScore, 0);
			myData.userId = GamePrefrence.GetString(PreKey.UserId, string.Empty);

			useTouchControl = GamePrefrence.GetBool(PreKey.UseTouchControl, false);

			GetOrRandomUserId();
			CheckTutorial();
			InitAppflyer();
		}
	}

	/// <summary>
	/// Configures the AppsFlyer SDK, turns off IMEI collection and reports an app launch.
	/// </summary>
	private void InitAppflyer() {
		AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.setAppID("YOUR_APP_ID");
		AppsFlyer.setCollectIMEI(false);
		AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.trackAppLaunch();
	}

	/// <summary>
	/// The Tutorial preference defaults to true, so on a first run every tutorial flag is enabled
	/// and the preference is written false at once; later runs leave the flags unchanged.
	/// </summary>
	public void CheckTutorial() {
		if (GamePrefrence.GetBool(PreKey.Tutorial, true)) {
			isTutorialLevelBonus = true;
			isTutorialLevel = true;
			isTutorialLevelClickHand = true;
			isTutorialLevelCircle = true;
			isTutorialLevelSpeed = true;
			isTutorialLevelHP = true;
			isTutorialTouch = true;

			GamePrefrence.SetBool(PreKey.Tutorial, false);
		}
	}

	public void ClearTutorial() {
		isTutorialLevelClickHand = false;
		isTutorialLevelBonus = false;
		isTutorialLevel = false;
		isTutorialLevelCircle = false;
		isTutorialLevelSpeed = false;
		isTutorialLevelHP = false;
		isTutorialTouch = false;
	}

	/// <summary>
	/// Keeps an id that is already set. Otherwise it reads PlayerPrefs "id", and if that is empty
	/// too, it generates and stores a new 10-character id so later sessions reuse it.
	/// </summary>
	public void GetOrRandomUserId() {
		if (string.IsNullOrEmpty(id)) {
			id = PlayerPrefs.GetString("id", string.Empty);
			if (string.IsNullOrEmpty(id)) {
				id = PopupSystem.RandomString(10);
				PlayerPrefs.SetString("id", id);
			}
		}
	}

	/// <summary>
	/// Maps the win percentage to a level from 1 to 5 in 20-point bands, with inclusive upper
	/// bounds. For example, 3 wins and 2 losses give 60, which returns 3; 61 returns 4; no games
	/// gives 0, which returns 1.
	/// </summary>
	public int RecalculateEXP() {
		float winPercentage = WinPercentage;
		if (winPercentage <= 20) return 1;
		else if (winPercentage <= 40) return 2;
		else if (winPercentage <= 60) return 3;
		else if (winPercentage <= 80) return 4;
		else return 5;
	}

	/// <summary>
	/// Maps the runtime platform to the label stored in myData.os. Windows and WebGL report PC, the
	/// macOS editor and player report OS, and any other platform falls back to Android.
	/// </summary>
	private string OsName {
		get {
			switch (Application.platform) {
			case RuntimePlatform.Android: return "Android";
			case RuntimePlatform.IPhonePlayer: return "iOS";
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WebGLPlayer:
				return "PC";
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer: return "OS";
			default: return "Android";
			}
		}
	}

	/// <summary>
	/// True once the best score reaches minBestScore, including a tie.
	/// </summary>
	public bool IsNewRankScoreGotten {
		get {
			if (myData.bestScore >= minBestScore) return true;
			return false;
		}
	}

	/// <summary>
	/// A rank user needs both a non-empty userId and an active Facebook login.
	/// </summary>
	public bool IsValideRankUser {
		get {
			return (!string.IsNullOrEmpty(myData.userId) && FB.IsLoggedIn);
		}
	}

	/// <summary>
	/// Sends the device id, nickname, user id and best score to AlriRelDatabase, with the fourth
	/// argument passed empty.
	/// </summary>
	public void AddOrUpdateNormalUser() {
		AlriRelDatabase.Instance.AddOrUpdateNormalUser(id, myData.nickname,
		myData.userId, string.Empty, myData.bestScore);
	}

	/// <summary>
	/// Same data as AddOrUpdateNormalUser, sent through the top-user call, which receives callback.
	/// </summary>
	public void AddOrUpdateTopUser(System.Action callback) {
		AlriRelDatabase.Instance.AddOrUpdateTopUser(id, myData.nickname,
											myData.userId, string.Empty, myData.bestScore, callback);
	}

	#region Popup Process
	/// <summary>
	/// Sets score to 0 and power to 1 directly, then calls UpdatePower and UpdateScore with 0 and
	/// localUpdate true so the labels refresh without score or power events. Each call creates a
	/// new CountUpClock that feeds UpdateClock, resets the player's own and the opponent's HUD
	/// values, and ends by starting the pre-game countdown.
	/// </summary>
	public void ResetAllParameter()
    {
        myData.score = 0;
        myData.power = 1;
        UpdatePower(0, true);
		UpdateScore(0, true);

		countUpClock = CountUpClock.CreateClockInstance();
		countUpClock.StartClock(UpdateClock);

		UpdateBonus(BonusType.None);
		UpdateHp(Player.START_HP, true);

		UpdateOptScore(0);
		UpdateOptHp(Player.START_HP);
		UpdateOptPower(1);
		UpdateOptBonus(BonusType.None);

        CountDownStartGame();
	}

	public void ShowMessage(string message, System.Action callback) {
		CheckActivePopup(systemPopup);
		systemPopup.ShowInfo("System", message, callback);
	}

	public void ShowMessage(string message) {
		CheckActivePopup(systemPopup);
		systemPopup.ShowInfo("System", message, null);
	}

	/// <summary>
	/// An empty message is replaced by the default text; a null message throws on Equals.
	/// </summary>
	public void ShowLoading(string message) {
		CheckActivePopup(loader);
		loader.Show(message.Equals(string.Empty) ? "Please wait..." : message);
	}

	public void ShowLoading(string message, System.Action onForceHideCallback) {
		CheckActivePopup(loader);
		loader.Show(message.Equals(string.Empty) ? "Please wait..." : message, onForceHideCallback);
	}

	/// <summary>
	/// Hides the loader but leaves activePopup pointing at it.
	/// </summary>
	public void HideLoading() {
		loader.Hide();
	}

    /// <summary>
    /// Hides the countdown label first, then deactivates the previous popup unless it is the one
    /// being shown again, and records the new popup. A popup closed some other way stays recorded
    /// here until it is replaced.
    /// </summary>
    void CheckActivePopup(MonoBehaviour newPopup) {

        HideCountDown();
        if (activePopup != null && activePopup != newPopup) {
			activePopup.gameObject.SetActive(false);
		}
		activePopup = newPopup;
	}

	public void ShowPause() {
        CheckActivePopup(pausePopup);
        pausePopup.Show();
	}

    /// <summary>
    /// Ignored outside the game scene. The clock is paused before GetFinalPauseTime is read, so the
    /// time passed to the popup is taken after the clock stops.
    /// </summary>
    public void ShowEndlessEndGame(int bestScore) {
		if (!IsGameScene()) {
            return;
		}
		
        CheckActivePopup(endlessEndgamePopup);
		PauseClock();
		
		string pauseTime = countUpClock.GetFinalPauseTime();
        endlessEndgamePopup.Show(myData.score, bestScore, pauseTime);
	}

	public void ReShowEndlessEndGame() {
        if (!IsGameScene()) {
            return;
		}

		CheckActivePopup(endlessEndgamePopup);
		endlessEndgamePopup.ReShow();
	}

	/// <summary>
	/// Reads through Instance, so it checks the singleton's currentScene even when called on
	/// another PopupSystem object.
	/// </summary>
	public bool IsGameScene() {
		return Instance.currentScene == SceneName.Game;
	}

    /// <summary>
    /// Also stops the player firing before the final time is read; both scores come from the
    /// caller, not from myData.
    /// </summary>
    public void ShowPvPEndGame(int yourScore, int optScore, string optTime) {

        if (!IsGameScene()) {
            return;
		} 
		
        CheckActivePopup(pvpEndgamePopup);

		PauseClock();
        Player.Instance.StopFireEndGame();

        string pauseTime = countUpClock.GetFinalPauseTime();
        pvpEndgamePopup.Show(pauseTime, yourScore, optTime, optScore);
	}

	/// <summary>
	/// callback is invoked without a null check, so it must be supplied.
	/// </summary>
	public void ShowQuestionMessage(string message, System.Action<bool> callback) {
		CheckActivePopup(systemPopup);
        systemPopup.Show("System", message, (bool yes) =>
		{
            callback.Invoke(yes);
        });
	}

	public void ShowRate(System.Action callback) {
		CheckActivePopup(ratePopup);
		ratePopup.Show(callback);
	}

	public void ShowInput(bool clearOldInput, string content, System.Action<string> callback) {
		CheckActivePopup(inputPopup);
		inputPopup.Show(clearOldInput, content, callback);
	}

	public void ShowInput(bool clearOldInput, System.Action<string> callback) {
		CheckActivePopup(inputPopup);
        inputPopup.Show(clearOldInput, string.Empty, callback);
	}

	public void ShowLeaderBoard() {
        CheckActivePopup(leaderBoardPopup);
        leaderBoardPopup.Show();
	}

	/// <summary>
	/// Formats the session length from the start time set in Awake; for example, 3725 seconds gives
	/// 01h:02m:05s, and TimeSpan.Hours wraps at 24. On either answer the native ad is destroyed. On
	/// yes, the survey is shown once when the network is available, with SurveyDone saved before
	/// showing it; otherwise an indicator appears and the app quits after 2 seconds.
	/// </summary>
	public void ShowQuit() {
        float runningTime = Time.realtimeSinceStartup - sessionTimeStart;
		System.TimeSpan t = System.TimeSpan.FromSeconds(runningTime);

		string sessionTime = string.Format("{0:D2}h:{1:D2}m:{2:D2}s",
										t.Hours,
										t.Minutes,
										t.Seconds);

		CheckActivePopup(systemPopup);
        systemPopup.Show("Quit game", "Are you sure to quit the game?", (bool yes) =>
		{
			AdmobNativeLoader.Instance.HideWithDestroy();

            if (yes)
            {
                if (AdHandler.IsNetworkAvailable && !GamePrefrence.GetBool(PreKey.SurveyDone, false))
				{
					GamePrefrence.SetBool(PreKey.SurveyDone, true);
					CheckActivePopup(surveyPopup);
                    surveyPopup.Show(sessionTime);
				}
				else
				{
					Util.ShowIndicator();
					StartCoroutine(Util.IDelayForSecond(2, () =>
					{
						Application.Quit();
					}));
				}
            }
        });
	}

    public void ShowFeedback(System.Action<bool> callback)
    {
        CheckActivePopup(feedbackPopup);
        feedbackPopup.Show(callback);
    }

	#endregion

	#region Some Function Shared Between The Both Mode

	/// <summary>
	/// Rounds a 1-based level down to the first level of its group of four using integer division;
	/// levels 1 to 4 give 1, and level 7 gives (6/4)*4+1 = 5.
	/// </summary>
	public static int GetCheckPoint(int currentLevel) {
		return ((currentLevel - 1) / 4) * 4 + 1;
	}

	/// <summary>
	/// Picks the normal or PvP tween set by gameMode, overwrites each tween's delay and duration,
	/// and plays it forward; HideHUD plays the set chosen by the same test in reverse.
	/// </summary>
	public void ShowHUD(float delay, float duration) {
        UITweener[] tweens = gameMode == GameMode.Noraml ? hudTweens : pvpHUDTweens;
        for (int i = 0; i < tweens.Length; i++) {
            tweens[i].delay = delay;
            tweens[i].duration = duration;
            tweens[i].PlayForward();
        }
	}
    
	public void HideHUD(float delay, float duration) {
        UITweener[] tweens = gameMode == GameMode.Noraml ? hudTweens : pvpHUDTweens;
		for (int i = 0; i < tweens.Length; i++) {
			tweens[i].delay = delay;
			tweens[i].duration = duration;
			tweens[i].PlayReverse();
		}
	}

	/// <summary>
	/// Adds addPower to myData.power and shows it as X followed by the value, so power 2 plus 1
	/// shows X3. In PvP the event is raised only when localUpdate is false, which lets a reset
	/// refresh the label without notifying the opponent.
	/// </summary>
	public void UpdatePower(int addPower, bool localUpdate) {
		myData.power += addPower;

		if (gameMode == GameMode.Noraml)
		{
			power.text = string.Format("X{0}", myData.power);
		}
		else
		{
			if (!localUpdate)
				PhotonManager.Instance.RaiseEvent(GEventCode.POWER_CHANGE);

			pvpPower.text = string.Format("X{0}", myData.power);
		}

	}

	/// <summary>
	/// Follows the same pattern as UpdatePower for score; normal mode never raises an event.
	/// </summary>
	public void UpdateScore(int addScore, bool localUpdate) {
		myData.score += addScore;

		if (gameMode == GameMode.Noraml)
		{
			score.text = string.Format("{0}", myData.score);
		}
		else
		{
			if (!localUpdate)
				PhotonManager.Instance.RaiseEvent(GEventCode.SCORE_CHANGE);

			pvpScore.text = string.Format("{0}", myData.score);
		}

    }

    /// <summary>
    /// myData.hp is stored only for non-local PvP updates, while the PvP HP label is updated in
    /// every case, normal mode included.
    /// </summary>
    public void UpdateHp(int hp, bool localUpdate)
    {
		if (!localUpdate && gameMode == GameMode.PvP)
		{
			myData.hp = hp;
			PhotonManager.Instance.RaiseEvent(GEventCode.HP_CHANGE);
		}
        pvpHp.text = string.Format("{0}", hp);
    }

    /// <summary>
    /// Unlike the other updates, PvP mode always stores and raises a bonus change, since there is
    /// no localUpdate flag.
    /// </summary>
    public void UpdateBonus(BonusType bonusType)
    {
		if (gameMode == GameMode.PvP)
		{
            myData.bonusType = bonusType;
			PhotonManager.Instance.RaiseEvent(GEventCode.BONUS_CHANGE);
		}

        pvpBonus.spriteName = Bonus.GetBonusSprite(bonusType);
    }

    /// <summary>
    /// Opponent values are display-only: they are not stored in myData and raise no events.
    /// </summary>
    public void UpdateOptScore(int score)
    {
        pvpOptScore.text = string.Format("{0}", score);
    }

    public void UpdateOptPower(int power)
    {
        pvpOptPower.text = string.Format("X{0}", power);
    }

    public void UpdateOptHp(int hp)
    {
        pvpOptHp.text = string.Format("{0}", hp);
    }

    public void UpdateOptBonus(BonusType bonusType)
    {
        pvpOptBonus.spriteName = Bonus.GetBonusSprite(bonusType);
    }

	/// <summary>
	/// Callback given to CountUpClock in ResetAllParameter; it writes the formatted time to the
	/// clock label of the current mode.
	/// </summary>
	public void UpdateClock(string data) {
        if (gameMode == GameMode.Noraml)
        {
            clock.text = data;
        }
        else
        {
            pvpClock.text = data;
        }
	}

    /// <summary>
    /// countUpClock is created only by ResetAllParameter, so pausing and resuming depend on that
    /// having run.
    /// </summary>
    public void PauseClock() {
		countUpClock.Pause();
    }

	public void ResumeClock() {
		countUpClock.Resume();
	}

	public void OnPausePress()
	{
		SoundManager.Instance.PlaySfx("click");
		ShowPause();
	}

	public void ShowMessage(string message, System.Action<bool> callback)
	{
		CheckActivePopup(systemPopup);
        systemPopup.Show("System", message, callback);
	}

	public void ShowShop(System.Action<string> callback) {
		
	}

    /// <summary>
    /// Freezes gameplay with timeScale 0 and shows one less than each value reported by
    /// CountDownNumber. At value 0 it hides the label, restores time, fires the weapon, readies the
    /// spawner and resumes the clock. Leaving the game scene mid-count hides the label and restores
    /// timeScale.
    /// </summary>
    public void CountDownAfterSaveMe()
    {
        if (!IsGameScene())
        {
            return;
        }

        Time.timeScale = 0;

        countdown.text = "3";
        countdown.gameObject.SetActive(true);
        if (countDownNumber == null)
        {
            countDownNumber = CountDownNumber.CreateClockInstance(true);
            countDownNumber.transform.parent = transform;
        }
        countDownNumber.StartCount(0.5f, 4, (int value) =>
        {
            if (!IsGameScene())
            {
                countdown.gameObject.SetActive(false);
                Time.timeScale = 1;
                return;
            }
            SoundManager.Instance.PlaySfx("click");
            countdown.text = string.Format("{0}", value - 1);
            if (value == 0)
            {
                countdown.gameObject.SetActive(false);
                Time.timeScale = 1;
                Player.Instance.randomRayWeapon.Fire();
                CircleSpawner.Instance.OnReady();
                ResumeClock();
            }
        });
    }

    /// <summary>
    /// Exposes the shared countDownNumber, which is null until some countdown has run.
    /// </summary>
    public CountDownNumber CounDownStartGame {
        get {
            return countDownNumber;
        }
    }
    /// <summary>
    /// Pauses time and stops music. Normally the count shows Ready! with a sound at value 1, calls
    /// EnableGame at 0 and plays clicks for other values. While isTutorialTouch is set, no count
    /// runs and only the drag hand appears, leaving timeScale at 0.
    /// </summary>
    public void CountDownStartGame() {
		if (!IsGameScene()) {
			return;
		}

        Time.timeScale = 0;

    SoundManager.Instance.StopMusic();
    if (!Instance.isTutorialTouch) { 
			countdown.text = "3";
			countdown.gameObject.SetActive(true);
			if (countDownNumber == null) {
                countDownNumber = CountDownNumber.CreateClockInstance(true);
                countDownNumber.transform.parent = transform;
			}
			countDownNumber.StartCount(0.5f, 4, (int value) => {
				if (!IsGameScene()) {
					countdown.gameObject.SetActive(false);
					Time.timeScale = 1;
					return;
				}
					countdown.text = string.Format("{0}", value - 1);
					if (value == 1) {
						countdown.text = "Ready!";
              SoundManager.Instance.PlaySfx("explosion_enemy");
					}
					else if (value == 0) {
              EnableGame();
					}
        else
        {
            SoundManager.Instance.PlaySfx("click");
        }
			});
		} else {
			ShowDragHand();
		}
        
    }
    /// <summary>
    /// Restores normal time and picks one of the four tracks, since integer Random.Range excludes
    /// its upper bound. It then starts the weapon and spawner and resumes the clock.
    /// </summary>
    public void EnableGame()
    {
        string[] collection = { "music_1", "music_2", "music_3", "music_4" };
        SoundManager.Instance.PlayMusic(collection[UnityEngine.Random.Range(0, collection.Length)]);
        countdown.gameObject.SetActive(false);
        Time.timeScale = 1;
        Player.Instance.randomRayWeapon.Fire();
        CircleSpawner.Instance.OnReady();
        ResumeClock();
        
    }
    /// <summary>
    /// Runs a 30-step count at one-second intervals without changing timeScale. When optOver is
    /// true, each tick calls CheckWinSoon, which ends the match early once the player's own score
    /// leads; otherwise the result is produced at value 1. With optOver false, the label is only
    /// hidden at the end.
    /// </summary>
    public void CountDownEndPvPMatch(bool optOver) {
		if (!IsGameScene()) {
			return;
		}

		countdown.text = "30";
		countdown.gameObject.SetActive(true);
		if (countDownNumber == null) {
			countDownNumber = CountDownNumber.CreateClockInstance(true);
			countDownNumber.transform.parent = transform;
		}
		countDownNumber.StartCount(1f, 30, (int value) => {
			if (!IsGameScene()) {
				countdown.gameObject.SetActive(false);
				Time.timeScale = 1;
				return;
			}

			if (optOver && CheckWinSoon()) {
				countDownNumber.StopCount();
				countdown.gameObject.SetActive(false);
			}

			countdown.text = string.Format("{0}", value - 1);

			if (value == 1) {
				countdown.gameObject.SetActive(false);
				if (optOver) {
					PvPEndMatchResult();
				}
			}
		});

	}

	/// <summary>
	/// Ends the match as a side effect when the player's own score is strictly greater than the
	/// opponent's; a tie keeps the count running.
	/// </summary>
	bool CheckWinSoon() {
		if (Instance.Score > GameManager.Instance.OptScore) {
			PvPEndMatchResult();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Stops data sending, spawning and firing, sends the result through GameManager, then shows
	/// the end popup with the player's own score and the opponent's score and time.
	/// </summary>
	public void PvPEndMatchResult() {
		LevelDataHandler.Instance.StopSendData();
		CircleSpawner.Instance.StopSpawn();
		Player.Instance.StopFireEndGame();
		GameManager.Instance.SendPvPEndgameResult();

		ShowPvPEndGame(myData.score, GameManager.Instance.OptScore, GameManager.Instance.OptTime);
	}

	public void HideCountDown() {
		countdown.gameObject.SetActive(false);
	}

    public int Power
    {
        get
        {
            return myData.power;
        }
    }

    public int Score
    {
        get
        {
            return myData.score;
        }
    }

    public int BestScore
    {
        get
        {
            return myData.bestScore;
        }
        set
        {
            myData.bestScore = value;
        }
    }

    /// <summary>
    /// Reading this has a side effect. When the best score exceeds lastBestScore, it copies it over
    /// and returns true, so a second read returns false until the best score rises again.
    /// </summary>
    public bool BestScoreChange
    {
        get
        {
            if (myData.bestScore > myData.lastBestScore)
            {
                myData.lastBestScore = myData.bestScore;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Saves wins, losses and best score, the values Init reads back on the next start.
    /// </summary>
    public void SaveReferenceOnQuit()
    {
        GamePrefrence.SetInt(PreKey.PvPWin, myData.win);
        GamePrefrence.SetInt(PreKey.PvPLose, myData.lose);
        GamePrefrence.SetInt(PreKey.BestScore, BestScore);
    }

	/// <summary>
	/// Wins as a percentage of all games, rounded up, with no games giving 0; for example, 1 win
	/// and 2 losses give 33.33, which becomes 34.
	/// </summary>
	public int WinPercentage {
		get {
			float rate = 0f;
			if (myData.win == 0 && myData.lose == 0)
			{
				rate = 0f;
			}
			else
			{
				rate = myData.win * 100f / (myData.win + myData.lose);
			}
			return Mathf.CeilToInt(rate);
		}
	}

	#endregion

	#region TUTORIAL SYSTEM

	public void ShowDragHand() {
		dragHandTutorial.SetActive(true);
	}

	public void HideDragHand() {
		dragHandTutorial.SetActive(false);
	}

	public void ShowClickHand() {
		clickHandTutorial.SetActive(true);
	}

	public void HideClickHand() {
		clickHandTutorial.SetActive(false);
	}

	#endregion

	public string OS {
		get {
			return myData.os;
		}
	}

	public int ExP {
		get {
			return myData.exp;
		}
	}

	/// <summary>
	/// Passes Const.AD_NOT_SHOW_DURATION as the first argument, where ShowAd passes 0.
	/// </summary>
	public void ChecToShowAd() {
		if (!removeAds) {
			AdHandler.Instance.ShowAd(Const.AD_NOT_SHOW_DURATION, Const.ADMOB_SHOW_CYCLE);
		} 
	}

	public void ShowAd() {
		if (!removeAds) {
			AdHandler.Instance.ShowAd(0, Const.ADMOB_SHOW_CYCLE);
		}
	}

	/// <summary>
	/// Shows an ad only when at least minDuration real seconds have passed since the last ad from
	/// this method; the time is recorded before the ad call.
	/// </summary>
	public void ChecToShowAdByTime(float minDuration) {
		if (!removeAds) {
			if (Time.realtimeSinceStartup - lastShowAdTime >= minDuration) {
				lastShowAdTime = Time.realtimeSinceStartup;
                AdHandler.Instance.ShowAd(0, Const.ADMOB_SHOW_CYCLE, true);
			}
		} 
	}

	public void PreloadAd() {
		if (!Instance.removeAds) {
			AdHandler.Instance.PreloadAd();
		}
	}

	public void ShowSharePopup()
	{
		CheckActivePopup(sharePopup);
        sharePopup.Show();
	}

    /// <summary>
    /// Ignored outside the game scene, so callback is never invoked there.
    /// </summary>
    public void ShowSaveMeTimer(System.Action<bool> callback)
    {
        if (!IsGameScene())
        {
            return;
        }

        CheckActivePopup(savePopup);
        savePopup.Show(callback);
    }
}

/*
 * Runs the PvP mode menu: quick play, create a friend room, join a friend room by code, or go back
 * Home. Joining passes the typed code to Photon and shows a ten-second loading countdown. When the
 * other player's level data arrives, it is stored, GAME_READY is sent back, and the Game scene
 * loads. Failed joins and empty codes lead back to the code input.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class PvPMode : Photon.PunBehaviour
{
    /// <summary>
    /// Created on first use and reused, so later join attempts restart the same clock instead of
    /// adding new ones.
    /// </summary>
    private CountDownNumber mCountDownNumber;

    /// <summary>
    /// The scene switch waits 0.2 s after the sound starts.
    /// </summary>
    public void QuickPlayClick() {
        SoundManager.Instance.PlaySfx("explosion_enemy");

        DOTween.Sequence()
            .AppendInterval(0.2f)
            .AppendCallback(() =>
            {
				SceneManager.LoadScene("QuickPlay");
            });
    }

    /// <summary>
    /// The subscription is paired with the removal in OnDisable, so a disabled menu never reacts to
    /// level data.
    /// </summary>
    void OnEnable()
    {
        PhotonManager.Instance.OnReceiviedLevelData += OnReceiviedData;
    }

    void OnDisable()
    {
        PhotonManager.Instance.OnReceiviedLevelData -= OnReceiviedData;
    }

	void Start () {
        PopupSystem.Instance.currentScene = SceneName.Mode;
        PopupSystem.Instance.HideHUD(0f, 0.5f);

        AlriRelAnalytic.SetCurrentScene(SceneName.Mode);
        AlriRelAnalytic.LogEvent(GameEvent.mode_scene);
	}

    public void CreatRoomClick()
	{
        SoundManager.Instance.PlaySfx("click");
        AlriRelAnalytic.LogEvent(GameEvent.mode_scene_click_create_room);

        Util.ShowIndicator();

		DOTween.Sequence()
			.AppendInterval(0.2f)
			.AppendCallback(() =>
			{
				SceneManager.LoadScene("Friend");
			});
	}

	/// <summary>
	/// Asks for the code; the answer goes to CheckRoomCode.
	/// </summary>
	public void JoinRoomClick() {
        SoundManager.Instance.PlaySfx("click");
        AlriRelAnalytic.LogEvent(GameEvent.mode_scene_click_join_room);

		PopupSystem.Instance.ShowInput(true, "Friend's Room Code", (string inputStr) => {
            CheckRoomCode(inputStr);
        });
	}

    /// <summary>
    /// Null or empty input asks whether to try again. Answering no just closes the question. Any
    /// other text is tried as a room name.
    /// </summary>
    private void CheckRoomCode(string inputStr)
    {
        if (string.IsNullOrEmpty(inputStr))
        {
            PopupSystem.Instance.ShowQuestionMessage("You must enter Room code to join. Continue?", (yes) =>
            {
                if (yes)
                {
                    // Re-prompts through the same method, so the empty-input check applies to
                    // every attempt.
                    PopupSystem.Instance.ShowInput(false, (str) =>
                    {
                        CheckRoomCode(str);
                    });
                }
            });
        }
        else
        {
            // The result comes back later: OnPhotonJoinRoomFailed on failure, or OnReceiviedData
            // once the other player sends level data.
            PhotonManager.Instance.JoinRoom(inputStr);

			// Cancelling the loading popup leaves the room, so a pending join can be abandoned.
			PopupSystem.Instance.ShowLoading(string.Empty, () => {
				PhotonManager.Instance.LeaveRoom();
			});

            if (mCountDownNumber == null) {
				mCountDownNumber = CountDownNumber.CreateClockInstance(false);
			}
            // Ten one-second ticks. On the final tick (value 0) only the loading popup is hidden;
            // no other timeout step runs here.
            mCountDownNumber.StartCount(1f, 10, delegate (int value) {
				if (value == 0)
				{
					PopupSystem.Instance.HideLoading();
				}
				else
				{
					PopupSystem.Instance.ShowLoading(string.Format("Waiting for {0} seconds ...", value));
				}

			});

            
        }
    }

	/// <summary>
	/// Stops the pending countdown so its later ticks cannot bring the loading popup back over the
	/// retry question.
	/// </summary>
	public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
        if(mCountDownNumber != null) {
            mCountDownNumber.StopCount();
        }

		PopupSystem.Instance.HideLoading();

        PopupSystem.Instance.ShowQuestionMessage("Join room failed. Please check your room code!", (yes) => {
             if (yes)
             {
                 PopupSystem.Instance.ShowInput(false, (inputStr) =>
                 {
                     CheckRoomCode(inputStr);
                 });
             }
		});
	}

    /// <summary>
    /// Level data arriving means the join worked, so the countdown and loading are cleared first.
    /// </summary>
    private void OnReceiviedData(string data)
	{
        if (mCountDownNumber != null)
        {
            mCountDownNumber.StopCount();
        }

        PopupSystem.Instance.HideLoading();

        // The data is stored before GAME_READY is raised and the scene is loaded, so the Game
        // scene starts with this level.
        LevelDataHandler.Instance.SetLevelData(data);
        PhotonManager.Instance.RaiseEvent(GEventCode.GAME_READY);
		LoadPvPGamePlay();
    }

    private void LoadPvPGamePlay()
    {
        Util.ShowIndicator();

        DOTween.Sequence()
            .AppendInterval(0.2f)
            .AppendCallback(() =>
            {
				SceneManager.LoadScene("Game");
            });
    }

    public void OnBackClick()
    {
        AlriRelAnalytic.LogEvent(GameEvent.mode_scene_click_back);
        SoundManager.Instance.PlaySfx("click");

        Util.ShowIndicator();

        DOTween.Sequence()
            .AppendInterval(0.2f)
        	.AppendCallback(() =>
			{
 				SceneManager.LoadScene("Home");
            });
    }

    /// <summary>
    /// Escape loads Home straight away, without the indicator or the 0.2 s delay that OnBackClick
    /// uses.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
			SceneManager.LoadScene("Home");    
        }
    }
}

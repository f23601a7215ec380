/*
 * Runs the "create room" screen for playing with a friend. It reuses the PvPQuickPlay matchmaking
 * screen, but creates a room named by a random five-digit code that the friend types in. A
 * five-minute clock runs while waiting. If room creation fails, the player can retry with a new
 * code. On timeout or leave, the player goes back to the Mode scene.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PvPFriendPlay : PvPQuickPlay {
    #region Public And Protected Attributes

    public UILabel roomCode;

    /// <summary>
    /// A single static generator shared by all calls, so codes made one after another come from one
    /// sequence.
    /// </summary>
    private static System.Random random = new System.Random();
    private string roomName;

    #endregion

    #region Event Handles

    /// <summary>
    /// Order matters here: the code is generated before CreateRoom so that the room name and the
    /// label show the same value.
    /// </summary>
    private void Start() {
        PopupSystem.Instance.currentScene = SceneName.Friend;

        UpdateMyInfo();
        RandomRoomCode();
        StartClock(5, 0);
        // The room is created with the random code as its name and a limit of two players.
        PhotonManager.Instance.CreateRoom(roomName, false, 2);

        PopupSystem.Instance.HideHUD(0f, 0.5f);

        AlriRelAnalytic.SetCurrentScene(SceneName.Friend);
        AlriRelAnalytic.LogEvent(GameEvent.friend_scene);

        AdmobBannerLoader.Instance.ShowAd();
    }

    #endregion

    #region Protected And Inherited

    /// <summary>
    /// Retry happens only after the player dismisses the message. It makes a fresh code, updates
    /// the label, restarts the five-minute clock and creates the room again.
    /// </summary>
    public override void OnPhotonCreateRoomFailed(object[] codeAndMsg) {
        PopupSystem.Instance.ShowMessage("Create room failed!, Please Try again!", delegate () {
            RandomRoomCode();
            UpdateRoomCode(roomName);
            StartClock(5, 0);
            PhotonManager.Instance.CreateRoom(roomName, false, 2);
        });

        // Logs each element of the failure array on its own line.
        for (int i = 0; i < codeAndMsg.Length; i++) {
            Debug.Log("Reason: " + codeAndMsg[i]);
        }
    }

    /// <summary>
    /// The creator joins its own room too; the base class shows success once the friend is in.
    /// </summary>
    public override void OnJoinedRoom() {
        base.OnJoinedRoom();
    }

    #endregion

    #region Public Function

    public void OnLeaveRoomClick() {
        SoundManager.Instance.PlaySfx("click");
        PhotonManager.Instance.LeaveRoom();
        AlriRelAnalytic.LogEvent(GameEvent.friend_scene_click_leave_room);
        BackToPvpMode();
    }

    public void UpdateRoomCode(string roomcode) {
        roomCode.text = roomcode;
    }

    /// <summary>
    /// Keeps roomName and the label in step. Any new code must go through here, or the label shows
    /// a stale code.
    /// </summary>
    public void RandomRoomCode() {
        roomName = RandomString(5);
        UpdateRoomCode(roomName);
    }

    /// <summary>
    /// Unlike the base timeout, this does not offer a search-again button. It leaves the room and
    /// returns to the Mode scene once the message is closed.
    /// </summary>
    public override void OnTimeOut() {
        AlriRelAnalytic.LogEvent(GameEvent.friend_scene_wait_timeout);
        PopupSystem.Instance.ShowMessage("Waiting time out...!", delegate () {
            BackToPvpMode();
        });
        PhotonManager.Instance.LeaveRoom();
    }

    #endregion

    #region Private And Helper Function

    /// <summary>
    /// Picks each character from the ten digits, so length 5 gives codes such as "40721". Leading
    /// zeros are kept because the result is a string.
    /// </summary>
    public static string RandomString(int length) {
        return new string(Enumerable.Repeat("0123456789", length).Select(s => s[random.Next(s.Length)]).ToArray());
    }

    /// <summary>
    /// Escape works only while the back button is showing. The base class hides that button once a
    /// match is found, which blocks leaving at that point.
    /// </summary>
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if(backButton.activeSelf) {
                BackToPvpMode();               
            }
        }
    }

    #endregion
}

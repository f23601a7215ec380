/*
 * Connects to Photon as soon as the component wakes and listens for events until it is destroyed.
 * Every room call first pushes the local profile into the player's custom properties, so the
 * opponent can read it once both are in the room. A random join and JoinOrCreateRoom given the
 * same EXP meet because the created room lists "exp" for the lobby. RaiseEvent(code) picks the
 * payload for each code, and OnEvent turns each payload back into its type before handing it on.
 */
using System;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Persistent singleton over PhotonNetwork. Rooms are matched by EXP, the local profile rides on the
/// player's custom properties, and each match event carries the matching value from myData. Events
/// from the opponent are handed on: level data and game-ready to subscribers, score, power, hp and
/// bonus to PopupSystem, and the match flow to GameManager.
/// </summary>
public class PhotonManager : Photon.PunBehaviour
{
    public const string GAME_VERSION = "1.0";

    /// <summary>
    /// Raised with the level string exactly as received, which is the form LevelGenerator.ParseData
    /// reads.
    /// </summary>
    public event Action<string> OnReceiviedLevelData;
    public event Action<object> OnGameReadyEvent;

    private static PhotonManager mInstance;

    public static PhotonManager Instance
    {
        get
        {
            // An instance already in the scene is used first; only one made here is marked
            // DontDestroyOnLoad.
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<PhotonManager>();
                if (mInstance == null)
                {
                    GameObject go = new GameObject("[PhotonManager]");
                    DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<PhotonManager>();
                }
            }
            return mInstance;
        }
    }

    private void Awake()
    {
        // Any PhotonManager that wakes replaces the stored instance, and each one subscribes and
        // connects on its own.
        mInstance = this;
        PhotonNetwork.OnEventCall += OnEvent;
        PhotonNetwork.ConnectUsingSettings(GAME_VERSION);
    }

    private void OnDestroy()
    {
        // OnEventCall is static, so without this a destroyed component would still be called.
        PhotonNetwork.OnEventCall -= OnEvent;
    }

    public void JoinRandomRoom(int exp, int maxPlayers)
    {
        UpdateMyProperties();
        // Only rooms whose "exp" property equals exp match: a player at 120 finds only rooms made
        // with 120. The byte cast keeps only the low byte, so 256 becomes 0.
        PhotonNetwork.JoinRandomRoom(new Hashtable { { "exp", exp } }, (byte)maxPlayers);
    }

    /// <summary>
    /// Opens this player's own room of that EXP, where a random join of the same EXP finds it.
    /// </summary>
    public void JoinOrCreateRoom(int exp, int maxPlayers)
    {
        UpdateMyProperties();
        RoomOptions options = new RoomOptions();
        options.MaxPlayers = (byte)maxPlayers;
        options.IsVisible = true;
        options.CustomRoomProperties = new Hashtable { { "exp", exp } };
        // Without listing "exp" for the lobby, the random-join filter could not see the property.
        options.CustomRoomPropertiesForLobby = new[] { "exp" };
        // The name joins the EXP and this player's id with "_", so EXP 120 always gives this
        // player the same room, which is rejoined rather than made twice.
        PhotonNetwork.JoinOrCreateRoom(string.Format("{0}_{1}", exp, PopupSystem.Instance.id), options, TypedLobby.Default);
    }

    public void CreateRoom(string roomName, bool isVisible, int maxPlayers)
    {
        UpdateMyProperties();
        RoomOptions options = new RoomOptions();
        options.MaxPlayers = (byte)maxPlayers;
        options.IsVisible = isVisible;
        PhotonNetwork.CreateRoom(roomName, options, TypedLobby.Default);
    }

    public void JoinRoom(string roomName)
    {
        UpdateMyProperties();
        PhotonNetwork.JoinRoom(roomName);
    }

    public void LeaveRoom()
    {
        // Leaving while not in a room does nothing.
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }
    }

    /// <summary>
    /// Called after a match has changed the win and lose counts: the EXP and win rate follow, the
    /// record is kept in the preferences and the opponent-facing properties are refreshed.
    /// </summary>
    public void UpdatePhotonPlayerExp()
    {
        // EXP is recalculated first so that both the saved record and the pushed properties carry
        // the new value.
        PopupSystem.Instance.myData.exp = PopupSystem.Instance.RecalculateEXP();
        PopupSystem.Instance.SaveReferenceOnQuit();
        UpdateMyProperties();
    }

    private void UpdateMyProperties()
    {
        PhotonPlayerData data = PopupSystem.Instance.myData;
        PhotonNetwork.playerName = data.nickname;
        // "win" carries the win percentage, not the win count.
        PhotonNetwork.player.SetCustomProperties(new Hashtable
        {
            { "win", PopupSystem.Instance.WinPercentage },
            { "os", data.os },
            { "nickname", data.nickname },
            { "bestScore", data.bestScore },
            { "userId", data.userId },
            { "exp", data.exp }
        });
    }

    public void RaiseEvent(GEventCode code)
    {
        PhotonPlayerData data = PopupSystem.Instance.myData;
        object content = null;
        // Codes with no case here send null, so their content must go through the two-argument
        // overload.
        switch (code)
        {
            case GEventCode.SCORE_CHANGE:
                content = data.score;
                break;
            case GEventCode.POWER_CHANGE:
                content = data.power;
                break;
            case GEventCode.HP_CHANGE:
                content = data.hp;
                break;
            case GEventCode.BONUS_CHANGE:
                // The enum goes out as an int and is cast back in OnEvent.
                content = (int)data.bonusType;
                break;
            case GEventCode.GAME_READY:
            case GEventCode.REPLAY_REQUEST:
                content = true;
                break;
        }
        RaiseEvent(code, content);
    }

    public void RaiseEvent(GEventCode code, object content)
    {
        // Sent reliably; with default options PUN delivers only to the other players, so OnEvent
        // sees the opponent's events, not this player's.
        PhotonNetwork.RaiseEvent((byte)code, content, true, new RaiseEventOptions());
    }

    private void OnEvent(byte eventCode, object content, int senderId)
    {
        // Null outside a match; score, power, hp and bonus still reach PopupSystem then.
        GameManager game = GameManager.Instance;
        switch ((GEventCode)eventCode)
        {
            case GEventCode.LEVEL_DATA:
                if (OnReceiviedLevelData != null)
                {
                    // The cast throws if the payload is not a string.
                    OnReceiviedLevelData((string)content);
                }
                break;
            case GEventCode.GAME_READY:
                if (OnGameReadyEvent != null)
                {
                    OnGameReadyEvent(content);
                }
                break;
            case GEventCode.SCORE_CHANGE:
                if (game != null)
                {
                    // Convert.ToInt32 accepts the boxed int or any other numeric type the payload
                    // arrives as.
                    game.OptScore = Convert.ToInt32(content);
                }
                PopupSystem.Instance.UpdateOptScore(Convert.ToInt32(content));
                break;
            case GEventCode.POWER_CHANGE:
                PopupSystem.Instance.UpdateOptPower(Convert.ToInt32(content));
                break;
            case GEventCode.HP_CHANGE:
                PopupSystem.Instance.UpdateOptHp(Convert.ToInt32(content));
                break;
            case GEventCode.BONUS_CHANGE:
                PopupSystem.Instance.UpdateOptBonus((BonusType)Convert.ToInt32(content));
                break;
            case GEventCode.PLAYER_DEATH:
                if (game != null)
                {
                    game.OnOptDeath(Convert.ToString(content));
                }
                break;
            case GEventCode.END_GAME:
                if (game != null)
                {
                    game.OnOptEndGame(Convert.ToString(content));
                }
                break;
            case GEventCode.REPLAY_REQUEST:
                if (game != null)
                {
                    game.OnReplayRequestEvent();
                }
                break;
            case GEventCode.REPLAY_RESPONSE:
                if (game != null)
                {
                    game.OnReplayResponseEvent(Convert.ToBoolean(content));
                }
                break;
        }
        // Stamped after every event, including codes the switch ignores, so it records when the
        // opponent was last heard from.
        PopupSystem.Instance.lastOptEventTime = Time.realtimeSinceStartup;
    }
}

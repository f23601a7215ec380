// Stand-in for Photon PUN 1's PhotonNetwork (connect, rooms, events) against an in-process world; not the real SDK.
using ExitGames.Client.Photon;

public static class PhotonNetwork
{
    // Called (on a later frame) for every event the remote peer raises in the local player's room.
    public static EventCallback OnEventCall;

    public static bool inRoom
    {
        get { return PhotonWorld.LocalRoom != null; }
    }

    public static Room room
    {
        get { return PhotonWorld.LocalRoom; }
    }

    public static PhotonPlayer player
    {
        get { return PhotonWorld.LocalPlayer; }
    }

    public static PhotonPlayer[] playerList
    {
        get
        {
            Room current = PhotonWorld.LocalRoom;
            return current == null ? new PhotonPlayer[0] : current.Players.ToArray();
        }
    }

    public static PhotonPlayer[] otherPlayers
    {
        get
        {
            Room current = PhotonWorld.LocalRoom;
            if (current == null)
            {
                return new PhotonPlayer[0];
            }
            return current.Players.FindAll(p => p != PhotonWorld.LocalPlayer).ToArray();
        }
    }

    public static bool isMasterClient
    {
        get
        {
            Room current = PhotonWorld.LocalRoom;
            return current != null && current.Master == PhotonWorld.LocalPlayer;
        }
    }

    public static string playerName
    {
        get { return PhotonWorld.LocalPlayer.NickName; }
        set { PhotonWorld.LocalPlayer.NickName = value; }
    }

    /// <summary>
    /// Sets Connected at once and sends no callback; PUN connects asynchronously and reports it
    /// through callbacks such as OnConnectedToMaster.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (PhotonWorld.Connected)
        {
            UnityEngine.Debug.LogError("PhotonNetwork.ConnectUsingSettings: already connected.");
            return false;
        }
        PhotonWorld.Connected = true;
        return true;
    }

    /// <summary>
    /// Room operations here never check Connected and ignore typedLobby; PUN 1 refuses them with an
    /// error until the client is ready on the master server.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanStartRoomOperation("CreateRoom"))
        {
            return false;
        }
        if (!string.IsNullOrEmpty(roomName) && PhotonWorld.FindRoom(roomName) != null)
        {
            object[] codeAndMsg = { PhotonWorld.GameIdAlreadyExists, "A game with the specified id already exist." };
            PhotonWorld.EnqueueCallback(b => b.OnPhotonCreateRoomFailed(codeAndMsg));
            return true;
        }
        CreateAndJoin(roomName, roomOptions);
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!CanStartRoomOperation("JoinRoom"))
        {
            return false;
        }
        Room target = PhotonWorld.FindRoom(roomName);
        object[] codeAndMsg = PhotonWorld.CheckJoin(target);
        if (codeAndMsg != null)
        {
            PhotonWorld.EnqueueCallback(b => b.OnPhotonJoinRoomFailed(codeAndMsg));
            return true;
        }
        Join(target);
        return true;
    }

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanStartRoomOperation("JoinOrCreateRoom"))
        {
            return false;
        }
        Room target = string.IsNullOrEmpty(roomName) ? null : PhotonWorld.FindRoom(roomName);
        if (target == null)
        {
            CreateAndJoin(roomName, roomOptions);
            return true;
        }
        return JoinRoom(roomName);
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!CanStartRoomOperation("JoinRandomRoom"))
        {
            return false;
        }
        Room target = PhotonWorld.FindRandom(expectedCustomRoomProperties, expectedMaxPlayers);
        if (target == null)
        {
            object[] codeAndMsg = { PhotonWorld.NoRandomMatchFound, "No match found" };
            PhotonWorld.EnqueueCallback(b => b.OnPhotonRandomJoinFailed(codeAndMsg));
            return true;
        }
        Join(target);
        return true;
    }

    /// <summary>
    /// Sends no OnLeftRoom callback, unlike PUN.
    /// </summary>
    public static bool LeaveRoom()
    {
        Room current = PhotonWorld.LocalRoom;
        if (current == null)
        {
            return false;
        }
        PhotonWorld.RemovePlayer(current, PhotonWorld.LocalPlayer);
        PhotonWorld.LocalRoom = null;
        PhotonWorld.LocalPlayer.ID = -1;
        return true;
    }

    // Goes to the other players in the room, i.e. the remote peer if it is there.
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        // sendReliable and options are ignored, so the event only ever reaches the peer, whereas
        // PUN's RaiseEventOptions can also send it back to the raiser.
        Room current = PhotonWorld.LocalRoom;
        if (current == null)
        {
            return false;
        }
        if (PhotonWorld.PeerRoom == current)
        {
            PhotonWorld.Enqueue(() => PhotonRemotePeer.Receive(eventCode, eventContent));
        }
        return true;
    }

    private static bool CanStartRoomOperation(string operation)
    {
        if (PhotonWorld.LocalRoom != null)
        {
            UnityEngine.Debug.LogError("PhotonNetwork." + operation + ": already in a room.");
            return false;
        }
        return true;
    }

    private static void CreateAndJoin(string roomName, RoomOptions options)
    {
        if (options == null)
        {
            options = new RoomOptions();
        }
        Room created = PhotonWorld.CreateRoom(roomName, options.MaxPlayers, options.IsVisible, options.CustomRoomProperties);
        PhotonWorld.LocalPlayer.ID = PhotonWorld.LocalId;
        PhotonWorld.AddPlayer(created, PhotonWorld.LocalPlayer);
        PhotonWorld.LocalRoom = created;
        PhotonWorld.EnqueueCallback(b => b.OnJoinedRoom());
    }

    private static void Join(Room target)
    {
        PhotonWorld.LocalPlayer.ID = PhotonWorld.LocalId;
        PhotonWorld.AddPlayer(target, PhotonWorld.LocalPlayer);
        PhotonWorld.LocalRoom = target;
        PhotonWorld.EnqueueCallback(b => b.OnJoinedRoom());
    }
}

// Stand-in for the Photon Cloud server behind PUN 1: one in-process world of rooms holding the local player and one remote peer,
// with a queue that delivers callbacks and events on a later frame; not the real SDK.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

internal static class PhotonWorld
{
    // Photon's error codes for the operations used here.
    public const short GameIdAlreadyExists = 32766;
    public const short GameFull = 32765;
    public const short NoRandomMatchFound = 32760;
    public const short GameDoesNotExist = 32758;

    /// <summary>
    /// Actor numbers are fixed: the local player is always 1 and the peer 2, in whatever order they
    /// join; Photon numbers actors by the order they enter the room.
    /// </summary>
    public const int LocalId = 1;
    public const int PeerId = 2;

    private struct Pending
    {
        public int QueuedAt;
        public Action Deliver;
    }

    public static readonly List<Room> Rooms = new List<Room>();
    public static readonly PhotonPlayer LocalPlayer = new PhotonPlayer(-1, string.Empty);
    public static readonly PhotonPlayer PeerPlayer = new PhotonPlayer(PeerId, "Peer");
    public static Room LocalRoom;
    public static Room PeerRoom;
    public static bool Connected;

    private static readonly Queue<Pending> queue = new Queue<Pending>();
    private static int framesDone;
    private static int roomCounter;

    static PhotonWorld()
    {
        UnityEngine.EngineLoop.Frame += OnFrame;
    }

    // Delivered at the next Frame event; anything queued while delivering waits for the Frame after that.
    public static void Enqueue(Action deliver)
    {
        Pending pending;
        pending.QueuedAt = framesDone;
        pending.Deliver = deliver;
        queue.Enqueue(pending);
    }

    public static void EnqueueCallback(Action<Photon.PunBehaviour> call)
    {
        Enqueue(() =>
        {
            Photon.PunBehaviour[] targets = UnityEngine.Object.FindObjectsOfType<Photon.PunBehaviour>();
            if (targets == null)
            {
                return;
            }
            foreach (Photon.PunBehaviour target in targets)
            {
                try
                {
                    call(target);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError(e);
                }
            }
        });
    }

    private static void OnFrame()
    {
        framesDone++;
        while (queue.Count > 0 && queue.Peek().QueuedAt < framesDone)
        {
            queue.Dequeue().Deliver();
        }
    }

    public static Room FindRoom(string name)
    {
        foreach (Room room in Rooms)
        {
            if (string.Equals(room.Name, name, StringComparison.Ordinal))
            {
                return room;
            }
        }
        return null;
    }

    public static Room CreateRoom(string name, byte maxPlayers, bool isVisible, Hashtable properties)
    {
        // A room created without a name is called Room1, Room2 and so on, skipping names in use;
        // the Photon server gives such a room a unique generated name instead.
        if (string.IsNullOrEmpty(name))
        {
            do
            {
                roomCounter++;
                name = "Room" + roomCounter;
            }
            while (FindRoom(name) != null);
        }
        Room room = new Room(name, maxPlayers, isVisible, properties);
        Rooms.Add(room);
        return room;
    }

    // Returns null when the room can be joined, else Photon's error code and message.
    public static object[] CheckJoin(Room room)
    {
        if (room == null)
        {
            return new object[] { GameDoesNotExist, "Game does not exist" };
        }
        if (room.IsFull)
        {
            return new object[] { GameFull, "Game full" };
        }
        return null;
    }

    public static Room FindRandom(Hashtable expected, byte expectedMaxPlayers)
    {
        foreach (Room room in Rooms)
        {
            if (!room.IsVisible || room.IsFull)
            {
                continue;
            }
            if (expectedMaxPlayers > 0 && room.MaxPlayers != expectedMaxPlayers)
            {
                continue;
            }
            if (Matches(room.CustomProperties, expected))
            {
                return room;
            }
        }
        return null;
    }

    private static bool Matches(Hashtable properties, Hashtable expected)
    {
        if (expected == null)
        {
            return true;
        }
        foreach (KeyValuePair<object, object> pair in expected)
        {
            if (!properties.ContainsKey(pair.Key) || !object.Equals(properties[pair.Key], pair.Value))
            {
                return false;
            }
        }
        return true;
    }

    public static void AddPlayer(Room room, PhotonPlayer player)
    {
        room.Players.Add(player);
        if (room.Master == null)
        {
            room.Master = player;
        }
    }

    public static void RemovePlayer(Room room, PhotonPlayer player)
    {
        room.Players.Remove(player);
        if (room.Master == player)
        {
            room.Master = room.Players.Count > 0 ? room.Players[0] : null;
        }
        if (room.Players.Count == 0)
        {
            Rooms.Remove(room);
        }
    }

    public static void Reset()
    {
        queue.Clear();
        Rooms.Clear();
        LocalRoom = null;
        PeerRoom = null;
        LocalPlayer.ID = -1;
        Connected = false;
        roomCounter = 0;
        PeerPlayer.customProperties.Clear();
    }
}

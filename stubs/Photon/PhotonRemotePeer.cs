// Stand-in for the other PUN client: one remote peer in the in-process Photon world, driven by a host program or a test; not the real SDK.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public static class PhotonRemotePeer
{
    // Every event the local side raised that reached the peer, in order of arrival.
    public static readonly List<KeyValuePair<byte, object>> ReceivedEvents = new List<KeyValuePair<byte, object>>();

    public static event Action<byte, object> EventReceived;

    public static bool InRoom
    {
        get { return PhotonWorld.PeerRoom != null; }
    }

    public static string RoomName
    {
        get { return PhotonWorld.PeerRoom == null ? null : PhotonWorld.PeerRoom.Name; }
    }

    public static bool CreateRoom(string name, bool isVisible, byte maxPlayers, Hashtable customRoomProperties)
    {
        if (InRoom || (!string.IsNullOrEmpty(name) && PhotonWorld.FindRoom(name) != null))
        {
            return false;
        }
        Room created = PhotonWorld.CreateRoom(name, maxPlayers, isVisible, customRoomProperties);
        Enter(created);
        return true;
    }

    public static bool JoinRoom(string name)
    {
        if (InRoom)
        {
            return false;
        }
        Room target = PhotonWorld.FindRoom(name);
        if (PhotonWorld.CheckJoin(target) != null)
        {
            return false;
        }
        Enter(target);
        return true;
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties)
    {
        if (InRoom)
        {
            return false;
        }
        Room target = PhotonWorld.FindRandom(expectedCustomRoomProperties, 0);
        if (target == null)
        {
            return false;
        }
        Enter(target);
        return true;
    }

    public static void SetProperties(Hashtable props)
    {
        PhotonWorld.PeerPlayer.SetCustomProperties(props);
    }

    // Reaches the local side's PhotonNetwork.OnEventCall on a later frame, if both are in the same room now.
    public static void RaiseEvent(byte code, object content)
    {
        if (PhotonWorld.PeerRoom == null || PhotonWorld.PeerRoom != PhotonWorld.LocalRoom)
        {
            return;
        }
        int senderId = PhotonWorld.PeerPlayer.ID;
        PhotonWorld.Enqueue(() =>
        {
            EventCallback handler = PhotonNetwork.OnEventCall;
            if (handler == null)
            {
                return;
            }
            try
            {
                handler(code, content, senderId);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e);
            }
        });
    }

    public static void LeaveRoom()
    {
        Room current = PhotonWorld.PeerRoom;
        if (current == null)
        {
            return;
        }
        PhotonWorld.RemovePlayer(current, PhotonWorld.PeerPlayer);
        PhotonWorld.PeerRoom = null;
        if (PhotonWorld.LocalRoom == current)
        {
            PhotonPlayer peer = PhotonWorld.PeerPlayer;
            PhotonWorld.EnqueueCallback(b => b.OnPhotonPlayerDisconnected(peer));
        }
    }

    // Clears everything for a fresh start: both sides out of every room, no rooms, nothing queued, no peer properties.
    public static void Reset()
    {
        PhotonWorld.Reset();
        ReceivedEvents.Clear();
    }

    internal static void Receive(byte code, object content)
    {
        ReceivedEvents.Add(new KeyValuePair<byte, object>(code, content));
        Action<byte, object> handler = EventReceived;
        if (handler != null)
        {
            handler(code, content);
        }
    }

    private static void Enter(Room target)
    {
        PhotonWorld.AddPlayer(target, PhotonWorld.PeerPlayer);
        PhotonWorld.PeerRoom = target;
        if (PhotonWorld.LocalRoom == target)
        {
            PhotonPlayer peer = PhotonWorld.PeerPlayer;
            PhotonWorld.EnqueueCallback(b => b.OnPhotonPlayerConnected(peer));
        }
    }
}

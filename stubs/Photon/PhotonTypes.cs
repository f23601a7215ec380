// Stand-in for Photon PUN 1 (classic API) player, room and option types; plain in-process objects, not the real SDK.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    internal PhotonPlayer(int id, string nickName)
    {
        ID = id;
        NickName = nickName;
        customProperties = new Hashtable();
    }

    public int ID { get; internal set; }

    public string NickName { get; set; }

    public Hashtable customProperties { get; private set; }

    // Merges the keys into customProperties; a null value removes the key, as in PUN.
    // Both sides share this object, so the other side sees the change at once.
    public void SetCustomProperties(Hashtable props)
    {
        if (props == null)
        {
            return;
        }
        foreach (KeyValuePair<object, object> pair in props)
        {
            if (pair.Value == null)
            {
                customProperties.Remove(pair.Key);
            }
            else
            {
                customProperties[pair.Key] = pair.Value;
            }
        }
    }

    public override string ToString()
    {
        return "#" + ID + " '" + NickName + "'";
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby = new string[0];
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class Room
{
    internal readonly List<PhotonPlayer> Players = new List<PhotonPlayer>();
    internal PhotonPlayer Master;

    internal Room(string name, byte maxPlayers, bool isVisible, Hashtable customProperties)
    {
        Name = name;
        MaxPlayers = maxPlayers;
        IsVisible = isVisible;
        CustomProperties = new Hashtable();
        if (customProperties != null)
        {
            foreach (KeyValuePair<object, object> pair in customProperties)
            {
                CustomProperties[pair.Key] = pair.Value;
            }
        }
    }

    public string Name { get; private set; }

    public byte MaxPlayers { get; private set; }

    public bool IsVisible { get; private set; }

    public Hashtable CustomProperties { get; private set; }

    // MaxPlayers 0 means no limit, as in PUN.
    internal bool IsFull
    {
        get { return MaxPlayers > 0 && Players.Count >= MaxPlayers; }
    }
}

public class RaiseEventOptions
{
}

public delegate void EventCallback(byte eventCode, object content, int senderId);

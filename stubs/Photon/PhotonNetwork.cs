// Stand-in for Photon PUN: offline, this process is the only client.
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

public class RoomOptions
{
    public bool isVisible = true;
    public bool isOpen = true;
    public int maxPlayers;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class PhotonPlayer
{
    readonly int actorId;

    public PhotonPlayer(int id, string name)
    {
        actorId = id;
        this.name = name;
        customProperties = new Hashtable();
    }

    public int ID { get { return actorId; } }
    public string name { get; set; }
    public Hashtable customProperties { get; set; }

    public void SetScore(int newScore)
    {
        if (customProperties == null) customProperties = new Hashtable();
        customProperties["score"] = newScore;
    }

    /// <summary>Merges the given properties into the player's, as the server does; a null value removes its key.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        Room.Merge(customProperties, propertiesToSet);
    }
}

public class Room
{
    readonly string roomName;

    public Room(string name, RoomOptions options)
    {
        roomName = name;
        customProperties = new Hashtable();
        if (options != null)
        {
            open = options.isOpen;
            // The options' isVisible is not kept: this stub's room has no visibility setting,
            // while PUN's room takes it from the options.
            maxPlayers = options.maxPlayers;
        }
    }

    public string name { get { return roomName; } }
    public bool open = true;
    public int maxPlayers;
    public Hashtable customProperties { get; private set; }

    public int playerCount { get { return PhotonNetwork.playerList.Length; } }

    /// <summary>Merges the given properties into the room's; a null value removes its key.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        Merge(customProperties, propertiesToSet);
    }

    internal static void Merge(Hashtable properties, Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        foreach (KeyValuePair<object, object> pair in propertiesToSet)
        {
            if (pair.Value == null) properties.Remove(pair.Key);
            else properties[pair.Key] = pair.Value;
        }
    }
}

/// <summary>
/// The network client. The server has no other players and no other rooms: joining a random room
/// fails, a created room holds this player alone, as its master client. Answers arrive on the next
/// frame as messages to every active script, as the server's replies would.
/// </summary>
public static class PhotonNetwork
{
    public const int MaxViewIds = 1000;

    public static int sendRate = 20;
    public static int sendRateOnSerialize = 10;

    static PhotonPlayer localPlayer;
    static Room currentRoom;
    static bool isConnected;
    // Asked to connect, the server not yet answered: PUN's connected is still false then.
    static bool connecting;
    static bool insideLobby;
    static bool ready;
    static bool joining;
    // Raised on every disconnect and reset, so answers still on their way are dropped.
    static int connection;

    static PhotonNetwork()
    {
        Host.Reset += Clear;
        Clear();
    }

    static void Clear()
    {
        connection++;
        localPlayer = new PhotonPlayer(1, "");
        currentRoom = null;
        isConnected = insideLobby = ready = joining = connecting = false;
        sendRate = 20;
        sendRateOnSerialize = 10;
    }

    public static bool connected { get { return isConnected; } }
    public static bool connectedAndReady { get { return isConnected && ready; } }
    public static bool inRoom { get { return currentRoom != null; } }
    public static Room room { get { return currentRoom; } }
    public static bool isMasterClient { get { return currentRoom != null; } }
    public static PhotonPlayer player { get { return localPlayer; } }

    public static string playerName
    {
        get { return localPlayer.name; }
        set { localPlayer.name = value; }
    }

    public static PhotonPlayer[] playerList
    {
        get { return currentRoom != null ? new PhotonPlayer[] { localPlayer } : new PhotonPlayer[0]; }
    }

    internal static PhotonPlayer FindPlayer(int id)
    {
        return id != 0 && id == localPlayer.ID ? localPlayer : null;
    }

    static void Answer(System.Action answer)
    {
        int sent = connection;
        Host.Post(delegate { if (sent == connection) answer(); });
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (isConnected || connecting)
        {
            Debug.LogWarning("ConnectUsingSettings() failed: the client is already connected or connecting.");
            return false;
        }
        // The gameVersion argument is ignored here, unlike PUN, which uses it to keep clients of
        // different game versions apart.
        connecting = true;
        ready = false;
        Answer(delegate
        {
            connecting = false;
            isConnected = true;
            Host.Broadcast("OnConnectedToPhoton");
            ready = true;
            insideLobby = true;
            Host.Broadcast("OnJoinedLobby");
        });
        return true;
    }

    static bool CanJoin(string operation)
    {
        if (connectedAndReady && !inRoom && !joining) return true;
        Debug.LogError(operation + " failed. The client is not in the lobby or not yet ready. Wait for OnJoinedLobby.");
        return false;
    }

    public static bool JoinRandomRoom()
    {
        if (!CanJoin("JoinRandomRoom")) return false;
        Answer(delegate { Host.Broadcast("OnPhotonRandomJoinFailed"); });
        return true;
    }

    public static bool CreateRoom(string roomName)
    {
        return CreateRoom(roomName, null, null);
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanJoin("CreateRoom")) return false;
        string name = string.IsNullOrEmpty(roomName) ? System.Guid.NewGuid().ToString() : roomName;
        joining = true;
        ready = false;
        insideLobby = false;
        Answer(delegate
        {
            joining = false;
            ready = true;
            currentRoom = new Room(name, roomOptions);
            Host.Broadcast("OnCreatedRoom");
            Host.Broadcast("OnJoinedRoom");
        });
        return true;
    }

    public static bool LeaveLobby()
    {
        if (!isConnected || !insideLobby) return false;
        insideLobby = false;
        Answer(delegate { Host.Broadcast("OnLeftLobby"); });
        return true;
    }

    public static void Disconnect()
    {
        if (!isConnected && !connecting) return;
        bool wasInRoom = currentRoom != null;
        connection++;
        currentRoom = null;
        isConnected = insideLobby = ready = joining = connecting = false;
        Answer(delegate
        {
            if (wasInRoom) Host.Broadcast("OnLeftRoom");
            Host.Broadcast("OnDisconnectedFromPhoton");
        });
    }

    public static void LoadLevel(string levelName)
    {
        Application.LoadLevel(levelName);
    }

    /// <summary>Builds the named prefab, owned by this player.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        if (!inRoom)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". The client should be in a room.");
            return null;
        }
        // The group argument is not used here, unlike PUN, which puts the new object's views into
        // that interest group.
        return Build(prefabName, position, rotation, localPlayer.ID);
    }

    /// <summary>Builds the named prefab as the room's own object: no owner, a scene view.</summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (!inRoom || !isMasterClient)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Only the master client in a room can do so.");
            return null;
        }
        // Neither group nor data reaches the new object in this stub, while PUN sets the group and
        // keeps data as the views' instantiation data.
        return Build(prefabName, position, rotation, 0);
    }

    static GameObject Build(string prefabName, Vector3 position, Quaternion rotation, int ownerId)
    {
        // Prefabs are looked up by name through Host, whereas PUN loads them from a Resources
        // folder.
        GameObject prefab = Host.Prefab(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". No prefab of that name is known.");
            return null;
        }
        PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
        if (views.Length == 0)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". The prefab must have a PhotonView component.");
            return null;
        }

        // The ids go on the prefab before it is copied, so the copy's scripts see them from Awake on;
        // the prefab then gets its own values back.
        int[] oldIds = new int[views.Length];
        int[] oldOwners = new int[views.Length];
        List<int> taken = new List<int>();
        for (int i = 0; i < views.Length; i++)
        {
            oldIds[i] = views[i].viewID;
            oldOwners[i] = views[i].ownerId;
            int id = AllocateViewId(ownerId, taken);
            taken.Add(id);
            views[i].viewID = id;
        }
        GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
        for (int i = 0; i < views.Length; i++)
        {
            views[i].viewID = oldIds[i];
            views[i].ownerId = oldOwners[i];
        }
        return go;
    }

    static int AllocateViewId(int ownerId, List<int> taken)
    {
        for (int n = 1; n < MaxViewIds; n++)
        {
            int id = ownerId * MaxViewIds + n;
            if (!taken.Contains(id) && !InUse(id)) return id;
        }
        throw new System.Exception("AllocateViewId() failed: player " + ownerId + " has no view ids left.");
    }

    static bool InUse(int id)
    {
        foreach (Object o in Object.FindObjectsOfType(typeof(PhotonView)))
        {
            if (((PhotonView)o).viewID == id) return true;
        }
        return false;
    }
}

// Replacement of Photon Unity Networking's client (PhotonNetwork), talking over TCP to the Photon relay
// stand-in (stubs/Servers/PhotonRelay.cs): one JSON object per line, its "t" naming the message.
// Messages arrive on a reader thread and are handled on the game's thread at the start of each frame;
// Photon's callbacks are sent by name to the scripts of the active objects.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object> { }
}

public enum PeerState
{
    PeerCreated,
    Connecting,
    JoinedLobby,
    Joined,
    Disconnected
}

public class PhotonPlayer
{
    public int ID;
    public string name;

    public override string ToString()
    {
        return "#" + ID + " '" + name + "'";
    }
}

public class PhotonMessageInfo
{
    public PhotonPlayer sender;
}

public class RoomInfo
{
    public string name;
    public int playerCount;
    public int maxPlayers;
    public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
}

public class Room : RoomInfo { }

public static class PhotonNetwork
{
    /// <summary>
    /// Nothing in this stub reads this flag, whereas in PUN, when it is true, the other clients in
    /// the room load the level that the master client loads with PhotonNetwork.LoadLevel.
    /// </summary>
    public static bool automaticallySyncScene;
    public static string playerName;

    static readonly ConcurrentQueue<JObject> inbox = new ConcurrentQueue<JObject>();
    static readonly object sendLock = new object();
    static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    static StreamWriter writer;
    static PeerState state = PeerState.PeerCreated;
    static RoomInfo[] roomList = new RoomInfo[0];
    static Room joinedRoom;
    static int masterId, lastViewId;
    static float nextSerialize;

    /// <summary>This client's player, once connected.</summary>
    internal static PhotonPlayer player;

    static PhotonNetwork()
    {
        Engine.BeforeFrame += Dispatch;
    }

    /// <summary>
    /// This stub reports connected only in the lobby or in a room, while PUN's connected is already
    /// true once the client reaches the server, before any lobby is joined.
    /// </summary>
    public static bool connected { get { return state == PeerState.JoinedLobby || state == PeerState.Joined; } }

    public static PeerState connectionStateDetailed { get { return state; } }

    public static Room room { get { return joinedRoom; } }

    /// <summary>The room's creator, or after he leaves the player who joined next.</summary>
    public static bool isMasterClient { get { return joinedRoom != null && masterId == player.ID; } }

    public static int countOfRooms { get { return roomList.Length; } }

    /// <summary>The rooms listed in the lobby, as last sent by the relay.</summary>
    public static RoomInfo[] GetRoomList()
    {
        return roomList;
    }

    /// <summary>Connects to the relay named by TEENPATTI_PHOTON_SERVER ("host:port"), then joins the lobby.</summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        // gameVersion is ignored in this stub, while PUN uses it to keep clients with different
        // versions apart, and the server address comes from an environment variable instead of
        // PUN's settings file.
        if (state != PeerState.PeerCreated && state != PeerState.Disconnected) return false;
        state = PeerState.Connecting;
        string server = Environment.GetEnvironmentVariable("TEENPATTI_PHOTON_SERVER") ?? "127.0.0.1:5055";
        int colon = server.LastIndexOf(':');
        string host = server.Substring(0, colon);
        int port = int.Parse(server.Substring(colon + 1));
        string name = playerName;
        new Thread(() => Receive(host, port, name)) { IsBackground = true }.Start();
        return true;
    }

    public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
    {
        return Request(new JObject { { "t", "create" }, { "name", roomName }, { "visible", isVisible }, { "open", isOpen }, { "max", maxPlayers } });
    }

    /// <summary>Joins an open room with space; OnPhotonRandomJoinFailed when there is none.</summary>
    public static bool JoinRandomRoom()
    {
        return Request(new JObject { { "t", "random" } });
    }

    /// <summary>
    /// The master client creates the prefab (loaded from Resources by name) on every client in the room,
    /// those joining later included, with one view id; OnPhotonInstantiate goes to its scripts.
    /// </summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (!isMasterClient)
        {
            Debug.LogError("Only the master client can instantiate scene objects");
            return null;
        }
        // group and data are ignored here, whereas PUN sets the view's group and hands data to the
        // scripts as instantiationData; the view id is player.ID * 1000 plus a counter, so player
        // 2's third object gets 2003.
        JObject message = new JObject { { "t", "inst" }, { "prefab", prefabName }, { "view", player.ID * 1000 + ++lastViewId }, { "pos", Encode(position) }, { "rot", Encode(rotation) } };
        GameObject go = Spawn(message, player);
        if (go != null) Send(message);
        return go;
    }

    static bool Request(JObject message)
    {
        if (state != PeerState.JoinedLobby)
        {
            Debug.LogError("Photon: " + message["t"] + " needs a connection, in the lobby");
            return false;
        }
        Send(message);
        return true;
    }

    internal static void Send(JObject message)
    {
        lock (sendLock)
        {
            try
            {
                writer.WriteLine(message.ToString(Formatting.None));
            }
            catch (IOException e)
            {
                Debug.LogError("Photon: " + e.Message);
            }
        }
    }

    /// <summary>The reader thread: connects, says hello, then queues every message for the game's thread.</summary>
    static void Receive(string host, int port, string name)
    {
        try
        {
            TcpClient client = new TcpClient { NoDelay = true };
            client.Connect(host, port);
            lock (sendLock) writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
            Send(new JObject { { "t", "hello" }, { "name", name } });
            StreamReader reader = new StreamReader(client.GetStream());
            string line;
            while ((line = reader.ReadLine()) != null) inbox.Enqueue(JObject.Parse(line));
        }
        catch (Exception e) when (e is IOException || e is SocketException)
        {
            inbox.Enqueue(new JObject { { "t", "error" }, { "text", e.Message } });
        }
        inbox.Enqueue(new JObject { { "t", "closed" } });
    }

    /// <summary>Runs at the start of each frame: the queued messages, then the owned views' serialization.</summary>
    static void Dispatch()
    {
        while (inbox.TryDequeue(out JObject message)) Handle(message);
        if (joinedRoom != null && players.Count > 1 && Time.time >= nextSerialize)
        {
            nextSerialize = Time.time + 0.1f;
            foreach (PhotonView view in Views())
            {
                if (!view.isMine || view.observed == null) continue;
                PhotonStream stream = new PhotonStream(true, new List<object>());
                view.Serialize(stream, new PhotonMessageInfo { sender = player });
                if (stream.values.Count > 0)
                    Send(new JObject { { "t", "ser" }, { "view", view.viewID }, { "a", new JArray(stream.values.ConvertAll(Encode)) } });
            }
        }
    }

    static void Handle(JObject m)
    {
        switch ((string)m["t"])
        {
            case "welcome":
                player = new PhotonPlayer { ID = (int)m["id"], name = playerName };
                ReadRooms(m);
                state = PeerState.JoinedLobby;
                Engine.Broadcast("OnConnectedToPhoton", null);
                Engine.Broadcast("OnJoinedLobby", null);
                break;
            case "rooms":
                ReadRooms(m);
                break;
            case "joined":
                players.Clear();
                foreach (JToken p in m["players"])
                    players.Add((int)p["id"] == player.ID ? player : new PhotonPlayer { ID = (int)p["id"], name = (string)p["name"] });
                joinedRoom = new Room { name = (string)m["name"], maxPlayers = (int)m["max"], playerCount = players.Count };
                masterId = (int)m["master"];
                state = PeerState.Joined;
                if ((bool)m["created"]) Engine.Broadcast("OnCreatedRoom", null);
                Engine.Broadcast("OnJoinedRoom", null);
                break;
            case "createFailed":
                Engine.Broadcast("OnPhotonCreateRoomFailed", null);
                break;
            case "randomFailed":
                Engine.Broadcast("OnPhotonRandomJoinFailed", null);
                break;
            case "enter":
                PhotonPlayer entered = new PhotonPlayer { ID = (int)m["id"], name = (string)m["name"] };
                players.Add(entered);
                joinedRoom.playerCount = players.Count;
                Engine.Broadcast("OnPhotonPlayerConnected", entered);
                break;
            case "leave":
                PhotonPlayer left = Player((int)m["id"]);
                players.Remove(left);
                joinedRoom.playerCount = players.Count;
                // The new master id is taken silently, while PUN also calls OnMasterClientSwitched
                // on the scripts when the master client changes.
                masterId = (int)m["master"];
                Engine.Broadcast("OnPhotonPlayerDisconnected", left);
                break;
            case "inst":
                Spawn(m, Player((int)m["from"]));
                break;
            case "rpc":
                PhotonView target = View((int)m["view"]);
                if (target == null) Debug.LogError("Photon: RPC " + m["m"] + " for missing view " + m["view"]);
                else target.Execute((string)m["m"], ((JArray)m["a"]).ToObject<List<JToken>>().ConvertAll(Decode).ToArray());
                break;
            case "ser":
                PhotonView copy = View((int)m["view"]);
                if (copy != null && !copy.isMine && copy.observed != null)
                    copy.Serialize(new PhotonStream(false, ((JArray)m["a"]).ToObject<List<JToken>>().ConvertAll(Decode)), new PhotonMessageInfo { sender = Player((int)m["from"]) });
                break;
            case "error":
                Debug.LogError("Photon: " + m["text"]);
                break;
            case "closed":
                // This stub only logs the disconnect, unlike PUN, which also calls
                // OnDisconnectedFromPhoton on the scripts.
                state = PeerState.Disconnected;
                joinedRoom = null;
                players.Clear();
                Debug.Log("Photon: disconnected");
                break;
        }
    }

    static void ReadRooms(JObject m)
    {
        List<RoomInfo> list = new List<RoomInfo>();
        foreach (JToken r in m["rooms"])
            list.Add(new RoomInfo { name = (string)r["name"], playerCount = (int)r["count"], maxPlayers = (int)r["max"] });
        roomList = list.ToArray();
    }

    static PhotonPlayer Player(int id)
    {
        return players.Find(p => p.ID == id) ?? new PhotonPlayer { ID = id };
    }

    static GameObject Spawn(JObject m, PhotonPlayer sender)
    {
        GameObject prefab = Resources.Load((string)m["prefab"]) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Photon: no prefab named " + m["prefab"] + " in Resources");
            return null;
        }
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, (Vector3)Decode(m["pos"]), (Quaternion)Decode(m["rot"]));
        PhotonView view = go.GetComponent<PhotonView>();
        if (view != null) view.viewID = (int)m["view"];
        PhotonMessageInfo info = new PhotonMessageInfo { sender = sender };
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            System.Reflection.MethodInfo method = Engine.FindMessage(script.GetType(), "OnPhotonInstantiate", info);
            if (method != null) Engine.Invoke(script, method, method.GetParameters().Length == 0 ? null : new object[] { info });
        }
        return go;
    }

    static List<PhotonView> Views()
    {
        List<PhotonView> views = new List<PhotonView>();
        foreach (GameObject go in Engine.LiveObjects())
        {
            PhotonView view = go.activeInHierarchy ? go.GetComponent<PhotonView>() : null;
            if (view != null) views.Add(view);
        }
        return views;
    }

    static PhotonView View(int id)
    {
        return Views().Find(v => v.viewID == id);
    }

    /// <summary>An RPC argument or a serialized value on the wire: [type, value...].</summary>
    internal static JToken Encode(object value)
    {
        switch (value)
        {
            case null: return JValue.CreateNull();
            case byte[] b: return new JArray("y", Convert.ToBase64String(b));
            case int i: return new JArray("i", i);
            case float f: return new JArray("f", f);
            case bool o: return new JArray("o", o);
            case string s: return new JArray("s", s);
            case Vector3 v: return new JArray("v", v.x, v.y, v.z);
            case Quaternion q: return new JArray("q", q.x, q.y, q.z, q.w);
            // Only these types can be sent in this stub, while PUN also sends others, among them
            // long, double, arrays, Hashtable and PhotonPlayer.
            default: throw new ArgumentException("Photon cannot send a " + value.GetType());
        }
    }

    internal static object Decode(JToken token)
    {
        if (token.Type == JTokenType.Null) return null;
        JArray a = (JArray)token;
        switch ((string)a[0])
        {
            case "y": return Convert.FromBase64String((string)a[1]);
            case "i": return (int)a[1];
            case "f": return (float)a[1];
            case "o": return (bool)a[1];
            case "s": return (string)a[1];
            case "v": return new Vector3((float)a[1], (float)a[2], (float)a[3]);
            case "q": return new Quaternion((float)a[1], (float)a[2], (float)a[3], (float)a[4]);
            default: throw new ArgumentException("Photon cannot read a " + a[0]);
        }
    }
}

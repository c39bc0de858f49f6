// Stand-in for Photon's cloud: a plain relay on 127.0.0.1 for the PhotonNetwork replacement
// (stubs/Photon). One JSON object per line, its "t" naming the message. Players, rooms (create, join
// random, the lobby's list with player counts, leave on disconnect, the master client: the first in
// join order), and the room's RPCs, instantiations (kept for players joining later) and serialization
// relayed to the room's other players.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public sealed class PhotonRelay
{
    sealed class Peer
    {
        public int id;
        public string name;
        public Room room;
        public StreamWriter writer;
    }

    sealed class Room
    {
        public string name;
        public int max;
        public bool visible, open;
        public readonly List<Peer> players = new List<Peer>();
        public readonly List<JObject> instantiations = new List<JObject>();
    }

    readonly List<Peer> peers = new List<Peer>();
    readonly List<Room> rooms = new List<Room>();
    int lastId;

    public static void Start(int port)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        PhotonRelay relay = new PhotonRelay();
        new Thread(() =>
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => relay.Serve(client)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    void Serve(TcpClient client)
    {
        Peer me = new Peer { writer = new StreamWriter(client.GetStream()) { AutoFlush = true } };
        try
        {
            StreamReader reader = new StreamReader(client.GetStream());
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                JObject message = JObject.Parse(line);
                lock (peers) Handle(me, message);
            }
        }
        catch (IOException) { }
        catch (JsonException) { }
        lock (peers)
        {
            Leave(me);
            peers.Remove(me);
        }
        client.Close();
    }

    void Handle(Peer me, JObject m)
    {
        string type = (string)m["t"];
        if (type == "hello")
        {
            // Ids count up across the whole relay and stay with the connection in this stub.
            // Photon instead gives each player an actor number per room, starting at 1 in every
            // room.
            me.id = ++lastId;
            me.name = (string)m["name"];
            peers.Add(me);
            JObject welcome = RoomList();
            welcome["t"] = "welcome";
            welcome["id"] = me.id;
            Send(me, welcome);
        }
        else if (type == "create")
        {
            string name = (string)m["name"];
            if (me.room != null || rooms.Exists(r => r.name == name))
            {
                Send(me, new JObject { { "t", "createFailed" } });
                return;
            }
            Room room = new Room { name = name, max = (int)m["max"], visible = (bool)m["visible"], open = (bool)m["open"] };
            rooms.Add(room);
            Join(me, room, true);
        }
        else if (type == "random")
        {
            // This stub matches rooms that are not visible as well. Photon's random join never
            // picks a room that is hidden from the lobby.
            Room room = me.room == null ? rooms.Find(r => r.open && (r.max == 0 || r.players.Count < r.max)) : null;
            if (room == null) Send(me, new JObject { { "t", "randomFailed" } });
            else Join(me, room, false);
        }
        else if ((type == "inst" || type == "rpc" || type == "ser") && me.room != null)
        {
            m["from"] = me.id;
            if (type == "inst") me.room.instantiations.Add(m);
            foreach (Peer p in me.room.players)
                if (p != me) Send(p, m);
        }
    }

    void Join(Peer me, Room room, bool created)
    {
        foreach (Peer p in room.players) Send(p, new JObject { { "t", "enter" }, { "id", me.id }, { "name", me.name } });
        room.players.Add(me);
        me.room = room;
        JArray players = new JArray();
        foreach (Peer p in room.players) players.Add(new JObject { { "id", p.id }, { "name", p.name } });
        Send(me, new JObject { { "t", "joined" }, { "name", room.name }, { "max", room.max }, { "master", room.players[0].id }, { "created", created }, { "players", players } });
        foreach (JObject instantiation in room.instantiations) Send(me, instantiation);
        SendLobby();
    }

    void Leave(Peer me)
    {
        Room room = me.room;
        if (room == null) return;
        me.room = null;
        room.players.Remove(me);
        if (room.players.Count == 0) rooms.Remove(room);
        foreach (Peer p in room.players) Send(p, new JObject { { "t", "leave" }, { "id", me.id }, { "master", room.players[0].id } });
        SendLobby();
    }

    JObject RoomList()
    {
        JArray list = new JArray();
        foreach (Room r in rooms)
            if (r.visible) list.Add(new JObject { { "name", r.name }, { "count", r.players.Count }, { "max", r.max } });
        return new JObject { { "t", "rooms" }, { "rooms", list } };
    }

    /// <summary>The players in the lobby (in no room) get the room list whenever it changes.</summary>
    void SendLobby()
    {
        JObject list = RoomList();
        foreach (Peer p in peers)
            if (p.room == null) Send(p, list);
    }

    static void Send(Peer p, JObject message)
    {
        try
        {
            p.writer.WriteLine(message.ToString(Formatting.None));
        }
        catch (IOException) { }
        catch (System.ObjectDisposedException) { }
    }
}

// Stand-in for AppWarp's cloud server, for the WarpClient replacement (stubs/AppWarp): TCP on
// 127.0.0.1, one JSON object per line each way. A request {"op":...} is answered with the same op
// and its "result" (0 success); notifications have ops beginning "on". State lives in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.shephertz.app42.gaming.multiplayer.client.message;
using com.shephertz.app42.gaming.multiplayer.client.transformer;

public static class AppWarpServer
{
    /// <summary>Serves clients on 127.0.0.1:port from background threads, each server with its own users and rooms.</summary>
    public static void Start(int port)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        AppWarpHub hub = new AppWarpHub();
        new Thread(() =>
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => hub.Serve(client)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }
}

class AppWarpHub
{
    const byte Success = 0, AuthError = 1, NotFound = 2, BadRequest = 4;

    class Session
    {
        public StreamWriter writer;
        public string name, data;
    }

    class Room
    {
        public string id;
        public int max;
        public bool isTurn, started;
        public int turn = -1;
        public Dictionary<string, string> props;
        public readonly List<string> joined = new List<string>();
        public readonly HashSet<Session> subscribers = new HashSet<Session>();
    }

    readonly Dictionary<string, Session> online = new Dictionary<string, Session>();
    readonly HashSet<Session> lobby = new HashSet<Session>();
    readonly List<Room> rooms = new List<Room>();
    int nextRoomId = 1000000;

    public void Serve(TcpClient client)
    {
        Session s = new Session { writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" } };
        StreamReader reader = new StreamReader(client.GetStream());
        try
        {
            string line;
            bool open = true;
            while (open && (line = reader.ReadLine()) != null)
            {
                WarpMessage m = WarpMessageCodec.Decode(line);
                lock (this) open = Handle(s, m);
            }
        }
        catch (IOException) { }
        lock (this) Drop(s);
        client.Close();
    }

    static void Send(Session to, string line)
    {
        try { to.writer.WriteLine(line); }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
    }

    static void Reply(Session s, WarpMessage m, byte result)
    {
        m.result = result;
        Send(s, WarpMessageCodec.Encode(m));
    }

    static void Notify(IEnumerable<Session> to, WarpMessage m)
    {
        string line = WarpMessageCodec.Encode(m);
        foreach (Session s in to.ToList()) Send(s, line);
    }

    Room Find(string id) { return rooms.Find(r => r.id == id); }

    /// <summary>The room the user's room requests (chat, moves, updates) go to: his newest joined room.</summary>
    Room Current(Session s) { return rooms.LastOrDefault(r => r.joined.Contains(s.name)); }

    /// <summary>Leaves the room; when the turn holder (or one before him) leaves, the turn pointer steps back, so the next move names the user after the holder.</summary>
    void Leave(Room room, string user)
    {
        int i = room.joined.IndexOf(user);
        room.joined.RemoveAt(i);
        if (i <= room.turn) room.turn--;
        Notify(room.subscribers, new WarpMessage { op = "onUserLeftRoom", room = room.id, user = user });
    }

    /// <summary>A disconnect or a dropped connection: the user's subscriptions end, he leaves every room he is in and goes offline.</summary>
    void Drop(Session s)
    {
        if (s.name == null) return;
        lobby.Remove(s);
        foreach (Room r in rooms) r.subscribers.Remove(s);
        foreach (Room r in rooms.Where(r => r.joined.Contains(s.name)).ToList()) Leave(r, s.name);
        online.Remove(s.name);
        s.name = null;
    }

    /// <summary>Does one request and answers it; false once the user has disconnected.</summary>
    bool Handle(Session s, WarpMessage m)
    {
        if (m.op == "connect")
        {
            if (s.name != null || string.IsNullOrEmpty(m.user)) Reply(s, m, BadRequest);
            else if (online.ContainsKey(m.user)) Reply(s, m, AuthError);
            else { s.name = m.user; online[m.user] = s; Reply(s, m, Success); }
            return true;
        }
        if (s.name == null) { Reply(s, m, BadRequest); return true; }
        Room room = m.room == null ? null : Find(m.room);
        Session target = m.user == null ? null : online.GetValueOrDefault(m.user);
        switch (m.op)
        {
            case "disconnect":
                Drop(s);
                Reply(s, m, Success);
                return false;
            case "subscribeLobby":
                lobby.Add(s);
                m.room = "lobby";
                Reply(s, m, Success);
                break;
            case "unsubscribeLobby":
                lobby.Remove(s);
                m.room = "lobby";
                Reply(s, m, Success);
                break;
            case "joinLobby":
                m.room = "lobby";
                Reply(s, m, Success);
                Notify(lobby, new WarpMessage { op = "onUserJoinedLobby", room = "lobby", user = s.name });
                break;
            case "matchRooms":
                m.rooms = rooms.Where(r => m.props.All(p => r.props.GetValueOrDefault(p.Key) == p.Value)).Select(r => r.id).ToArray();
                m.props = null;
                Reply(s, m, Success);
                break;
            case "createRoom":
                room = new Room { id = (nextRoomId++).ToString(), max = m.max, isTurn = m.turn, props = m.props ?? new Dictionary<string, string>() };
                rooms.Add(room);
                m.room = room.id;
                Reply(s, m, Success);
                Notify(lobby, new WarpMessage { op = "onRoomCreated", room = room.id });
                break;
            case "deleteRoom":
                if (room == null) { Reply(s, m, NotFound); break; }
                rooms.Remove(room);
                Reply(s, m, Success);
                Notify(lobby, new WarpMessage { op = "onRoomDestroyed", room = room.id });
                break;
            case "joinRoom":
                if (room == null) Reply(s, m, NotFound);
                else if (room.joined.Contains(s.name)) Reply(s, m, Success);
                else if (room.joined.Count >= room.max) Reply(s, m, BadRequest);
                else
                {
                    room.joined.Add(s.name);
                    Reply(s, m, Success);
                    Notify(room.subscribers, new WarpMessage { op = "onUserJoinedRoom", room = room.id, user = s.name });
                }
                break;
            case "leaveRoom":
                if (room == null || !room.joined.Contains(s.name)) { Reply(s, m, NotFound); break; }
                Reply(s, m, Success);
                Leave(room, s.name);
                break;
            case "subscribeRoom":
            case "unsubscribeRoom":
                if (room == null) { Reply(s, m, NotFound); break; }
                if (m.op == "subscribeRoom") room.subscribers.Add(s);
                else room.subscribers.Remove(s);
                Reply(s, m, Success);
                break;
            case "liveRoomInfo":
            case "updateRoomProps":
                if (room == null) { Reply(s, m, NotFound); break; }
                Dictionary<string, string> changed = m.props;
                if (m.op == "updateRoomProps")
                {
                    foreach (KeyValuePair<string, string> p in changed) room.props[p.Key] = p.Value;
                    foreach (string key in m.remove ?? new string[0]) room.props.Remove(key);
                }
                m.users = room.joined.Count == 0 ? null : room.joined.ToArray();
                m.props = room.props;
                Reply(s, m, Success);
                if (m.op == "updateRoomProps")
                    Notify(room.subscribers, new WarpMessage { op = "onRoomProperties", room = room.id, user = s.name, props = changed });
                break;
            case "setUserData":
                if (target == null) { Reply(s, m, NotFound); break; }
                target.data = m.text;
                Reply(s, m, Success);
                break;
            case "liveUserInfo":
                m.text = target == null ? null : target.data;
                Reply(s, m, target == null ? NotFound : Success);
                break;
            case "onlineUsers":
                m.users = online.Keys.ToArray();
                Reply(s, m, Success);
                break;
            case "privateChat":
                if (target == null) { Reply(s, m, NotFound); break; }
                Reply(s, m, Success);
                Send(target, WarpMessageCodec.Encode(new WarpMessage { op = "onPrivateChat", user = s.name, text = m.text }));
                break;
            default:
                RoomRequest(s, m, Current(s));
                break;
        }
        return true;
    }

    /// <summary>Chat, update peers and the turn game, in the user's joined room.</summary>
    void RoomRequest(Session s, WarpMessage m, Room room)
    {
        bool turnRequest = m.op == "startGame" || m.op == "stopGame" || m.op == "move";
        if (room == null || (turnRequest && !room.isTurn) || (m.op == "move" && !room.started)) { Reply(s, m, BadRequest); return; }
        WarpMessage note = new WarpMessage { room = room.id, user = s.name, text = m.text };
        IEnumerable<Session> to = room.subscribers;
        switch (m.op)
        {
            case "chat":
                note.op = "onChat";
                break;
            case "updatePeers":
                note.op = "onUpdatePeers";
                to = room.subscribers.Where(o => o != s);
                break;
            case "startGame":
                room.started = true;
                room.turn = 0;
                note.op = "onGameStarted";
                note.next = room.joined[0];
                break;
            case "stopGame":
                room.started = false;
                room.turn = -1;
                note.op = "onGameStopped";
                break;
            case "move":
                room.turn = (room.turn + 1) % room.joined.Count;
                note.op = "onMoveCompleted";
                note.next = room.joined[room.turn];
                break;
            default:
                Reply(s, m, BadRequest);
                return;
        }
        Reply(s, m, Success);
        Notify(to, note);
    }
}

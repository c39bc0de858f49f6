// Replacement of AppWarp's Unity client: WarpClient, talking to the AppWarp server stand-in
// (stubs/Servers/AppWarpServer.cs) over TCP, one JSON object (a WarpMessage) per line. Requests go
// out at once; their results and the server's notifications are queued by the reading thread and
// handed to the registered listeners from Update(), on the game's thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using com.shephertz.app42.gaming.multiplayer.client.command;
using com.shephertz.app42.gaming.multiplayer.client.events;
using com.shephertz.app42.gaming.multiplayer.client.listener;
using com.shephertz.app42.gaming.multiplayer.client.message;
using com.shephertz.app42.gaming.multiplayer.client.transformer;

namespace com.shephertz.app42.gaming.multiplayer.client
{
    public class WarpClient
    {
        public const int DefaultPort = 12346;
        static WarpClient instance;

        readonly string host;
        readonly int port;
        readonly object gate = new object();
        readonly ConcurrentQueue<WarpMessage> inbox = new ConcurrentQueue<WarpMessage>();
        TcpClient tcp;
        StreamWriter writer;
        byte state = WarpConnectionState.DISCONNECTED;
        string userName;

        readonly List<ConnectionRequestListener> connectionListeners = new List<ConnectionRequestListener>();
        readonly List<ChatRequestListener> chatListeners = new List<ChatRequestListener>();
        readonly List<LobbyRequestListener> lobbyListeners = new List<LobbyRequestListener>();
        readonly List<NotifyListener> notifyListeners = new List<NotifyListener>();
        readonly List<RoomRequestListener> roomListeners = new List<RoomRequestListener>();
        readonly List<UpdateRequestListener> updateListeners = new List<UpdateRequestListener>();
        readonly List<ZoneRequestListener> zoneListeners = new List<ZoneRequestListener>();
        readonly List<TurnBasedRoomListener> turnListeners = new List<TurnBasedRoomListener>();

        /// <summary>A client of the server at "host" or "host:port" (port 12346 by default). The game
        /// uses the one instance made by initialize; a test may make several.</summary>
        public WarpClient(string host)
        {
            int colon = host.LastIndexOf(':');
            this.host = colon < 0 ? host : host.Substring(0, colon);
            port = colon < 0 ? DefaultPort : int.Parse(host.Substring(colon + 1));
        }

        /// <summary>Makes the one instance; an earlier one's connection is closed without callbacks.</summary>
        public static void initialize(string apiKey, string host)
        {
            // apiKey is never read here, whereas AppWarp's client uses it to identify the
            // application.
            if (instance != null) instance.Close();
            instance = new WarpClient(host);
        }

        public static WarpClient GetInstance() { return instance; }

        /// <summary>
        /// Listeners can only be added: unlike AppWarp's client there are no Remove…Listener
        /// methods, and a listener added twice hears every result twice.
        /// </summary>
        public void AddConnectionRequestListener(ConnectionRequestListener listener) { connectionListeners.Add(listener); }
        public void AddChatRequestListener(ChatRequestListener listener) { chatListeners.Add(listener); }
        public void AddLobbyRequestListener(LobbyRequestListener listener) { lobbyListeners.Add(listener); }
        public void AddNotificationListener(NotifyListener listener) { notifyListeners.Add(listener); }
        public void AddRoomRequestListener(RoomRequestListener listener) { roomListeners.Add(listener); }
        public void AddUpdateRequestListener(UpdateRequestListener listener) { updateListeners.Add(listener); }
        public void AddZoneRequestListener(ZoneRequestListener listener) { zoneListeners.Add(listener); }
        public void AddTurnBasedRoomRequestListener(TurnBasedRoomListener listener) { turnListeners.Add(listener); }

        /// <summary>0 connected, 1 connecting, 2 disconnected, 3 disconnecting.</summary>
        public byte GetConnectionState() { lock (gate) return state; }

        /// <summary>
        /// authData is ignored and only the user name reaches the server, whereas AppWarp's client
        /// sends authData along with the connect request.
        /// </summary>
        public void Connect(string userName, string authData)
        {
            lock (gate)
            {
                if (state != WarpConnectionState.DISCONNECTED)
                {
                    inbox.Enqueue(new WarpMessage(WarpRequestCode.CONNECT) { result = WarpResponseResultCode.BAD_REQUEST });
                    return;
                }
                state = WarpConnectionState.CONNECTING;
                this.userName = userName;
            }
            TcpClient client = new TcpClient();
            new Thread(() => Run(client, userName)) { IsBackground = true }.Start();
        }

        /// <summary>Connects again with the last user name.</summary>
        public void RecoverConnection() { Connect(userName, string.Empty); }

        public void Disconnect()
        {
            lock (gate)
            {
                if (state == WarpConnectionState.DISCONNECTED || state == WarpConnectionState.DISCONNECTING) return;
                state = WarpConnectionState.DISCONNECTING;
                if (writer == null)
                {
                    // Still opening the socket: drop it here, as the server knows no user yet.
                    Close();
                    inbox.Enqueue(new WarpMessage(WarpRequestCode.DISCONNECT));
                    return;
                }
            }
            Send(new WarpMessage(WarpRequestCode.DISCONNECT));
        }

        public void SubscribeLobby() { Send(new WarpMessage(WarpRequestCode.SUBSCRIBE_LOBBY)); }
        public void UnsubscribeLobby() { Send(new WarpMessage(WarpRequestCode.UNSUBSCRIBE_LOBBY)); }
        public void JoinLobby() { Send(new WarpMessage(WarpRequestCode.JOIN_LOBBY)); }

        public void GetRoomWithProperties(Dictionary<string, object> properties)
        {
            Send(new WarpMessage(WarpRequestCode.MATCH_ROOMS) { props = Strings(properties) });
        }

        /// <summary>The name and owner are not kept: nothing reads them back.</summary>
        public void CreateRoom(string name, string owner, int maxUsers, Dictionary<string, object> properties)
        {
            Send(new WarpMessage(WarpRequestCode.CREATE_ROOM) { max = maxUsers, props = Strings(properties) });
        }

        /// <summary>A room with turns; the server keeps no turn timer, so turnTime is not sent.</summary>
        public void CreateTurnRoom(string name, string owner, int maxUsers, Dictionary<string, object> properties, int turnTime)
        {
            Send(new WarpMessage(WarpRequestCode.CREATE_ROOM) { max = maxUsers, props = Strings(properties), turn = true });
        }

        public void DeleteRoom(string roomId) { Send(new WarpMessage(WarpRequestCode.DELETE_ROOM) { room = roomId }); }
        public void JoinRoom(string roomId) { Send(new WarpMessage(WarpRequestCode.JOIN_ROOM) { room = roomId }); }
        public void LeaveRoom(string roomId) { Send(new WarpMessage(WarpRequestCode.LEAVE_ROOM) { room = roomId }); }
        public void SubscribeRoom(string roomId) { Send(new WarpMessage(WarpRequestCode.SUBSCRIBE_ROOM) { room = roomId }); }
        public void UnsubscribeRoom(string roomId) { Send(new WarpMessage(WarpRequestCode.UNSUBSCRIBE_ROOM) { room = roomId }); }
        public void GetLiveRoomInfo(string roomId) { Send(new WarpMessage(WarpRequestCode.LIVE_ROOM_INFO) { room = roomId }); }

        public void UpdateRoomProperties(string roomId, Dictionary<string, object> addOrUpdate, List<string> remove)
        {
            Send(new WarpMessage(WarpRequestCode.UPDATE_ROOM_PROPERTIES) { room = roomId, props = Strings(addOrUpdate), remove = remove == null ? null : remove.ToArray() });
        }

        public void SetCustomUserData(string userName, string customData) { Send(new WarpMessage(WarpRequestCode.SET_USER_DATA) { user = userName, text = customData }); }
        public void GetLiveUserInfo(string userName) { Send(new WarpMessage(WarpRequestCode.LIVE_USER_INFO) { user = userName }); }
        public void GetOnlineUsers() { Send(new WarpMessage(WarpRequestCode.ONLINE_USERS)); }
        public void SendChat(string message) { Send(new WarpMessage(WarpRequestCode.CHAT) { text = message }); }
        public void sendPrivateChat(string userName, string message) { Send(new WarpMessage(WarpRequestCode.PRIVATE_CHAT) { user = userName, text = message }); }
        public void SendUpdatePeers(byte[] update) { Send(new WarpMessage(WarpRequestCode.UPDATE_PEERS) { text = Convert.ToBase64String(update) }); }
        /// <summary>Goes over the same TCP connection as SendUpdatePeers.</summary>
        public void SendUDPUpdatePeers(byte[] update) { SendUpdatePeers(update); }
        public void startGame() { Send(new WarpMessage(WarpRequestCode.START_GAME)); }
        public void stopGame() { Send(new WarpMessage(WarpRequestCode.STOP_GAME)); }
        public void sendMove(string moveData) { Send(new WarpMessage(WarpRequestCode.MOVE) { text = moveData }); }

        /// <summary>Hands every queued result and notification to the listeners.</summary>
        public void Update()
        {
            WarpMessage m;
            while (inbox.TryDequeue(out m)) Dispatch(m);
        }

        static Dictionary<string, string> Strings(Dictionary<string, object> properties)
        {
            return properties == null ? new Dictionary<string, string>() : properties.ToDictionary(p => p.Key, p => p.Value == null ? null : p.Value.ToString());
        }

        static Dictionary<string, object> Objects(Dictionary<string, string> properties)
        {
            return properties == null ? null : properties.ToDictionary(p => p.Key, p => (object)p.Value);
        }

        /// <summary>Writes the request; when there is no connection its result is a CONNECTION_ERROR.</summary>
        void Send(WarpMessage request)
        {
            lock (gate)
            {
                try
                {
                    if (writer != null) { writer.WriteLine(WarpMessageCodec.Encode(request)); return; }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }
            request.result = WarpResponseResultCode.CONNECTION_ERROR;
            inbox.Enqueue(request);
        }

        void Close()
        {
            lock (gate)
            {
                state = WarpConnectionState.DISCONNECTED;
                if (tcp != null) tcp.Close();
                tcp = null;
                writer = null;
            }
        }

        /// <summary>The connection's own thread: connects, logs in, then queues what the server sends.</summary>
        void Run(TcpClient client, string name)
        {
            StreamReader reader;
            try
            {
                client.Connect(host, port);
                NetworkStream stream = client.GetStream();
                reader = new StreamReader(stream);
                lock (gate)
                {
                    if (state != WarpConnectionState.CONNECTING) { client.Close(); return; }
                    tcp = client;
                    writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
                }
            }
            catch (SocketException)
            {
                client.Close();
                lock (gate) if (tcp == null && state == WarpConnectionState.CONNECTING) state = WarpConnectionState.DISCONNECTED;
                inbox.Enqueue(new WarpMessage(WarpRequestCode.CONNECT) { result = WarpResponseResultCode.CONNECTION_ERROR });
                return;
            }
            Send(new WarpMessage(WarpRequestCode.CONNECT) { user = name });
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null) Receive(client, WarpMessageCodec.Decode(line));
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            lock (gate)
            {
                if (tcp != client) return;
                // Lost without a disconnect's answer: while logging in it is a failed connect, else a disconnect with result 0.
                bool connecting = state == WarpConnectionState.CONNECTING;
                Close();
                inbox.Enqueue(connecting
                    ? new WarpMessage(WarpRequestCode.CONNECT) { result = WarpResponseResultCode.CONNECTION_ERROR }
                    : new WarpMessage(WarpRequestCode.DISCONNECT));
            }
        }

        void Receive(TcpClient client, WarpMessage m)
        {
            if (m.op == WarpRequestCode.CONNECT || m.op == WarpRequestCode.DISCONNECT)
            {
                lock (gate)
                {
                    if (tcp != client) return;
                    if (m.op == WarpRequestCode.CONNECT && m.result == WarpResponseResultCode.SUCCESS) state = WarpConnectionState.CONNECTED;
                    else Close();
                }
            }
            inbox.Enqueue(m);
        }

        static void Each<T>(List<T> listeners, Action<T> call)
        {
            foreach (T listener in listeners.ToArray()) call(listener);
        }

        void Dispatch(WarpMessage m)
        {
            byte r = m.result;
            RoomData room = new RoomData(m.room);
            switch (m.op)
            {
                case WarpRequestCode.CONNECT: Each(connectionListeners, l => l.onConnectDone(new ConnectEvent(r))); break;
                case WarpRequestCode.DISCONNECT: Each(connectionListeners, l => l.onDisconnectDone(new ConnectEvent(r))); break;
                case WarpRequestCode.SUBSCRIBE_LOBBY: Each(lobbyListeners, l => l.onSubscribeLobbyDone(new LobbyEvent(r, new LobbyData(m.room)))); break;
                case WarpRequestCode.UNSUBSCRIBE_LOBBY: Each(lobbyListeners, l => l.onUnSubscribeLobbyDone(new LobbyEvent(r, new LobbyData(m.room)))); break;
                case WarpRequestCode.JOIN_LOBBY: Each(lobbyListeners, l => l.onJoinLobbyDone(new LobbyEvent(r, new LobbyData(m.room)))); break;
                case WarpRequestCode.MATCH_ROOMS:
                    RoomData[] rooms = (m.rooms ?? new string[0]).Select(id => new RoomData(id)).ToArray();
                    Each(zoneListeners, l => l.onGetMatchedRoomsDone(new MatchedRoomsEvent(r, rooms))); break;
                case WarpRequestCode.CREATE_ROOM: Each(zoneListeners, l => l.onCreateRoomDone(new RoomEvent(r, room))); break;
                case WarpRequestCode.DELETE_ROOM: Each(zoneListeners, l => l.onDeleteRoomDone(new RoomEvent(r, room))); break;
                case WarpRequestCode.JOIN_ROOM: Each(roomListeners, l => l.onJoinRoomDone(new RoomEvent(r, room))); break;
                case WarpRequestCode.LEAVE_ROOM: Each(roomListeners, l => l.onLeaveRoomDone(new RoomEvent(r, room))); break;
                case WarpRequestCode.SUBSCRIBE_ROOM: Each(roomListeners, l => l.onSubscribeRoomDone(new RoomEvent(r, room))); break;
                case WarpRequestCode.UNSUBSCRIBE_ROOM: Each(roomListeners, l => l.onUnSubscribeRoomDone(new RoomEvent(r, room))); break;
                case WarpRequestCode.LIVE_ROOM_INFO: Each(roomListeners, l => l.onGetLiveRoomInfoDone(new LiveRoomInfoEvent(r, room, m.users, Objects(m.props)))); break;
                case WarpRequestCode.UPDATE_ROOM_PROPERTIES: Each(roomListeners, l => l.onUpdatePropertyDone(new LiveRoomInfoEvent(r, room, m.users, Objects(m.props)))); break;
                case WarpRequestCode.SET_USER_DATA: Each(zoneListeners, l => l.onSetCustomUserDataDone(new LiveUserInfoEvent(r, m.user, m.text))); break;
                case WarpRequestCode.LIVE_USER_INFO: Each(zoneListeners, l => l.onGetLiveUserInfoDone(new LiveUserInfoEvent(r, m.user, m.text))); break;
                case WarpRequestCode.ONLINE_USERS: Each(zoneListeners, l => l.onGetOnlineUsersDone(new AllUsersEvent(r, m.users ?? new string[0]))); break;
                case WarpRequestCode.CHAT: Each(chatListeners, l => l.onSendChatDone(r)); break;
                case WarpRequestCode.PRIVATE_CHAT: Each(chatListeners, l => l.onSendPrivateChatDone(r)); break;
                case WarpRequestCode.UPDATE_PEERS: Each(updateListeners, l => l.onSendUpdateDone(r)); break;
                case WarpRequestCode.START_GAME: Each(turnListeners, l => l.onStartGameDone(r)); break;
                case WarpRequestCode.STOP_GAME: Each(turnListeners, l => l.onStopGameDone(r)); break;
                case WarpRequestCode.MOVE: Each(turnListeners, l => l.onSendMoveDone(r)); break;
                case WarpNotifyCode.ROOM_CREATED: Each(notifyListeners, l => l.onRoomCreated(room)); break;
                case WarpNotifyCode.ROOM_DESTROYED: Each(notifyListeners, l => l.onRoomDestroyed(room)); break;
                case WarpNotifyCode.USER_JOINED_ROOM: Each(notifyListeners, l => l.onUserJoinedRoom(room, m.user)); break;
                case WarpNotifyCode.USER_LEFT_ROOM: Each(notifyListeners, l => l.onUserLeftRoom(room, m.user)); break;
                // No op in this stub ever reaches onUserLeftLobby, while AppWarp does notify
                // listeners when a user leaves the lobby.
                case WarpNotifyCode.USER_JOINED_LOBBY: Each(notifyListeners, l => l.onUserJoinedLobby(new LobbyData(m.room), m.user)); break;
                case WarpNotifyCode.CHAT: Each(notifyListeners, l => l.onChatReceived(new ChatEvent(m.user, m.text))); break;
                case WarpNotifyCode.PRIVATE_CHAT: Each(notifyListeners, l => l.onPrivateChatReceived(m.user, m.text)); break;
                case WarpNotifyCode.UPDATE_PEERS: Each(notifyListeners, l => l.onUpdatePeersReceived(new UpdateEvent(Convert.FromBase64String(m.text)))); break;
                // lockedPropertiesTable is always an empty dictionary here, whereas AppWarp passes
                // the room's locked properties.
                case WarpNotifyCode.ROOM_PROPERTIES: Each(notifyListeners, l => l.onUserChangeRoomProperty(room, m.user, Objects(m.props), new Dictionary<string, string>())); break;
                case WarpNotifyCode.GAME_STARTED: Each(notifyListeners, l => l.onGameStarted(m.user, m.room, m.next)); break;
                case WarpNotifyCode.GAME_STOPPED: Each(notifyListeners, l => l.onGameStopped(m.user, m.room)); break;
                case WarpNotifyCode.MOVE_COMPLETED: Each(notifyListeners, l => l.onMoveCompleted(new MoveEvent(m.user, m.text, m.next))); break;
            }
        }
    }
}

namespace com.shephertz.app42.gaming.multiplayer.client.command
{
    /// <summary>The result codes of the server's answers.</summary>
    public static class WarpResponseResultCode
    {
        /// <summary>
        /// Only these five codes are declared; AppWarp's class defines further result codes that
        /// this stub lacks.
        /// </summary>
        public const byte SUCCESS = 0;
        public const byte AUTH_ERROR = 1;
        public const byte RESOURCE_NOT_FOUND = 2;
        public const byte BAD_REQUEST = 4;
        public const byte CONNECTION_ERROR = 5;
    }

    /// <summary>WarpClient.GetConnectionState's values.</summary>
    public static class WarpConnectionState
    {
        /// <summary>
        /// AppWarp also has a RECOVERING state; this stub's state never takes that value, because
        /// RecoverConnection simply runs an ordinary Connect.
        /// </summary>
        public const byte CONNECTED = 0;
        public const byte CONNECTING = 1;
        public const byte DISCONNECTED = 2;
        public const byte DISCONNECTING = 3;
    }

    /// <summary>A request's op on the wire; its result comes back with the same op.</summary>
    public static class WarpRequestCode
    {
        public const string CONNECT = "connect", DISCONNECT = "disconnect";
        public const string SUBSCRIBE_LOBBY = "subscribeLobby", UNSUBSCRIBE_LOBBY = "unsubscribeLobby", JOIN_LOBBY = "joinLobby";
        public const string MATCH_ROOMS = "matchRooms", CREATE_ROOM = "createRoom", DELETE_ROOM = "deleteRoom";
        public const string JOIN_ROOM = "joinRoom", LEAVE_ROOM = "leaveRoom", SUBSCRIBE_ROOM = "subscribeRoom", UNSUBSCRIBE_ROOM = "unsubscribeRoom";
        public const string LIVE_ROOM_INFO = "liveRoomInfo", UPDATE_ROOM_PROPERTIES = "updateRoomProps";
        public const string SET_USER_DATA = "setUserData", LIVE_USER_INFO = "liveUserInfo", ONLINE_USERS = "onlineUsers";
        public const string CHAT = "chat", PRIVATE_CHAT = "privateChat", UPDATE_PEERS = "updatePeers";
        public const string START_GAME = "startGame", STOP_GAME = "stopGame", MOVE = "move";
    }

    /// <summary>A notification's op on the wire.</summary>
    public static class WarpNotifyCode
    {
        public const string ROOM_CREATED = "onRoomCreated", ROOM_DESTROYED = "onRoomDestroyed";
        public const string USER_JOINED_ROOM = "onUserJoinedRoom", USER_LEFT_ROOM = "onUserLeftRoom", USER_JOINED_LOBBY = "onUserJoinedLobby";
        public const string CHAT = "onChat", PRIVATE_CHAT = "onPrivateChat", UPDATE_PEERS = "onUpdatePeers", ROOM_PROPERTIES = "onRoomProperties";
        public const string GAME_STARTED = "onGameStarted", GAME_STOPPED = "onGameStopped", MOVE_COMPLETED = "onMoveCompleted";
    }
}

namespace com.shephertz.app42.gaming.multiplayer.client.message
{
    /// <summary>One line on the wire: a request, its result (same op, with result) or a notification.
    /// user: the user named or acting; room: a room id; text: chat, move, custom data or base64 bytes;
    /// next: the next turn; users: joined or online users (null for an empty room); rooms: matched ids.</summary>
    public class WarpMessage
    {
        public string op;
        public byte result;
        public string user, room, text, next;
        public string[] users, rooms, remove;
        public Dictionary<string, string> props;
        public int max;
        public bool turn;

        public WarpMessage() { }
        public WarpMessage(string op) { this.op = op; }
    }
}

namespace com.shephertz.app42.gaming.multiplayer.client.transformer
{
    using com.shephertz.app42.gaming.multiplayer.client.message;
    using Newtonsoft.Json;

    /// <summary>A WarpMessage to and from its line of JSON (fields left at their defaults are omitted).</summary>
    public static class WarpMessageCodec
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore };

        public static string Encode(WarpMessage message) { return JsonConvert.SerializeObject(message, settings); }
        public static WarpMessage Decode(string line) { return JsonConvert.DeserializeObject<WarpMessage>(line); }
    }
}

// Replacement of AppWarp's Unity client: WarpClient, talking to the AppWarp server stand-in
// (stubs/Servers). Requests go out at once; their results and the server's notifications are
// queued and handed to the registered listeners from Update(), on the game's thread.
using System;
using System.Collections.Generic;
using com.shephertz.app42.gaming.multiplayer.client.listener;

namespace com.shephertz.app42.gaming.multiplayer.client
{
    public class WarpClient
    {
        static WarpClient instance;

        public static void initialize(string apiKey, string host) { throw new NotImplementedException(); }
        public static WarpClient GetInstance() { return instance; }

        public void AddConnectionRequestListener(ConnectionRequestListener listener) { throw new NotImplementedException(); }
        public void AddChatRequestListener(ChatRequestListener listener) { throw new NotImplementedException(); }
        public void AddLobbyRequestListener(LobbyRequestListener listener) { throw new NotImplementedException(); }
        public void AddNotificationListener(NotifyListener listener) { throw new NotImplementedException(); }
        public void AddRoomRequestListener(RoomRequestListener listener) { throw new NotImplementedException(); }
        public void AddUpdateRequestListener(UpdateRequestListener listener) { throw new NotImplementedException(); }
        public void AddZoneRequestListener(ZoneRequestListener listener) { throw new NotImplementedException(); }
        public void AddTurnBasedRoomRequestListener(TurnBasedRoomListener listener) { throw new NotImplementedException(); }

        public void Update() { throw new NotImplementedException(); }
        public void Connect(string userName, string authData) { throw new NotImplementedException(); }
        public void Disconnect() { throw new NotImplementedException(); }
        public byte GetConnectionState() { throw new NotImplementedException(); }
        public void RecoverConnection() { throw new NotImplementedException(); }
        public void SubscribeLobby() { throw new NotImplementedException(); }
        public void UnsubscribeLobby() { throw new NotImplementedException(); }
        public void JoinLobby() { throw new NotImplementedException(); }
        public void GetRoomWithProperties(Dictionary<string, object> properties) { throw new NotImplementedException(); }
        public void CreateRoom(string name, string owner, int maxUsers, Dictionary<string, object> properties) { throw new NotImplementedException(); }
        public void CreateTurnRoom(string name, string owner, int maxUsers, Dictionary<string, object> properties, int turnTime) { throw new NotImplementedException(); }
        public void DeleteRoom(string roomId) { throw new NotImplementedException(); }
        public void JoinRoom(string roomId) { throw new NotImplementedException(); }
        public void LeaveRoom(string roomId) { throw new NotImplementedException(); }
        public void SubscribeRoom(string roomId) { throw new NotImplementedException(); }
        public void UnsubscribeRoom(string roomId) { throw new NotImplementedException(); }
        public void GetLiveRoomInfo(string roomId) { throw new NotImplementedException(); }
        public void UpdateRoomProperties(string roomId, Dictionary<string, object> addOrUpdate, List<string> remove) { throw new NotImplementedException(); }
        public void SetCustomUserData(string userName, string customData) { throw new NotImplementedException(); }
        public void GetLiveUserInfo(string userName) { throw new NotImplementedException(); }
        public void GetOnlineUsers() { throw new NotImplementedException(); }
        public void SendChat(string message) { throw new NotImplementedException(); }
        public void sendPrivateChat(string userName, string message) { throw new NotImplementedException(); }
        public void SendUpdatePeers(byte[] update) { throw new NotImplementedException(); }
        public void SendUDPUpdatePeers(byte[] update) { throw new NotImplementedException(); }
        public void startGame() { throw new NotImplementedException(); }
        public void stopGame() { throw new NotImplementedException(); }
        public void sendMove(string moveData) { throw new NotImplementedException(); }
    }
}

namespace com.shephertz.app42.gaming.multiplayer.client.command
{
    /// <summary>The result codes of the server's answers.</summary>
    public static class WarpResponseResultCode
    {
        public const byte SUCCESS = 0;
        public const byte AUTH_ERROR = 1;
        public const byte RESOURCE_NOT_FOUND = 2;
        public const byte BAD_REQUEST = 4;
        public const byte CONNECTION_ERROR = 5;
    }
}

namespace com.shephertz.app42.gaming.multiplayer.client.message
{
    public class WarpMessage { }
}

namespace com.shephertz.app42.gaming.multiplayer.client.transformer
{
    public static class WarpCodec { }
}

namespace com.shephertz.app42.paas.sdk.csharp.user
{
    public class User { }
}

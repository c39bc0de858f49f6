// Replacement of AppWarp's Unity client: the listener interfaces WarpClient delivers to, each
// with the callbacks for the requests and notifications it delivers.
using System.Collections.Generic;
using com.shephertz.app42.gaming.multiplayer.client.events;

namespace com.shephertz.app42.gaming.multiplayer.client.listener
{
    /// <summary>
    /// AppWarp's ConnectionRequestListener also declares onInitUDPDone; this stub declares only the
    /// connect and disconnect callbacks.
    /// </summary>
    public interface ConnectionRequestListener
    {
        void onConnectDone(ConnectEvent eventObj);
        void onDisconnectDone(ConnectEvent eventObj);
    }

    public interface ChatRequestListener
    {
        void onSendChatDone(byte result);
        void onSendPrivateChatDone(byte result);
    }

    public interface LobbyRequestListener
    {
        void onJoinLobbyDone(LobbyEvent eventObj);
        void onSubscribeLobbyDone(LobbyEvent eventObj);
        void onUnSubscribeLobbyDone(LobbyEvent eventObj);
    }

    /// <summary>
    /// AppWarp's NotifyListener also declares onUserPaused and onUserResumed, which this stub
    /// leaves out.
    /// </summary>
    public interface NotifyListener
    {
        void onRoomCreated(RoomData eventObj);
        void onRoomDestroyed(RoomData eventObj);
        void onUserLeftRoom(RoomData eventObj, string username);
        void onUserJoinedRoom(RoomData eventObj, string username);
        void onUserLeftLobby(LobbyData eventObj, string username);
        void onUserJoinedLobby(LobbyData eventObj, string username);
        void onChatReceived(ChatEvent eventObj);
        void onPrivateChatReceived(string sender, string message);
        void onUpdatePeersReceived(UpdateEvent eventObj);
        void onUserChangeRoomProperty(RoomData roomData, string sender, Dictionary<string, object> properties, Dictionary<string, string> lockedPropertiesTable);
        void onMoveCompleted(MoveEvent moveEvent);
        void onGameStarted(string sender, string roomId, string nextTurn);
        void onGameStopped(string sender, string roomId);
    }

    public interface RoomRequestListener
    {
        void onSubscribeRoomDone(RoomEvent eventObj);
        void onUnSubscribeRoomDone(RoomEvent eventObj);
        void onJoinRoomDone(RoomEvent eventObj);
        void onLeaveRoomDone(RoomEvent eventObj);
        void onGetLiveRoomInfoDone(LiveRoomInfoEvent eventObj);
        void onUpdatePropertyDone(LiveRoomInfoEvent eventObj);
    }

    public interface UpdateRequestListener
    {
        void onSendUpdateDone(byte result);
    }

    public interface ZoneRequestListener
    {
        void onDeleteRoomDone(RoomEvent eventObj);
        void onCreateRoomDone(RoomEvent eventObj);
        void onGetOnlineUsersDone(AllUsersEvent eventObj);
        void onGetLiveUserInfoDone(LiveUserInfoEvent eventObj);
        void onSetCustomUserDataDone(LiveUserInfoEvent eventObj);
        void onGetMatchedRoomsDone(MatchedRoomsEvent eventObj);
    }

    public interface TurnBasedRoomListener
    {
        void onSendMoveDone(byte result);
        void onStartGameDone(byte result);
        void onStopGameDone(byte result);
    }
}

/*
 * Turns each AppWarp client callback into game-level events. Most handlers cast the server's
 * result byte to GameNetworkConnectionState. On SUCCESS they forward the event data to one of the
 * game's delegate classes, and on any other result they raise GameDelegate.RaiseOnGameError with a
 * category and a message. Every callback also prepends a line to an in-memory debug text that
 * getDebug returns. Some handlers chain the next request: a lobby subscribe joins the lobby, and a
 * room list deletes each room. A successful lobby or room join sets state to 1, which sendMsg
 * needs before it sends chat. Handlers also write shared values on GameManager.Instance and the
 * appwarp singleton.
 */
using System;
using System.Collections.Generic;
using com.shephertz.app42.gaming.multiplayer.client;
using com.shephertz.app42.gaming.multiplayer.client.events;
using com.shephertz.app42.gaming.multiplayer.client.listener;
using com.shephertz.app42.gaming.multiplayer.client.transformer;
using com.shephertz.app42.paas.sdk.csharp.user;
using Newtonsoft.Json;
using UnityEngine;
using Object = System.Object;

namespace AssemblyCSharp
{
	public class Listener : ConnectionRequestListener ,ChatRequestListener,LobbyRequestListener,NotifyListener,RoomRequestListener,UpdateRequestListener,ZoneRequestListener,TurnBasedRoomListener
    {
        /// <summary>
        /// Starts at 0 and becomes 1 only after onJoinLobbyDone or onJoinRoomDone succeeds. Nothing
        /// in this class sets it back, so chat stays enabled after a leave or disconnect.
        /// </summary>
        private int state;
        /// <summary>
        /// Holds every logged message, newest first, joined by newlines. Nothing here trims it, so
        /// it keeps everything since the listener was created.
        /// </summary>
        private string debug = string.Empty;

        #region implementation

        public Listener()
        { 

        }

        /// <summary>
        /// Prepends rather than appends, so the latest message is on top. For example, Log("a")
        /// followed by Log("b") leaves debug as "b\na\n".
        /// </summary>
        internal void Log(String msg)
        {
            debug = msg + "\n" + debug;
        }

        public string getDebug()
        {
            return debug;
        }

        public void onConnectDone(ConnectEvent eventObj)
        {
            // The cast only relabels the byte. The test below compares the raw byte with SUCCESS
            // cast to byte, which gives the same answer as comparing state.
            GameNetworkConnectionState state = (GameNetworkConnectionState)eventObj.getResult();
            if (eventObj.getResult() == (byte)GameNetworkConnectionState.SUCCESS)
            {
                // The flag is cleared before the connect event is raised, so handlers of that
                // event already see it as false.
                GameManager.Instance.isManualyDisconnected = false;
                ConnectionRequestDelegate.RaiseOnConnectToNetwork(state);
                Debug.Log("Connection Done");
            }
            else
            {
                // A failed connect raises no connect event at all, only a NETWORK game error with
                // an empty message.
                GameDelegate.RaiseOnGameError(GameErrorType.NETWORK, state, string.Empty);
            }

            // This runs for both outcomes, after the event or error has been raised.
            Log("onConnectDone : " + eventObj.getResult());
        }


        public void onLog(string message)
        {
            Log(message);
        }

        public void onDisconnectDone(ConnectEvent eventObj)
        {
            // Same result-to-state cast as in onConnectDone. Here the comparison uses the enum
            // directly.
            GameNetworkConnectionState state = (GameNetworkConnectionState)eventObj.getResult();
            if (state == GameNetworkConnectionState.SUCCESS)
            {
                // The stored room id is emptied before the disconnect event fires, so handlers
                // never see a stale room after a clean disconnect.
                appwarp.GetInstance().myCurrentRoomId = string.Empty;
                ConnectionRequestDelegate.RaiseOnDisconnectToNetwork(state);
                // Unlike onConnectDone, the flag is reset after the event is raised, so disconnect
                // handlers still see the value it had before.
                GameManager.Instance.isManualyDisconnected = false;
            }
            else
            {
                GameDelegate.RaiseOnGameError(GameErrorType.NETWORK, state, string.Empty);
            }

            Log("onDisconnectDone : " + eventObj.getResult());
        }

        /// <summary>
        /// The UDP initialisation result is ignored here.
        /// </summary>
        public void onInitUDPDone(byte resultCode)
        {

        }

        public void onJoinLobbyDone(LobbyEvent eventObj)
        {
            GameNetworkConnectionState state = (GameNetworkConnectionState)eventObj.getResult();
            Log("onJoinLobbyDone : " + eventObj.getResult());
            // On success, the lobby info from the event is passed on together with the state.
            if (eventObj.getResult() == (byte)GameNetworkConnectionState.SUCCESS)
            {
                // This enables sendMsg. A lobby join is enough to allow chat even before any room
                // is joined.
                this.state = 1;
                LobbyRequestDelegate.RaiseOnJoinLobbyDone(state, eventObj.getInfo());
            }
            else
            {
                // On failure the error is only reported, and state keeps its previous value.
                GameDelegate.RaiseOnGameError(GameErrorType.LOBBY, state, "Error In Joining Lobby");
            }

        }

        public void onLeaveLobbyDone(LobbyEvent eventObj)
        {
            Log("onLeaveLobbyDone : " + eventObj.getResult());
        }

        public void onSubscribeLobbyDone(LobbyEvent eventObj)
        {
            GameNetworkConnectionState state = (GameNetworkConnectionState)eventObj.getResult();

            Log("onSubscribeLobbyDone : " + eventObj.getResult());
            // Success chains straight into JoinLobby, so a lobby subscribe is always followed by
            // onJoinLobbyDone.
            if (eventObj.getResult() == (byte)GameNetworkConnectionState.SUCCESS)
            {
                WarpClient.GetInstance().JoinLobby();
            }
            else
            {
                GameDelegate.RaiseOnGameError(GameErrorType.LOBBY, state, "Error In Subscribing Lobby");
            }

        }

        public void onUnSubscribeLobbyDone(LobbyEvent eventObj)
        {
            Log("onUnSubscribeLobbyDone : " + eventObj.getResult());
        }

        public void onGetLiveLobbyInfoDone(LiveRoomInfoEvent eventObj)
        {
            Log("onGetLiveLobbyInfoDone : " + ((RoomEvent)eventObj).getResult());
        }

        public void onDeleteRoomDone(RoomEvent eventObj)
        {
            Log("onDeleteRoomDone : " + eventObj.getResult());
        }

        public void onGetAllRoomsDone(AllRoomsEvent eventObj)
        {
            GameNetworkConnectionState state = (GameNetworkConnectionState)eventObj.getResult();
            // The log line is written only on success. On failure only the game error is raised.
            if (eventObj.getResult() == (byte)GameNetworkConnectionState.SUCCESS)
            {
                Log("onGetAllRoomsDone : " + eventObj.getResult());
                // Each room id the server returns gets a delete request, so this handler clears
                // every room in the list. An empty list sends nothing. getRoomIds is called again
                // on every pass.
                for (int i = 0; i < eventObj.getRoomIds().Length; i++)
                {
                    Debug.Log(eventObj.getRoomIds()[i]);
                    // Each delete result comes back through onDeleteRoomDone, which only logs it.
                    WarpClient.GetInstance().DeleteRoom(eventObj.getRoomIds()[i]);
                }
            }
            else
            {
                GameDelegate.RaiseOnGameError(GameErrorType.ROOM, state, "Error In Getting All Room");
            }

        }

        public void onCreateRoomDone(RoomEvent eventObj)
        {
            GameNetworkConnectionState state = (GameNetworkConnectionState)eventObj.getResult();
            Log("onCreateRoomDone : " + eventObj.getResult());
            if (state == GameNetworkConnectionState.SUCCESS)
            {
                // Only the room data reaches ZoneRequestDelegate. The result is cast again rather
                // than reusing state, but the value is the same.
                ZoneRequestDelegate.RaiseOnCreateRoomDone((GameNetworkConnectionState)eventObj.getResult(), eventObj.getData());

            }
            else
            {
                GameDelegate.RaiseOnGameError(GameErrorType.ROOM, state, "Error In Creating Room");
            }

        }

        public void onGetOnlineUsersDone(AllUsersEvent eventObj)
        {
            Log("onGetOnlineUsersDone : " + eventObj.getResult());
            // This is forwarded with no result check, so subscribers of the all-users event get
            // failed results too and must test getResult themselves.
            ZoneRequestDelegate.RaiseOnGetAllUserDone(eventObj);
        }

        public void onGetLiveUserInfoDone(LiveUserInfoEvent eventObj)
        {
            GameNetworkConnectionState state = (GameNetworkConnectionState)eventObj.getResult();

            // The log shows the custom data, not the result code.
            Log("onGetLiveUserInfoDone : " + eventObj.getCustomData());
            if (state == GameNetworkConnectionState.SUCCESS)
            {
                ZoneRequestDelegate.RaiseOnGetLiveUserInfoDone(eventObj);
            }
            else
            {
                GameDelegate.RaiseOnGameError(GameErrorType.ROOM, state, "Error In Getting Live User Info");
            }
        }

        public void onSetCustomUserDataDone(LiveUserInfoEvent eventObj)
        {
            GameNetworkConnectionState state = (GameNetworkConnectionState)eventObj.getResult();
            if (state == GameNetworkConnectionState.SUCCESS)
            {
                ZoneRequestDelegate.RaiseOnSetCustomUserDataSuccess(eventObj);
            }
            else
            {
                // A failure raises two events: the specific fail event, which carries no data, and
                // then the general ROOM game error.
                ZoneRequestDelegate.RaiseOnSetCustomUserDataFail();
                GameDelegate.RaiseOnGameError(GameErrorType.ROOM, state, "Error In Setting Custom User Data");
            }
            Log("onSetCustomUserDataDone : " + eventObj.getResult());
        }

        public void onGetMatchedRoomsDone(MatchedRoomsEvent eventObj)
        {
            GameNetworkConnectionState state = (GameNetworkConnectionState)eventObj.getResult();
            if (state == GameNetworkConnectionState.SUCCESS)
            {
                Log("GetMatchedRooms event received with success status");
                ZoneRequestDelegate.RaiseOnGetMatchedRoomsDone(eventObj);
            }
            else
            {
                Log("GetMatchedRooms event received with failed status");
                // The error text is passed on exactly as written.
                GameDelegate.RaiseOnGameError(GameErrorType.ROOM, state, "Error In Getting Mach Room");
            }

        }

        public void onSubscribeRoomDone(RoomEvent eventObj)
        {
            Log("onSubscribeRoomDone : " + eventObj.getResult());
            GameNetworkConnectionState state = (GameNetworkConnectionState)eventObj.getResult();
            // Both branches hand the room data to RoomRequestDelegate, so a subscriber learns
            // which room failed as well as which one succeeded.
            if (state == GameNetworkConnectionState.SUCCESS)
            {
                RoomRequestDelegate.RaiseOnSubscribeRoomSucess(eventObj.getData());
            }
            else
            {
                RoomRequestDelegate.RaiseOnSubscribeRoomFail(eventObj.getData());
                // This is the only handler that reports with the SUBSCRIBEROOM category. The other
                // room callbacks use ROOM.
                GameDelegate.RaiseOnGameError(GameErrorType.SUBSCRIBEROOM, state, "Error In Room Subscription");
            }
        }

        public void onUnSubscribeRoomDone(RoomEvent eventObj)
        {
            Log("onUnSubscribeRoomDone : " + eventObj.getResult());
            GameNetworkConnectionState state = (GameNetworkConnectionState)eventObj.getResult();
            if (state == GameNetworkConnectionState.SUCCESS)
            {
                // The whole event is forwarded here, not just its room data as the subscribe and
                // join handlers do.
                RoomRequestDelegate.RaiseOnUnSubscribeRoom(eventObj);
            }
            else
            {
                GameDelegate.RaiseOnGameError(GameErrorType.ROOM, state, "Error In UnSubscribing Room");
            }
        }

        public void onJoinRoomDone(RoomEvent eventObj)
        {
            Log("onJoinRoomDone : " + eventObj.getResult());
            GameNetworkConnectionState state = (GameNetworkConnectionState)eventObj.getResult();
            if (state == GameNetworkConnectionState.SUCCESS)
            {
                // A room join enables sendMsg in the same way a lobby join does.
                this.state = 1;
                RoomRequestDelegate.RaiseOnJoinRoomSucess(eventObj.getData());
            }
            else
            {
                // As with subscribe, a failed join first raises its own fail event with the room
                // data and then the general error.
                RoomRequestDelegate.RaiseOnJoinRoomFail(eventObj.getData());
                GameDelegate.RaiseOnGameError(GameErrorType.ROOM, state, "Error In Room Join Fail");
            }
        }

        public void onLockPropertiesDone(byte result)
        {
            Log("onLockPropertiesDone : " + result);
        }

        public void onUnlockPropertiesDone(byte result)
        {
            Log("onUnlockPropertiesDone : " + result);
        }

        public void onLeaveRoomDone(RoomEvent eventObj)
        {
            Log("onLeaveRoomDone : " + eventObj.getResult());
            GameNetworkConnectionState state = (GameNetworkConnectionState)eventObj.getResult();
            // Only success is forwarded. A failed leave is logged above but raises no event or
            // error.
            if (state == GameNetworkConnectionState.SUCCESS)
            {
                RoomRequestDelegate.RaiseOnLeaveRoom(eventObj);
            }
            else
            {

            }
        }

        public void onGetLiveRoomInfoDone(LiveRoomInfoEvent eventObj)
        {
            Log("onGetLiveRoomInfoDone : " + ((RoomEvent)eventObj).getResult());
            GameNetworkConnectionState state = (GameNetworkConnectionState)((RoomEvent)eventObj).getResult();
            if (state == GameNetworkConnectionState.SUCCESS)
            {
                // The room properties are cached on GameManager before the success event is
                // raised, so handlers can read the fresh values from there.
                GameManager.Instance.myRoomProperties = eventObj.getProperties();
                RoomRequestDelegate.RaiseOnGetLiveRoomInfoSuccess(eventObj);
            }
            else
            {
                RoomRequestDelegate.RaiseOnGetLiveRoomInfoFail();
                GameDelegate.RaiseOnGameError(GameErrorType.ROOM, state, "Error In Get Room Info");
            }


        }

        public void onSetCustomRoomDataDone(LiveRoomInfoEvent eventObj)
        {
            Log("onSetCustomRoomDataDone : " + ((RoomEvent)eventObj).getResult());
        }

        public void onUpdatePropertyDone(LiveRoomInfoEvent eventObj)
        {
            GameNetworkConnectionState state = (GameNetworkConnectionState)((RoomEvent)eventObj).getResult();
            if (state == GameNetworkConnectionState.SUCCESS)
            {
                // On success the properties are cached on GameManager but no delegate event is
                // raised. Readers must poll myRoomProperties to see the change.
                GameManager.Instance.myRoomProperties = eventObj.getProperties();
                Log("UpdateProperty event received with success status");
            }
            else
            {
                GameDelegate.RaiseOnGameError(GameErrorType.ROOM, state, "Error In Updating Room Property");
                Log("Update Propert event received with fail status. Status is :" + ((RoomEvent)eventObj).getResult().ToString());
            }


        }

        #endregion
        public void onSendChatDone(byte result)
        {
            Log("onSendChatDone result : " + result);
        }

        public void onSendPrivateChatDone(byte result)
        {
            Log("onSendPrivateChatDone : " + result);
        }

        #region NOTIFICATIONS
        /// <summary>
        /// Peer-update send results are ignored.
        /// </summary>
        public void onSendUpdateDone(byte result)
        {

        }

        public void onRoomCreated(RoomData eventObj)
        {
            Log("onRoomCreated");
        }

        public void onRoomDestroyed(RoomData eventObj)
        {
            Log("onRoomDestroyed");
        }

        public void onUserLeftRoom(RoomData eventObj, String username)
        {
            // Observers are notified before the log line is written.
            NotifyDelegate.RaiseOnUserLeftRoom(eventObj, username);
            Log("onUserLeftRoom : " + username);
        }

        public void onUserJoinedRoom(RoomData eventObj, String username)
        {
            NotifyDelegate.RaiseOnUserJoinedRoom(eventObj, username);
            // A join is written only to the Unity console, not to the debug text that getDebug
            // returns.
            Debug.Log("onUserJoinedRoom : " + username);
        }

        public void onUserLeftLobby(LobbyData eventObj, String username)
        {
            Log("onUserLeftLobby : " + username);
        }

        public void onUserJoinedLobby(LobbyData eventObj, String username)
        {
            Log("onUserJoinedLobby : " + username);
        }

        public void onUserChangeRoomProperty(RoomData roomData, String sender, Dictionary<String, Object> properties, Dictionary<String, String> lockedPropertiesTable)
        {
            Log("onUserChangeRoomProperty : " + sender);
        }

        public void onPrivateChatReceived(String sender, String message)
        {
            Log("onPrivateChatReceived : " + sender);
            NotifyDelegate.RaisePrivateChatReceived(sender, message);
        }
        public void onMoveCompleted(MoveEvent move)
        {
            // The move payload is a JSON string parsed into MoveData with Newtonsoft.Json.
            MoveData moveData = JsonConvert.DeserializeObject<MoveData>(move.getMoveData());
            // Whatever next-player id the payload carried is overwritten with the server's next
            // turn before the data is raised. The server's turn order therefore wins.
            moveData.nextPlayerId = move.getNextTurn();
            GameNetworkMessageDelegate.RaiseOnGameMoveDataReceived(moveData);
           
            Log("onMoveCompleted by : " + move.getSender() + " And Next Move Will Be : " + move.getNextTurn());
            Debug.Log("onMoveCompleted by : " + move.getSender() + " And Next Move Will Be : " + move.getNextTurn());
        }

        public void onChatReceived(ChatEvent eventObj)
        {
            Log(eventObj.getSender() + " sended " + eventObj.getMessage());
            // Observers get the whole chat event, with sender and message.
            NotifyDelegate.RaiseOnChatReceived(eventObj);
            
        }

        public void onUpdatePeersReceived(UpdateEvent eventObj)
        {
            Log("onUpdatePeersReceived");
        }
        #endregion

        #region TURN
        /// <summary>
        /// Turn-room overload without the locked-properties table. It logs the room id, the sender
        /// and then each key and value as separate lines.
        /// </summary>
        public void onUserChangeRoomProperty(RoomData roomData, string sender, Dictionary<string, object> properties)
        {
            Log("Notification for User Changed Room Propert received");
            Log(roomData.getId());
            Log(sender);
            foreach (KeyValuePair<string, object> item in properties)
            {
                Log("KEY:" + item.Key);
                Log("VALUE:" + item.Value.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Chat is sent only once state is 1. Before any successful lobby or room join, the message
        /// is silently dropped.
        /// </summary>
        public void sendMsg(String msg)
        {
            if (state == 1)
            {

                WarpClient.GetInstance().SendChat(msg);
            }
        }

        public void onUserPaused(string locid, bool isLobby, string username)
        {
            Log("onUserPaused : locid - " + locid + " isLobby - " + isLobby + " username - " + username);
        }

        public void onUserResumed(string locid, bool isLobby, string username)
        {
            Log("onUserResumed : locid - " + locid + " isLobby - " + isLobby + " username - " + username);
        }

        public void onGameStarted(string sender, string roomId, string nextTurn)
        {
            // The server's first-turn user is handed to GameManager before anything is logged.
            GameManager.Instance.AquireFirstTurnFromServer(nextTurn);
            Log("onGameStarted : sender - " + sender + " roomId - " + roomId + " nextTurn - " + nextTurn);
            Debug.Log("onGameStarted : sender - " + sender + " roomId - " + roomId + " nextTurn - " + nextTurn);

        }

        public void onGameStopped(string sender, string roomId)
        {
            Log("onGameStarted : sender - " + sender + " roomId - " + roomId);
            Debug.Log("onGameStarted : sender - " + sender + " roomId - " + roomId);
        }

        /// <summary>
        /// Move, start and stop results below are only logged, so a failed send raises no game
        /// error.
        /// </summary>
        public void onSendMoveDone(byte result)
        {
            Log("onSendMoveDone : " + result.ToString());
            Debug.Log("onSendMoveDone : " + result.ToString());
        }

        public void onStartGameDone(byte result)
        {
            Log("StartGameDone : " + result.ToString());
            Debug.Log("StartGameDone");
        }

        public void onStopGameDone(byte result)
        {
            Log("StopGameDone : " + result.ToString());
            Debug.Log("StopGameDone");
        }

        /// <summary>
        /// Move history results are ignored.
        /// </summary>
        public void onGetMoveHistoryDone(byte result, MoveEvent[] moves)
        {
        }
    }
}

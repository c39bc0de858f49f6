/*
 * A MonoBehaviour version of the same listener interfaces that drives a matchmaking chain through
 * an appwarp1 component on the same GameObject. A matched-rooms result either subscribes to the
 * first room or creates a turn room, a created room is subscribed, and a subscribed room is
 * joined. A successful join, like a successful lobby join, sets state to 1. Each step reads and
 * writes the room id in m_apppwarp.roomid, so that field carries the chain from one callback to
 * the next. Chat text, peer byte updates and user-left notices go on to appwarp1. sendMsg and
 * sendBytes send only once state is 1.
 */
using System;
using System.Collections.Generic;
using com.shephertz.app42.gaming.multiplayer.client;
using com.shephertz.app42.gaming.multiplayer.client.events;
using com.shephertz.app42.gaming.multiplayer.client.listener;
using UnityEngine;
using Object = System.Object;

namespace AssemblyCSharp
{
    public class Listener1 : MonoBehaviour , ConnectionRequestListener ,ChatRequestListener,LobbyRequestListener,NotifyListener,RoomRequestListener,UpdateRequestListener,ZoneRequestListener,TurnBasedRoomListener
    {
        /// <summary>
        /// Set to 1 by a successful lobby or room join and never reset here. It gates both sendMsg
        /// and sendBytes.
        /// </summary>
        private int state;
        private string debug = string.Empty;
        #region implementation
        /// <summary>
        /// Assigned in Start. Callbacks that use it before Start has run would find it null.
        /// </summary>
        private appwarp1 m_apppwarp;

        void Log(String msg)
        {
            // Newest message first, the same prepend scheme as Listener.Log.
            debug = msg + "\n" + debug;
        }

        public string getDebug()
        {
            return debug;
        }
        void Start()
        {
            // Needs an appwarp1 component on the same GameObject. Without one, GetComponent
            // returns null and the room and message callbacks cannot reach it.
            m_apppwarp = GetComponent<appwarp1>();
        }


        public void onConnectDone(ConnectEvent eventObj)
        {
            if (eventObj.getResult() == (byte)GameNetworkConnectionState.SUCCESS)
            {
            }

            Log("onConnectDone : " + eventObj.getResult());
        }

        public void onInitUDPDone(byte res)
        {

        }

        public void onLog(string message)
        {
            Log(message);
        }

        public void onDisconnectDone(ConnectEvent eventObj)
        {
            Log("onDisconnectDone : " + eventObj.getResult());
        }
        public void onJoinLobbyDone(LobbyEvent eventObj)
        {
            Log("onJoinLobbyDone : " + eventObj.getResult());

            if (eventObj.getResult() == (byte)GameNetworkConnectionState.SUCCESS)
            {
                // A lobby join alone is enough to enable chat and peer updates.
                state = 1;
            }
        }

        public void onLeaveLobbyDone(LobbyEvent eventObj)
        {
            Log("onLeaveLobbyDone : " + eventObj.getResult());
        }

        public void onSubscribeLobbyDone(LobbyEvent eventObj)
        {
            Log("onSubscribeLobbyDone : " + eventObj.getResult());

            // Success chains into JoinLobby, whose result arrives at onJoinLobbyDone.
            if (eventObj.getResult() == (byte)GameNetworkConnectionState.SUCCESS)
            {
                WarpClient.GetInstance().JoinLobby();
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
            // Unlike Listener, this version only logs the room list and deletes nothing.
            Log("onGetAllRoomsDone : " + eventObj.getResult());

        }

        public void onCreateRoomDone(RoomEvent eventObj)
        {
            Log("onCreateRoomDone : " + eventObj.getResult());
            // The result byte is compared with Equals against SUCCESS cast to byte. This is the
            // same test the other handlers make with ==.
            if (eventObj.getResult().Equals((byte)GameNetworkConnectionState.SUCCESS))
            {
                // The new room's id is stored first so that onSubscribeRoomDone can join the same
                // room.
                m_apppwarp.roomid = eventObj.getData().getId();

                // Subscribe goes before join. onSubscribeRoomDone sends the join only after this
                // succeeds.
                WarpClient.GetInstance().SubscribeRoom(m_apppwarp.roomid);
            }

        }

        public void onGetOnlineUsersDone(AllUsersEvent eventObj)
        {
            Log("onGetOnlineUsersDone : " + eventObj.getResult());
        }

        public void onGetLiveUserInfoDone(LiveUserInfoEvent eventObj)
        {
            Log("onGetLiveUserInfoDone : " + eventObj.getResult());
        }

        public void onSetCustomUserDataDone(LiveUserInfoEvent eventObj)
        {
            Log("onSetCustomUserDataDone : " + eventObj.getResult());
        }

        public void onGetMatchedRoomsDone(MatchedRoomsEvent eventObj)
        {
            // A failed matched-rooms query does nothing beyond the log above, so matchmaking stops
            // there.
            if (eventObj.getResult() == (byte)GameNetworkConnectionState.SUCCESS)
            {
                Log("GetMatchedRooms event received with success status");
                // When any rooms match, the first in the returned order is taken and no others are
                // tried.
                if (eventObj.getRoomsData().Length > 0)
                {
                    m_apppwarp.roomid = eventObj.getRoomsData()[0].getId();
                    WarpClient.GetInstance().SubscribeRoom(m_apppwarp.roomid);
                }
                else
                {
                    Dictionary<string, object> properties = new Dictionary<string, object>();
                    // The flag is stored as the string "false", not a bool, so readers must
                    // compare strings.
                    properties.Add("isRoomFull", "false");
                    // Creates a turn room with appwarp1.username, "admin", 6, the properties and
                    // 20. Its result arrives at onCreateRoomDone, which subscribes and so
                    // continues the chain.
                    WarpClient.GetInstance().CreateTurnRoom(appwarp1.username, "admin", 6, properties, 20);
                }

            }
        }

        public void onSubscribeRoomDone(RoomEvent eventObj)
        {
            if (eventObj.getResult() == (byte)GameNetworkConnectionState.SUCCESS)
            {
                // Joins whichever id was stored last, by onCreateRoomDone or by
                // onGetMatchedRoomsDone. A failed subscribe ends the chain.
                WarpClient.GetInstance().JoinRoom(m_apppwarp.roomid);
            }
            Log("onSubscribeRoomDone : " + eventObj.getResult());
        }

        public void onUnSubscribeRoomDone(RoomEvent eventObj)
        {
            Log("onUnSubscribeRoomDone : " + eventObj.getResult());
        }

        public void onJoinRoomDone(RoomEvent eventObj)
        {
            if (eventObj.getResult() == (byte)GameNetworkConnectionState.SUCCESS)
            {
                // Only a successful join enables sending. A failure just logs the result.
                state = 1;
            }
            Log("onJoinRoomDone : " + eventObj.getResult());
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
        }

        public void onGetLiveRoomInfoDone(LiveRoomInfoEvent eventObj)
        {
            Log("onGetLiveRoomInfoDone : " + ((RoomEvent)eventObj).getResult());
        }

        public void onSetCustomRoomDataDone(LiveRoomInfoEvent eventObj)
        {
            Log("onSetCustomRoomDataDone : " + ((RoomEvent)eventObj).getResult());
        }

        public void onUpdatePropertyDone(LiveRoomInfoEvent eventObj)
        {
            if (((RoomEvent)eventObj).getResult() == (byte)GameNetworkConnectionState.SUCCESS)
            {
                Log("UpdateProperty event received with success status");
            }
            else
            {
                Log("Update Propert event received with fail status. Status is :" + ((RoomEvent)eventObj).getResult().ToString());
            }


        }

        public void onSendChatDone(byte result)
        {
            Log("onSendChatDone result : " + result);
        }

        public void onSendPrivateChatDone(byte result)
        {
            Log("onSendPrivateChatDone : " + result);
        }
        #endregion

        #region NOTIFICATIONS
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
            Log("onUserLeftRoom : " + username);
            // Hands the leaving user's name to appwarp1.
            m_apppwarp.onUserLeft(username);
        }

        public void onUserJoinedRoom(RoomData eventObj, String username)
        {
            Log("onUserJoinedRoom : " + username);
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

        }
        public void onMoveCompleted(MoveEvent move)
        {
            Log("onMoveCompleted by : " + move.getSender());
        }

        public void onChatReceived(ChatEvent eventObj)
        {
            // Sender and text go to appwarp1.onMsg without being logged here.
            m_apppwarp.onMsg(eventObj.getSender(), eventObj.getMessage());
        }

        public void onUpdatePeersReceived(UpdateEvent eventObj)
        {
            // The raw update bytes go unchanged to appwarp1.onBytes.
            m_apppwarp.onBytes(eventObj.getUpdate());
        }
        #endregion

        #region TURN
        public void onUserChangeRoomProperty(RoomData roomData, string sender, Dictionary<string, object> properties)
        {
            Log("Notification for User Changed Room Property received");
            Log(roomData.getId());
            Log(sender);
            foreach (KeyValuePair<string, object> item in properties)
            {
                Log("KEY:" + item.Key);
                Log("VALUE:" + item.Value.ToString());
            }
        }
        #endregion


        #region Uncompare

        public void onUserPaused(string locid, bool isLobby, string username)
        {
            Log("onUserPaused : " + locid);
        }

        public void onUserResumed(string locid, bool isLobby, string username)
        {
            Log("onUserResumed : " + locid);
        }

        public void onGameStarted(string sender, string roomId, string nextTurn)
        {
            Log("onGameStarted : " + sender);
        }

        public void onGameStopped(string sender, string roomId)
        {
            Log("onGameStopped : " + sender);
        }
        #endregion

        public void sendMsg(String msg)
        {
            // A message sent before any successful join is silently dropped.
            if (state == 1)
            {

                WarpClient.GetInstance().SendChat(msg);
            }
        }

        /// <summary>
        /// Sends raw bytes to the room's peers, over UDP when useUDP is true and through the normal
        /// update channel otherwise. Both are dropped while state is not 1. The UDP path sends
        /// whatever onInitUDPDone reported, since that result is ignored.
        /// </summary>
        public void sendBytes(byte[] msg, bool useUDP)
        {
            if (state == 1)
            {
                if (useUDP)
                {
                    WarpClient.GetInstance().SendUDPUpdatePeers(msg);
                }
                else
                {
                    WarpClient.GetInstance().SendUpdatePeers(msg);

                }
            }
        }

        public void onGetMoveHistoryDone(byte result, MoveEvent[] moves)
        {
            Log("onGetMoveHistoryDone");
        }

        public void onSendMoveDone(byte result)
        {
            Log("onSendMoveDone" + result);
        }

        public void onStartGameDone(byte result)
        {
            Log("onStartGameDone" + result);
        }

        public void onStopGameDone(byte result)
        {
            Log("onStopGameDone" + result);

        }
    }
}

// Replacement of AppWarp's Unity client (com.shephertz.app42.gaming.multiplayer.client): the events
// that WarpClient hands to the listeners, with the getters the game reads.
using System.Collections.Generic;

namespace com.shephertz.app42.gaming.multiplayer.client.events
{
    /// <summary>
    /// RoomData in this stub keeps only the id, whereas AppWarp's RoomData also reports the room's
    /// name, owner and maximum number of users.
    /// </summary>
    public class RoomData
    {
        readonly string id;

        public RoomData(string id) { this.id = id; }

        public string getId() { return id; }
    }

    public class LobbyData : RoomData
    {
        public LobbyData(string id) : base(id) { }
    }

    public class ConnectEvent
    {
        readonly byte result;

        public ConnectEvent(byte result) { this.result = result; }

        public byte getResult() { return result; }
    }

    public class LobbyEvent
    {
        readonly byte result;
        readonly LobbyData info;

        public LobbyEvent(byte result, LobbyData info)
        {
            this.result = result;
            this.info = info;
        }

        public byte getResult() { return result; }
        public LobbyData getInfo() { return info; }
    }

    public class RoomEvent
    {
        readonly byte result;
        readonly RoomData data;

        public RoomEvent(byte result, RoomData data)
        {
            this.result = result;
            this.data = data;
        }

        public byte getResult() { return result; }
        public RoomData getData() { return data; }
    }

    public class LiveRoomInfoEvent : RoomEvent
    {
        readonly string[] joinedUsers;
        readonly Dictionary<string, object> properties;

        /// <summary>joinedUsers is null for an empty room.</summary>
        public LiveRoomInfoEvent(byte result, RoomData data, string[] joinedUsers, Dictionary<string, object> properties) : base(result, data)
        {
            this.joinedUsers = joinedUsers;
            this.properties = properties;
        }

        public string[] getJoinedUsers() { return joinedUsers; }
        public Dictionary<string, object> getProperties() { return properties; }
    }

    public class AllRoomsEvent
    {
        readonly byte result;
        readonly string[] roomIds;

        public AllRoomsEvent(byte result, string[] roomIds)
        {
            this.result = result;
            this.roomIds = roomIds;
        }

        public byte getResult() { return result; }
        public string[] getRoomIds() { return roomIds; }
    }

    public class AllUsersEvent
    {
        readonly byte result;
        readonly string[] userNames;

        public AllUsersEvent(byte result, string[] userNames)
        {
            this.result = result;
            this.userNames = userNames;
        }

        public byte getResult() { return result; }
        public string[] getUserNames() { return userNames; }
    }

    public class LiveUserInfoEvent
    {
        readonly byte result;
        readonly string name, customData;

        public LiveUserInfoEvent(byte result, string name, string customData)
        {
            this.result = result;
            this.name = name;
            this.customData = customData;
        }

        public byte getResult() { return result; }
        public string getName() { return name; }
        /// <summary>Null when the user has published no data.</summary>
        public string getCustomData() { return customData; }
    }

    public class MatchedRoomsEvent
    {
        readonly byte result;
        readonly RoomData[] rooms;

        public MatchedRoomsEvent(byte result, RoomData[] rooms)
        {
            this.result = result;
            this.rooms = rooms;
        }

        public byte getResult() { return result; }
        public RoomData[] getRoomsData() { return rooms; }
    }

    /// <summary>
    /// Unlike AppWarp's ChatEvent, this one carries no location, so a handler cannot tell which
    /// room or lobby a message came from.
    /// </summary>
    public class ChatEvent
    {
        readonly string sender, message;

        public ChatEvent(string sender, string message)
        {
            this.sender = sender;
            this.message = message;
        }

        public string getSender() { return sender; }
        public string getMessage() { return message; }
    }

    /// <summary>
    /// AppWarp's MoveEvent also gives the room id; this stub's has none.
    /// </summary>
    public class MoveEvent
    {
        readonly string sender, moveData, nextTurn;

        public MoveEvent(string sender, string moveData, string nextTurn)
        {
            this.sender = sender;
            this.moveData = moveData;
            this.nextTurn = nextTurn;
        }

        public string getSender() { return sender; }
        public string getMoveData() { return moveData; }
        public string getNextTurn() { return nextTurn; }
    }

    public class UpdateEvent
    {
        readonly byte[] update;

        public UpdateEvent(byte[] update) { this.update = update; }

        public byte[] getUpdate() { return update; }
    }
}

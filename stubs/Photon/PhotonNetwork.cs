// Replacement of Photon Unity Networking's client (PhotonNetwork), talking to the Photon relay
// stand-in (stubs/Servers).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object> { }
}

public enum PeerState
{
    Uninitialized,
    PeerCreated,
    Connecting,
    Connected,
    Disconnected
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient
}

[AttributeUsage(AttributeTargets.Method)]
public class RPC : Attribute { }

public class PhotonPlayer
{
    public string name;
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

public class PhotonStream
{
    public bool isWriting;

    public void SendNext(object obj) { throw new NotImplementedException(); }
    public object ReceiveNext() { throw new NotImplementedException(); }
}

public class PhotonView : MonoBehaviour
{
    public bool isMine { get { throw new NotImplementedException(); } }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters) { throw new NotImplementedException(); }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

public static class PhotonNetwork
{
    public static bool automaticallySyncScene;
    public static string playerName;

    public static bool connected { get { throw new NotImplementedException(); } }
    public static bool isMasterClient { get { throw new NotImplementedException(); } }
    public static PeerState connectionStateDetailed { get { throw new NotImplementedException(); } }
    public static Room room { get { throw new NotImplementedException(); } }
    public static int countOfRooms { get { throw new NotImplementedException(); } }

    public static bool ConnectUsingSettings(string gameVersion) { throw new NotImplementedException(); }
    public static RoomInfo[] GetRoomList() { throw new NotImplementedException(); }
    public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers) { throw new NotImplementedException(); }
    public static bool JoinRandomRoom() { throw new NotImplementedException(); }
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data) { throw new NotImplementedException(); }
}

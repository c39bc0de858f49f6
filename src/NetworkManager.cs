/*
 * Connects to Photon on startup, shows the connection panel, and turns a room button click into a
 * random room join that falls back to creating a room when no join is possible. Joining or
 * creating a room both end by loading scene index 2: the creator loads it from OnCreatedRoom and
 * other joiners load it from OnJoinedRoom. Listed rooms can be grouped by their "type" custom
 * property into per-type dictionaries and player totals, whose slots Awake prepares in the same
 * order as the static rooms array. Panel references are checked and cached in Awake before any
 * view is shown.
 */
using UnityEngine;
using System.Collections;
using com.shephertz.app42.gaming.multiplayer.client;
using com.shephertz.app42.gaming.multiplayer.client.events;
using com.shephertz.app42.gaming.multiplayer.client.command;
using com.shephertz.app42.gaming.multiplayer.client.message;
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;


public class NetworkManager : MonoBehaviour
{
	
	#region *** Public Vars ***

	/// <summary>
	/// Room type names; their order fixes each type's slot in playersCount, so "Medium" totals go
	/// to index 1.
	/// </summary>
	public static string[] rooms = new string[3] { "Easy", "Medium", "Hard" };

	#endregion
	
	
    #region *** Vars ***
    private bool connectFailed = false;
    private string roomName = "myRoom";
    private Vector2 scrollPos = Vector2.zero;
    /// <summary>
    /// Counts the rooms CreateRoom has asked Photon to create, starting from 1.
    /// </summary>
    private int roomCount = 1;
    /// <summary>
    /// Set from outside this class; Awake copies it into PhotonNetwork.playerName, so it only takes
    /// effect if assigned before this component wakes.
    /// </summary>
    public static string playerName;
	
    #endregion
	
	#region *** Exposed To Editor ***
	
	public GameObject connectionPanel;
	
	public GameObject lodingPanel;
	
	public GameObject waitPanel;
    /// <summary>
    /// Player limit passed to Photon when CreateRoom opens a room.
    /// </summary>
    public int maxPlayerPerRoom = 5;
    /// <summary>
    /// When false, Log drops its messages; direct Debug.Log calls still print.
    /// </summary>
    public bool enableLog;
	
	#endregion
	
	#region *** Property ***
	
	private GameObject _connectionPanelGameObject;
	
	private GameObject _loadingPanelGameObject;
	
	private GameObject _waitPanelGameObject;
	
	/// <summary>
	/// Outer key is a room type from rooms, inner key a room name; GetRoomsList fills it.
	/// </summary>
	private Dictionary<string, Dictionary<string, RoomInfo>> _topMostRoomsParent;
	
	/// <summary>
	/// Player totals per room type, indexed like rooms.
	/// </summary>
	private List<int> _playersCount;
	
	/// <summary>
	/// Put into the "type" custom property and the local room name built when creating a room.
	/// </summary>
	private string _myRoomType;


	
	public GameObject connectionPanelGameObject {
		get { return _connectionPanelGameObject;}
		set {
			_connectionPanelGameObject = value;
		}
	}
	
	public GameObject loadingPanelGameObject {
		get { return _loadingPanelGameObject;}
		set {
			_loadingPanelGameObject = value;
		}
	}
	
	public GameObject waitPanelGameObject {
		get { return _waitPanelGameObject;}
		set {
			_waitPanelGameObject = value;
		}
	}
	
	public Dictionary<string, Dictionary<string, RoomInfo>> topMostRoomsParent {
		get {return _topMostRoomsParent;}
		set {
			_topMostRoomsParent	= value;
		}
	}

	public List<int> playersCount {
		get {return _playersCount;}
		set {
			_playersCount	= value;
		}
	}
	
	public string myRoomType {
		get {return _myRoomType;}
		set {
			_myRoomType	= value;
		}
	}
	
	#endregion
	
	
    #region *** Unity Lifecycle ***

    #region *** Awake ***

    void Awake ()
    {
        // Keeps Unity updating while the app is out of focus.
        Application.runInBackground = true;
        // Asks Photon to keep clients in the same scene as the master client.
        PhotonNetwork.automaticallySyncScene = true;

        // The per-type slots must exist before any room list is grouped into them.
        InitilizeTopMostParent();

        CacheComponents();

        // With a panel missing, the component disables itself and shows nothing, but the
        // connection attempt below still runs.
        if (!CheckAssignments()) {
            enabled = false;
        } else {
            PhotonNetwork.playerName = playerName;
            ShowConnectionView();
        }
	
        // Only a peer that has never connected starts connecting here; a peer in any other state
        // is left alone.
        if (PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated) {
            PhotonNetwork.ConnectUsingSettings("1.0");
        }
    }

    #endregion
    #region *** Start ***

    void Start ()
    {
        
    }

    #endregion

    #region *** OnEnable, OnDisable ***

    private void OnEnable ()
    {
       // Every RoomList button raises this static event; OnDisable removes the handler so a
       // disabled or destroyed manager is not called.
       RoomList.onRoomConnectButtonClick += OnRoomConnectButtonClick;
    }

    private void OnDisable ()
    {
        RoomList.onRoomConnectButtonClick -= OnRoomConnectButtonClick;
    }

    #endregion

    #endregion

    #region *** Local Callbacks ***



    private void OnConnect ()
    {
        // Connects only when not already connected.
        if (!PhotonNetwork.connected) {
            PhotonNetwork.ConnectUsingSettings("v1.0");
        }
    }

    void OnJoinRandomRoomClick ()
    {
        // Takes the same path as a room button click with no room type.
        OnRoomConnectButtonClick (string.Empty);
    }

    #endregion
	
	#region *** Photon Callbacks ***
	
    void OnConnectedToPhoton ()
    {
        Log ("Connected to photon");
    }

    void OnJoinedLobby ()
    {
        Log ("JoinsLobby");
        // Shows the connection panel again each time the lobby is entered.
        ShowConnectionView ();
    }

    void OnCreatedRoom ()
    {
        Log ("Room created");
        // The creating client loads scene index 2 here; as creator it is the master client, so
        // OnJoinedRoom does not load the scene a second time.
        Application.LoadLevel (2);
    }

    void OnPhotonCreateRoomFailed()
    {
        
    }

    void OnJoinedRoom() {
        // Only non-master joiners load the game scene here.
        if(!PhotonNetwork.isMasterClient) {
            Application.LoadLevel(2);
        }
    }

    void OnPhotonRandomJoinFailed() {
        Debug.Log("Joining room failed");
        // No open room could be joined, so this client opens a new one and becomes its creator.
        CreateRoom();
    }

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
        Debug.Log(newPlayer.name+" is connected");
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
        Debug.Log(otherPlayer.name+" is disconnected");
    }



	#endregion
	
	#region *** Private Methods ***

  


    /// <summary>
    /// Only the connection and loading panels are required; the wait panel is not checked.
    /// </summary>
    private bool CheckAssignments ()
    {

        if (connectionPanel == null) {
            Debug.LogWarning ("Please assign connection panel reference");
            return false;
        }
		
        if (lodingPanel == null) {
            Debug.LogWarning ("Please assign loading panel reference");
            return false;
        }
		
        return true;
    }
    
    private void Log (object message)
    {
        if (enableLog) {
            Debug.Log (message);
        }
    }
	
	private void InitilizeTopMostParent ()
	{
		topMostRoomsParent = new Dictionary<string, Dictionary<string, RoomInfo>> (rooms.Length);
		playersCount = new List<int> (rooms.Length);
		
		// Adds one empty room dictionary and one zero count per room type, keeping both in rooms
		// order.
		for (int index = 0; index < rooms.Length; index++) {
			Dictionary<string, RoomInfo> childRoomDictionary = new Dictionary<string, RoomInfo> ();
			
			topMostRoomsParent.Add (rooms [index], childRoomDictionary);
			playersCount.Add (0);
			childRoomDictionary = null;
			System.GC.Collect ();
		}
	}
	
	private void CacheComponents ()
	{
		// Copies the inspector references into the properties the Show and Hide methods use.
		connectionPanelGameObject = connectionPanel;
		loadingPanelGameObject = lodingPanel;
	}

    private void LoadGameScene(string sceneName){
        Application.LoadLevel(sceneName);
    }

    void CreateRoom() {
        // Only a client not already in a room creates one.
        if (PhotonNetwork.room == null) {
            Debug.Log(PhotonNetwork.countOfRooms);
            string roomName = myRoomType + "_" + (PhotonNetwork.GetRoomList().Length + 1);
            string[] roomPropsInLobby = { "type" };
            Hashtable customRoomProperties = new Hashtable() { { "type", myRoomType } };
            // A fresh GUID in "N" form (32 hex digits, no dashes) makes each room name unique; the
            // room is visible, open and capped at maxPlayerPerRoom.
            PhotonNetwork.CreateRoom("JackpotTP_" + System.Guid.NewGuid().ToString("N"), true, true, maxPlayerPerRoom);
            roomName = null;
            roomPropsInLobby = null;
            customRoomProperties = null;
            System.GC.Collect();
            roomCount++;
        }
    }

	private void ShowConnectionView ()
	{
		NGUITools.SetActive (connectionPanelGameObject, true);
	}

	private void HideConnectionView ()
	{
		NGUITools.SetActive (connectionPanelGameObject, false);
	}


	
	private void ShowLodingView ()
	{
		NGUITools.SetActive (loadingPanelGameObject, true);
	}
	
	private void HideLodingView ()
	{
		NGUITools.SetActive (loadingPanelGameObject, false);
	}
	
	private void ShowWaitView ()
	{
		NGUITools.SetActive (waitPanelGameObject, true);
	}
	
	private void HideWaitView ()
	{
		NGUITools.SetActive (waitPanelGameObject, false);
	}
	
	#endregion
	
	
	#region *** Callbacks ***
	
	private void OnRoomConnectButtonClick (string roomType = "")
	{
        // Ignores roomType and always tries any random room; a failed join leads to
        // OnPhotonRandomJoinFailed and then CreateRoom.
        PhotonNetwork.JoinRandomRoom ();
	}
	#endregion

	#region *** Coroutines ***


    /// <summary>
    /// Gets the rooms list.
    /// </summary>
    /// <returns>The rooms list.</returns>
    IEnumerator GetRoomsList ()
    {
        // Yields once before reading the room list.
        yield return new WaitForSeconds (0f);
        HideLodingView ();
        RoomInfo[] roomInfos = PhotonNetwork.GetRoomList ();
        foreach (RoomInfo roomInfo in roomInfos) {
            Hashtable roomPoperties = roomInfo.customProperties;
		
            // Each listed room must carry a "type" property; its string value picks the bucket.
            string roomType = roomPoperties ["type"].ToString ();
            for (int index = 0; index < rooms.Length; index++) {
                if (roomType.Equals (rooms [index])) {
                    // Example: a room of type "Hard" with 3 players is stored under
                    // topMostRoomsParent["Hard"] and adds 3 to playersCount[2]; types not in rooms
                    // are skipped. Add throws on a room name already stored, so a repeated call
                    // needs emptied dictionaries.
                    topMostRoomsParent [rooms [index]].Add (roomInfo.name, roomInfo);
                    playersCount [index] += roomInfo.playerCount;
                    break;
                }
            }
        }


        // After grouping, joins a random room just as a button click would.
        OnRoomConnectButtonClick (string.Empty);
    }


    /// <summary>
    /// For creating room in lobby
    /// </summary>
    /// <returns></returns>
    IEnumerator CreateNewRoom ()
    {
		
        if (PhotonNetwork.room == null) {
            string roomName = myRoomType + "_" + (PhotonNetwork.GetRoomList ().Length + 1);
            string[] roomPropsInLobby = { "type" };
            Hashtable customRoomProperties = new Hashtable () { { "type", myRoomType } };
            // Unlike CreateRoom, this uses one fixed name and a limit of 2 players.
            PhotonNetwork.CreateRoom ("JackpotTP", true, true, 2);
            roomName = null;
            roomPropsInLobby = null;
            customRoomProperties = null;
	
            System.GC.Collect ();
        }
        yield return 0;
    }

    IEnumerator WaitForOtherUserToConnect ()
    {
        // Checked once per frame until the room is full, then scene index 1 is loaded.
        while (PhotonNetwork.room.playerCount < PhotonNetwork.room.maxPlayers) {
            yield return 0;
        }
        Application.LoadLevel (1);
    }
	#endregion


    public void OnGUI()
    {
        if(enableLog)
        {
        }
    }
}

/*
 * Wraps one AppWarp WarpClient for the game. Start initialises the client and registers a single
 * Listener for every callback kind, and Update polls the client. Other code reaches it through
 * GetInstance and calls thin methods that forward connect, lobby, room, turn, chat and user
 * requests to the client. Results arrive later through the Listener, not as return values.
 */
using UnityEngine;
using System.Collections.Generic;
using AssemblyCSharp;
using com.shephertz.app42.gaming.multiplayer.client;
using com.shephertz.app42.gaming.multiplayer.client.events;

public class appwarp : MonoBehaviour
{


	/// <summary>
	/// This one Listener takes the callbacks of all eight kinds registered in Start, supplies the
	/// text OnGUI shows, and receives messages passed to SetLog.
	/// </summary>
	private Listener listen = new Listener();
	/// <summary>
	/// Assigned in Awake, so GetInstance returns null until this component has awoken.
	/// </summary>
	private static appwarp instance;

    private string appKey = "YOUR_APP42_APP_KEY";//Please Enter Here your App42 game App Key
    private string secretKey = "YOUR_APP42_SECRET_KEY";//Please edit here your App42 game secret Key
	internal string username;
	internal string staticRoomId = "1378703389";
	/// <summary>
	/// The TEENPATTI_APPWARP_HOST environment variable overrides the fixed fallback host when it is
	/// set.
	/// </summary>
	internal string ip = System.Environment.GetEnvironmentVariable("TEENPATTI_APPWARP_HOST") ?? "203.0.113.10";

	
	
	/// <summary>
	/// Has no storage of its own: reads the local player's room id from GameManager and writes
	/// through SetMyRoomId.
	/// </summary>
	internal string myCurrentRoomId
	{
		get{
			return GameManager.Instance.iam.roomId;
		}
		set{
			GameManager.Instance.SetMyRoomId(value);
		}
	}
	
	private int currentRoomCount = 0;

	void Awake()
	{
		instance = this;
		// Keeps Update, and so the client polling, running while the application is unfocused.
		Application.runInBackground = true;

		showLog = false;
	}


    
	// Use this for initialization
     void Start()
	{
        // Initialisation must come before every GetInstance call below.
        WarpClient.initialize(appKey, ip);
		
		WarpClient.GetInstance().AddConnectionRequestListener(listen);
		WarpClient.GetInstance().AddChatRequestListener(listen);
		WarpClient.GetInstance().AddLobbyRequestListener(listen);
		WarpClient.GetInstance().AddNotificationListener(listen);
		WarpClient.GetInstance().AddRoomRequestListener(listen);
		WarpClient.GetInstance().AddUpdateRequestListener(listen);
		WarpClient.GetInstance().AddZoneRequestListener(listen);
		WarpClient.GetInstance().AddTurnBasedRoomRequestListener(listen);

    }
	
	
	// Update is called once per frame
	void Update()
	{
		// The registered listener's callbacks depend on this call running every frame.
		WarpClient.GetInstance().Update();
		
		if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.Alpha1))
		{
			// Debug keys, in development builds only: 1 sends an empty move, S starts the game and T stops it.
			WarpClient.GetInstance().sendMove(string.Empty);
		}
		if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.S))
		{
			Debug.Log("StarGame");
			StartGame();
		}
		
		if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.T))
		{
			Debug.Log("StopGame");
			StopGame();
		}
		
		if (Input.GetKeyDown(KeyCode.R))
		{
		
		}
	}
	
	// Automatically disconnect from AppWarp service when the application quits
	
	void OnApplicationQuit()
	{
		WarpClient.GetInstance().Disconnect();
	}
	
	// Display debug messages
	
    bool showLog = false;
	void OnGUI()
	{
        if(showLog)
        {
            GUI.contentColor = Color.red;
            GUI.Label(new Rect(10, 10, 500, 200), listen.getDebug());
         
        }

    }
	
    public void GetOnlineUsers()
    {
        WarpClient.GetInstance().GetOnlineUsers();
    }

    public void SetLog(string message)
    {
        listen.Log(message);
    }
	
	public static appwarp GetInstance()
	{
		return instance;
	}
	
	public byte GetConnectionState()
	{
		return WarpClient.GetInstance().GetConnectionState();
	}

	//User
	public void ConnectToNetwork()
	{
		// Uses the local player's id from GameManager as the user name, with empty authentication
		// data.
		WarpClient.GetInstance().Connect(GameManager.Instance.iam.id,string.Empty);
		Debug.Log("::::::..."+GameManager.Instance.iam.id);
	}
	public void DisconnectFromNetwork()
	{
		// The flag is set before Disconnect, so it is already true by the time the disconnect
		// result comes back.
		GameManager.Instance.isManualyDisconnected = true;
		WarpClient.GetInstance().Disconnect();
	}
	//Lobby
	public void SubscribeLobby()
	{
		WarpClient.GetInstance().SubscribeLobby();
	}	
	public void UnSubscribeLobby()
	{
		WarpClient.GetInstance().UnsubscribeLobby();
	}
	public void JoinLobby()
	{
		WarpClient.GetInstance().JoinLobby();
	}
	//Room
	public void JoinRandomRoom()
	{
        Dictionary<string, object> dicParam = new Dictionary<string, object>();
        dicParam.Add("roomState", "public");
	}
	
	public void GetRoomWithProperties()
	{
        Dictionary<string, object> dicParam = new Dictionary<string, object>();

        // Looks for rooms whose virtualRoomID property equals this user's; the matches arrive
        // through the Listener.
        dicParam.Add("virtualRoomID", GameManager.Instance.thisUserVirtualRoomID);
		WarpClient.GetInstance().GetRoomWithProperties(dicParam);
    }
	public void JoinRoomWithId(string roomId)
	{
		WarpClient.GetInstance().JoinRoom(roomId);
	}
	public void LeaveRoom(string roomId)
	{
		WarpClient.GetInstance().LeaveRoom(roomId);
	}
	public void UnSubscribeRoom(string roomId)
	{
		WarpClient.GetInstance().UnsubscribeRoom(roomId);
	}
	public void SubscribeRoom(string roomId)
	{
		WarpClient.GetInstance().SubscribeRoom(roomId);
	}
	
	public void GetLiveRoomInfo(string roomId)
	{
		WarpClient.GetInstance().GetLiveRoomInfo(roomId);
	}
	
	//Room Create
	public void CreateNewRoom()
	{
        Debug.Log("Hi");
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
        dicParam.Add("virtualRoomID", GameManager.Instance.thisUserVirtualRoomID);
		// Builds the room name from JPTP_ and a random number, for example JPTP_4821 when Utility
		// returns 4821. The owner is admin and the capacity is maxPlayerPerRoom.
		WarpClient.GetInstance().CreateRoom("JPTP_" + Utility.GetRandomRoomNumber(),"admin", GameManager.Instance.maxPlayerPerRoom, dicParam);
	}
	
	public void CreateNewTurnRoom()
	{
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
        dicParam.Add("virtualRoomID", GameManager.Instance.thisUserVirtualRoomID);
		// Same as CreateNewRoom, but the room is turn-based and uses playerMoveTime as the time
		// allowed for each move.
		WarpClient.GetInstance().CreateTurnRoom("JPTP_" + Utility.GetRandomRoomNumber(),"admin", GameManager.Instance.maxPlayerPerRoom, dicParam,GameManager.Instance.playerMoveTime);
    }
	
	public void CreateNewPrivateRoom(int bootAmount)
	{
		// Shows the popup before the asynchronous create request; nothing in this method closes
		// it.
		UIManager1.Instance.popupsView.ShowProgressPopup(Literals.PLEASE_WAIT, "Creating Room");
		
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		dicParam.Add("roomState", "private");
		dicParam.Add("isRoomFull", "false");
		// Every property value is a string, so a boot amount of 100 is stored as "100".
		dicParam.Add("bootAmount", bootAmount.ToString());
		WarpClient.GetInstance().CreateRoom("JPTP_" + Utility.GetRandomRoomNumber(),"admin", GameManager.Instance.maxPlayerPerRoom, dicParam);
	}
	
	public void CreateNewPrivateTurnRoom(int bootAmount)
	{
		UIManager1.Instance.popupsView.ShowProgressPopup(Literals.PLEASE_WAIT, "Creating Room");
		
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		dicParam.Add("roomState", "private");
		dicParam.Add("isRoomFull", "false");
		dicParam.Add("bootAmount", bootAmount.ToString());
		WarpClient.GetInstance().CreateTurnRoom("JPTP_" + Utility.GetRandomRoomNumber(),"admin", GameManager.Instance.maxPlayerPerRoom, dicParam,GameManager.Instance.playerMoveTime);
	}
	
	public void UpdateRoomProps(string roomId,Dictionary<string, object> props)
	{
		// The null argument is the list of property keys to remove, so this call only adds or
		// overwrites properties.
		WarpClient.GetInstance().UpdateRoomProperties(roomId, props, null);
	}
	

	public void DeleteRoom(string roomId)
	{
		WarpClient.GetInstance().DeleteRoom(roomId);
	}
	
	public void SetCustomUserData(string userName,string userData)
	{
		WarpClient.GetInstance().SetCustomUserData(userName, userData);
	}
	public void GetLiveUserInfo(string userName)
	{
		WarpClient.GetInstance().GetLiveUserInfo(userName);
	}
	
	public void MakeMove(string moveData)
	{
		WarpClient.GetInstance().sendMove(moveData);
	}
	public void StartGame()
	{
		WarpClient.GetInstance().startGame();
	}
	public void StopGame()
	{
		WarpClient.GetInstance().stopGame();
	}
	//Chat
	public void SendChat(string message)
	{
		WarpClient.GetInstance().SendChat(message);
	}
	public void SendPrivateChat(string userId,string message)
	{
		WarpClient.GetInstance().sendPrivateChat(userId, message);
	}
	public void RecoverConnection()
	{
		WarpClient.GetInstance().RecoverConnection();
    }
}

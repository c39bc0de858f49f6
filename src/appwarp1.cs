/*
 * Runs a standalone test client: Start initialises WarpClient with appKey and ipAddress, registers
 * the Listener1 on this GameObject for every callback kind, and connects as the static username.
 * In Update, J searches for rooms whose isRoomFull is "false", S starts the game and C sends an
 * empty move, and then the client is polled. OnGUI shows the listener's debug text in black.
 */
using UnityEngine;
using System.Collections.Generic;
using AssemblyCSharp;
using com.shephertz.app42.gaming.multiplayer.client;
using com.shephertz.app42.gaming.multiplayer.client.events;

public class appwarp1 : MonoBehaviour
{


	private Listener1 listen;
	public static string username = "D";
	public string appKey = "YOUR_APP42_APP_KEY";
	public string ipAddress = "127.0.0.1";
	public string roomid = "91586126";

	// Use this for initialization
	void Start()
	{
		WarpClient.initialize(appKey,ipAddress);
		// GetComponent searches only this GameObject, so the Listener1 has to be attached
		// alongside.
		listen = GetComponent<Listener1>();
		WarpClient.GetInstance().AddConnectionRequestListener(listen);
		WarpClient.GetInstance().AddChatRequestListener(listen);
		WarpClient.GetInstance().AddLobbyRequestListener(listen);
		WarpClient.GetInstance().AddNotificationListener(listen);
		WarpClient.GetInstance().AddRoomRequestListener(listen);
		WarpClient.GetInstance().AddUpdateRequestListener(listen);
		WarpClient.GetInstance().AddZoneRequestListener(listen);
		WarpClient.GetInstance().AddTurnBasedRoomRequestListener(listen);
		// Connecting only after every listener is added lets the connection result reach listen.
		WarpClient.GetInstance().Connect(username, string.Empty);
	}
	
	
	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.J))
		{
			Dictionary<string, object> dicParam = new Dictionary<string, object>();
			dicParam.Add("isRoomFull", "false");
			WarpClient.GetInstance().GetRoomWithProperties(dicParam);
		}
		
		if (Input.GetKeyDown(KeyCode.S))
		{
			Debug.Log("StartGame");
			WarpClient.GetInstance().startGame();
		}
		
		if (Input.GetKeyDown(KeyCode.C))
		{
			WarpClient.GetInstance().sendMove(string.Empty);
		}
		
		WarpClient.GetInstance().Update();
	}
	
	// Display debug messages
	
	void OnGUI()
	{
		GUI.contentColor = Color.black;
		GUI.Label(new Rect(10, 10, 500, 100), listen.getDebug());
	}
	
	// Automatically disconnect from AppWarp service when the application quits
	
	void OnApplicationQuit()
	{
		WarpClient.GetInstance().Disconnect();
	}
	
	public void onMsg(string sender,string msg)
	{
	
	}
	
	public void onBytes(byte[] msg)
	{
	
	}
	
	public void onUserLeft(string user)
	{
	
	}
	
}

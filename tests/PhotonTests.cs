using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The Photon path against the relay: this process's PhotonNetwork client (one, as it is static) runs
/// the game's scripts; the other player is a raw socket peer speaking the relay's protocol.
/// </summary>
public class PhotonTests
{
	static readonly List<string> heard = new List<string>();

	class Recorder : MonoBehaviour
	{
		void OnJoinedLobby() { heard.Add("lobby"); }
		void OnPhotonRandomJoinFailed() { heard.Add("randomFailed"); }
		void OnCreatedRoom() { heard.Add("created"); }
		void OnPhotonPlayerConnected(PhotonPlayer p) { heard.Add("connected " + p.name); }
		void OnPhotonPlayerDisconnected(PhotonPlayer p) { heard.Add("disconnected " + p.name); }
	}

	class Peer
	{
		public readonly TcpClient client;
		readonly StreamReader reader;
		readonly StreamWriter writer;
		public readonly int id;

		public Peer(int port)
		{
			client = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 };
			reader = new StreamReader(client.GetStream());
			writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
			Send("{t:'hello',name:'peer'}");
			id = (int)Next(m => (string)m["t"] == "welcome")["id"];
		}

		public void Send(string json) { writer.WriteLine(JObject.Parse(json).ToString(Formatting.None)); }

		public JObject Next(Func<JObject, bool> match)
		{
			while (true)
			{
				JObject m = JObject.Parse(reader.ReadLine());
				if (match(m)) return m;
			}
		}
	}

	static void Run(Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done() && clock.ElapsedMilliseconds < 5000) { Engine.Frame(); System.Threading.Thread.Sleep(5); }
		Assert.True(done());
	}

	static NetworkPlayer NetPlayer(int viewID, int ownerId)
	{
		NetworkPlayer p = new GameObject("player" + viewID).AddComponent<NetworkPlayer>();
		p.gameObject.AddComponent<Rigidbody>();
		PhotonView view = p.gameObject.AddComponent<PhotonView>();
		view.viewID = viewID;
		view.ownerId = ownerId;
		view.observed = p;
		return p;
	}

	[Fact]
	public void LobbyRoomTableRpcAndPlayerSerializationGoThroughTheRelay()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		PhotonRelay.Start(port);
		Environment.SetEnvironmentVariable("TEENPATTI_PHOTON_SERVER", "127.0.0.1:" + port);
		Assert.Equal(PeerState.PeerCreated, PhotonNetwork.connectionStateDetailed);

		// Job 26: the lobby scene connects; the RoomList button joins a random room or creates one.
		NetworkManager manager = new GameObject("NetworkManager").AddComponent<NetworkManager>();
		manager.connectionPanel = new GameObject("connection");
		manager.lodingPanel = new GameObject("loading");
		RoomList list = new GameObject("RoomList").AddComponent<RoomList>();
		list.roomConnectButton = new GameObject("button").AddComponent<UIButton>();
		manager.gameObject.AddComponent<Recorder>();
		Engine.LoadScene(manager.gameObject, list.gameObject, list.roomConnectButton.gameObject);
		Run(() => heard.Contains("lobby"));
		Peer other = new Peer(port);

		GameObject prefab = new GameObject("Table") { tag = "Table" };
		prefab.AddComponent<PhotonView>();
		prefab.AddComponent<Table>();
		Resources.Add("Table", prefab);
		object level = null;
		NetworkPlayer mine = null, theirs = null;
		Engine.LevelLoader = l =>
		{
			level = l;
			GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
			game.tablePrefab = prefab;
			game.gameObject.AddComponent<Recorder>();
			mine = NetPlayer(1, 0);
			theirs = NetPlayer(2, other.id);
			Engine.LoadScene(game.gameObject, mine.gameObject, theirs.gameObject);
		};
		UIEventListener.Get(list.roomConnectButton.gameObject).onClick(list.roomConnectButton.gameObject);
		Run(() => level != null);
		Engine.LevelLoader = null;
		Assert.Equal(new[] { "lobby", "randomFailed", "created" }, heard);
		Assert.Equal(2, level);
		Assert.True(PhotonNetwork.isMasterClient);
		JToken listed = other.Next(m => (string)m["t"] == "rooms" && ((JArray)m["rooms"]).Count == 1)["rooms"][0];
		Assert.Equal("JackpotTP_0 1 5", listed["name"] + " " + listed["count"] + " " + listed["max"]);

		// The table made by the master client reaches the player joining later; he is announced.
		Table table = GameObject.FindGameObjectWithTag("Table").GetComponent<Table>();
		other.Send("{t:'random'}");
		Assert.Equal(2, ((JArray)other.Next(m => (string)m["t"] == "joined")["players"]).Count);
		JObject made = other.Next(m => (string)m["t"] == "inst");
		Assert.Equal("Table " + table.photonView.viewID, made["prefab"] + " " + made["view"]);
		Run(() => PhotonNetwork.room.playerCount == 2);
		Assert.Contains("connected peer", heard);

		// Job 27: the hands go by RPC to All: the sender's table and the other player.
		Dictionary<string, List<int>> hands = new Dictionary<string, List<int>> { { "M", new List<int> { 1, 2, 3 } }, { "D", new List<int> { 4, 5, 6 } } };
		string bytes = Convert.ToBase64String(NetworkDataSerializer.DictSerializer(hands));
		GameManager.Instance.CallHandsGenerated(NetworkDataSerializer.DictSerializer(hands));
		Assert.Equal(new[] { 4, 5, 6 }, table.playersHand["D"]);
		other.Next(m => (string)m["t"] == "rpc" && (string)m["m"] == "HandsGenerated" && (string)m["a"][0][1] == bytes);
		other.Send("{t:'rpc',view:" + table.photonView.viewID + ",m:'HandsGenerated',a:[['y','" + Convert.ToBase64String(NetworkDataSerializer.DictSerializer(new Dictionary<string, List<int>> { { "X", new List<int> { 7 } } })) + "']]}");
		Run(() => table.playersHand.ContainsKey("X"));

		// Job 28: the owner's NetworkPlayer is written to the other copy; the other's is read into ours.
		mine.transform.position = new Vector3(1, 2, 3);
		Stopwatch wait = Stopwatch.StartNew();
		Run(() => wait.ElapsedMilliseconds > 300);
		other.Next(m => (string)m["t"] == "ser" && (int)m["view"] == 1 && m["a"][0].ToString(Formatting.None) == "[\"v\",1.0,2.0,3.0]");
		other.Send("{t:'ser',view:2,a:[['v',4,5,6],['q',0,0,0,1],['v',0,0,7]]}");
		Run(() => theirs.rigidbody.velocity == new Vector3(0, 0, 7));
		Run(() => theirs.transform.position.x > 0);

		// A player leaving is announced; the creator stays master.
		other.client.Close();
		Run(() => PhotonNetwork.room.playerCount == 1);
		Assert.Contains("disconnected peer", heard);
		Assert.True(PhotonNetwork.isMasterClient);
	}
}

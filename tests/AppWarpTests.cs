/*
 * Checks WarpClient against an AppWarp server started on a free local port for each test. Rec
 * implements every listener interface and turns each callback into one line of its log; the tests
 * wait for exact lines with Until, which calls Update on every client the test made, because
 * results reach listeners only from Update. Client registers a recorder, connects and usually
 * waits for the connect result, and Room has the first user create a room, then every user
 * subscribe and join in the order given, which fixes the join order the server reports.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.shephertz.app42.gaming.multiplayer.client;
using com.shephertz.app42.gaming.multiplayer.client.command;
using com.shephertz.app42.gaming.multiplayer.client.events;
using com.shephertz.app42.gaming.multiplayer.client.listener;
using Xunit;

/// <summary>WarpClient against the AppWarp server stand-in, in process.</summary>
public class AppWarpTests
{
	/// <summary>Writes each callback as one line of text.</summary>
	internal class Rec : ConnectionRequestListener, ChatRequestListener, LobbyRequestListener, NotifyListener, RoomRequestListener, UpdateRequestListener, ZoneRequestListener, TurnBasedRoomListener
	{
		/// <summary>
		/// Read and trimmed by Until and Probe.Ask; lines that were never awaited stay in it.
		/// </summary>
		public readonly List<string> log = new List<string>();
		/// <summary>
		/// The id of the last room this client created, set before its create line is logged, so
		/// Room can read it right after waiting.
		/// </summary>
		public string room;
		void L(string s) { log.Add(s); }
		public void onConnectDone(ConnectEvent e) { L("connect " + e.getResult()); }
		public void onDisconnectDone(ConnectEvent e) { L("disconnect " + e.getResult()); }
		public void onSendChatDone(byte r) { L("chatDone " + r); }
		public void onSendPrivateChatDone(byte r) { L("privateDone " + r); }
		public void onUserLeftRoom(RoomData d, string u) { L("left " + u); }
		public void onUserJoinedRoom(RoomData d, string u) { L("joined " + u); }
		public void onChatReceived(ChatEvent e) { L("chat " + e.getSender() + " " + e.getMessage()); }
		public void onPrivateChatReceived(string s, string m) { L("private " + s + " " + m); }
		public void onUpdatePeersReceived(UpdateEvent e) { L("peers " + e.getUpdate().Length); }
		public void onMoveCompleted(MoveEvent e) { L("move " + e.getSender() + " next " + e.getNextTurn()); }
		public void onGameStarted(string s, string r, string n) { L("started next " + n); }
		public void onGameStopped(string s, string r) { L("stopped"); }
		public void onSubscribeRoomDone(RoomEvent e) { L("sub " + e.getResult()); }
		public void onJoinRoomDone(RoomEvent e) { L("join " + e.getResult()); }
		/// <summary>
		/// A failed request logs only its result code; otherwise the joined users ("null" when
		/// nobody joined) and the room's properties as key=value pairs.
		/// </summary>
		public void onGetLiveRoomInfoDone(LiveRoomInfoEvent e) { L("info " + (e.getResult() != 0 ? e.getResult() + "" : (e.getJoinedUsers() == null ? "null" : string.Join(",", e.getJoinedUsers())) + " " + string.Join(",", e.getProperties().Select(p => p.Key + "=" + p.Value)))); }
		public void onUpdatePropertyDone(LiveRoomInfoEvent e) { L("updated " + e.getResult()); }
		public void onSendUpdateDone(byte r) { L("peersDone " + r); }
		public void onCreateRoomDone(RoomEvent e) { room = e.getData().getId(); L("create " + e.getResult()); }
		/// <summary>
		/// Names are sorted so the expected line doesn't depend on the server's order.
		/// </summary>
		public void onGetOnlineUsersDone(AllUsersEvent e) { L("online " + string.Join(",", e.getUserNames().OrderBy(n => n))); }
		public void onGetLiveUserInfoDone(LiveUserInfoEvent e) { L("user " + e.getName() + " " + e.getResult() + " " + e.getCustomData()); }
		public void onSetCustomUserDataDone(LiveUserInfoEvent e) { L("setData " + e.getResult()); }
		public void onGetMatchedRoomsDone(MatchedRoomsEvent e) { L("matched " + string.Join(",", e.getRoomsData().Select(d => d.getId()))); }
		public void onSendMoveDone(byte r) { L("moveDone " + r); }
		public void onJoinLobbyDone(LobbyEvent e) { } public void onSubscribeLobbyDone(LobbyEvent e) { L("lobbySub " + e.getResult()); } public void onUnSubscribeLobbyDone(LobbyEvent e) { }
		public void onRoomCreated(RoomData d) { } public void onRoomDestroyed(RoomData d) { } public void onUserLeftLobby(LobbyData d, string u) { }
		public void onUserJoinedLobby(LobbyData d, string u) { L("lobby " + u); }
		public void onUserChangeRoomProperty(RoomData d, string s, Dictionary<string, object> p, Dictionary<string, string> l) { }
		public void onUnSubscribeRoomDone(RoomEvent e) { } public void onLeaveRoomDone(RoomEvent e) { } public void onDeleteRoomDone(RoomEvent e) { }
		public void onStartGameDone(byte r) { } public void onStopGameDone(byte r) { }
	}

	static string Server()
	{
		// xUnit makes a new test-class instance for every test, so each test gets its own server
		// and port.
		int port = Servers.FreePort();
		AppWarpServer.Start(port);
		return "127.0.0.1:" + port;
	}

	readonly string host = Server();
	/// <summary>
	/// Every client a test made; Until updates them all so messages between them are delivered.
	/// </summary>
	readonly List<(WarpClient c, Rec r)> clients = new List<(WarpClient, Rec)>();

	/// <summary>A recorder on every listener of the client.</summary>
	internal static Rec Listen(WarpClient c)
	{
		Rec r = new Rec();
		c.AddConnectionRequestListener(r); c.AddChatRequestListener(r); c.AddLobbyRequestListener(r); c.AddNotificationListener(r);
		c.AddRoomRequestListener(r); c.AddUpdateRequestListener(r); c.AddZoneRequestListener(r); c.AddTurnBasedRoomRequestListener(r);
		return r;
	}

	/// <summary>A client with a recorder on every listener, connecting as name.</summary>
	(WarpClient c, Rec r) Client(string name, bool wait = true, WarpClient c = null)
	{
		// A given client is used as it is, for the singleton or for one aimed at another server.
		c = c ?? new WarpClient(host);
		Rec r = Listen(c);
		clients.Add((c, r));
		c.Connect(name, string.Empty);
		// Skipped when the test expects a refusal or answers the connect itself.
		if (wait) Until(r, "connect 0");
		return (c, r);
	}

	/// <summary>Runs every client's Update until the listener has logged the line (5 s at most), and takes the line off.</summary>
	void Until(Rec r, string line)
	{
		Stopwatch watch = Stopwatch.StartNew();
		// Gives up after 5 s of elapsed time, then the assertion below fails and shows the log.
		while (!r.log.Contains(line) && watch.ElapsedMilliseconds < 5000)
		{
			foreach (var x in clients) x.c.Update();
			Thread.Sleep(2);
		}
		Assert.Contains(line, r.log);
		// Only one copy is removed, so the same line can be awaited again later.
		r.log.Remove(line);
	}

	/// <summary>A room of the given kind that the users subscribe and join, in this order.</summary>
	string Room(bool turn, params (WarpClient c, Rec r)[] users)
	{
		var owner = users[0];
		// isRoomFull is the property the matching test later searches on.
		Dictionary<string, object> props = new Dictionary<string, object> { { "isRoomFull", "false" } };
		if (turn) owner.c.CreateTurnRoom("t", "admin", 6, props, 20); else owner.c.CreateRoom("r", "admin", 6, props);
		Until(owner.r, "create 0");
		foreach (var u in users)
		{
			// Each user subscribes before joining, so room notifications reach them.
			u.c.SubscribeRoom(owner.r.room); Until(u.r, "sub 0");
			u.c.JoinRoom(owner.r.room); Until(u.r, "join 0");
		}
		return owner.r.room;
	}

	[Fact]
	public void RoomChatReachesEverySubscriberAndPrivateChatOnlyTheNamedUser()
	{
		var a = Client("A"); var b = Client("B"); var c = Client("C");
		// C connects but never enters the room, so it must get no room chat or peer updates.
		Room(false, a, b);
		Until(a.r, "joined B");
		a.c.SendChat("hi");
		Until(a.r, "chat A hi"); Until(b.r, "chat A hi"); Until(a.r, "chatDone 0");
		b.c.sendPrivateChat("C", "psst");
		Until(c.r, "private B psst"); Until(b.r, "privateDone 0");
		// Private chat to an unknown user gives result 2.
		b.c.sendPrivateChat("nobody", "x");
		Until(b.r, "privateDone 2");
		a.c.SendUpdatePeers(new byte[3]);
		Until(b.r, "peers 3"); Until(a.r, "peersDone 0");
		// Peer updates are not echoed back to the sender.
		Assert.DoesNotContain("peers 3", a.r.log);
		Assert.DoesNotContain(c.r.log, l => l.StartsWith("chat") || l.StartsWith("peers"));
		Assert.DoesNotContain(a.r.log, l => l.StartsWith("private "));
	}

	[Fact]
	public void RoomsAreMatchedByPropertiesAndReportTheirJoinedUsersInOrder()
	{
		var a = Client("A"); var b = Client("B");
		a.c.CreateRoom("x", "admin", 2, new Dictionary<string, object> { { "isRoomFull", "false" }, { "bootAmount", 500 } });
		Until(a.r, "create 0"); string room = a.r.room;
		a.c.CreateRoom("y", "admin", 2, new Dictionary<string, object> { { "isRoomFull", "false" }, { "bootAmount", "100" } });
		Until(a.r, "create 0");
		a.c.GetRoomWithProperties(new Dictionary<string, object> { { "isRoomFull", "false" }, { "bootAmount", "500" } });
		// Room x stores 500 as a number and still matches the string "500", while room y's "100"
		// does not.
		Until(a.r, "matched " + room);
		a.c.GetLiveRoomInfo(room);
		Until(a.r, "info null isRoomFull=false,bootAmount=500");
		b.c.JoinRoom(room); Until(b.r, "join 0");
		a.c.JoinRoom(room); Until(a.r, "join 0");
		a.c.UpdateRoomProperties(room, new Dictionary<string, object> { { "isRoomFull", "true" } }, null);
		Until(a.r, "updated 0");
		a.c.GetLiveRoomInfo(room);
		// Joined users are listed in join order, B before A.
		Until(a.r, "info B,A isRoomFull=true,bootAmount=500");
		a.c.GetRoomWithProperties(new Dictionary<string, object> { { "bootAmount", "500" }, { "isRoomFull", "false" } });
		// Matching on isRoomFull false now finds nothing, so the list after the prefix is empty.
		Until(a.r, "matched ");
		var c = Client("C");
		// The room holds at most 2 users, so a third join gives 4; a room that doesn't exist gives
		// 2.
		c.c.JoinRoom(room); Until(c.r, "join 4");
		c.c.JoinRoom("404"); Until(c.r, "join 2");
	}

	[Fact]
	public void TurnsGoRoundTheJoinedUsersInJoinOrder()
	{
		var a = Client("A"); var b = Client("B"); var c = Client("C");
		string room = Room(true, b, a, c);
		// A move before the game starts gives result 4.
		a.c.sendMove("early"); Until(a.r, "moveDone 4");
		// The first turn goes to the first user who joined, B.
		a.c.startGame(); Until(c.r, "started next B");
		b.c.sendMove("m"); Until(a.r, "move B next A");
		a.c.sendMove("m"); Until(b.r, "move A next C");
		c.c.sendMove("m"); Until(c.r, "move C next B");
		b.c.sendMove("m"); Until(a.r, "move B next A");
		a.c.LeaveRoom(room); Until(b.r, "left A");
		// Once A has left, the turn passes from B straight to C.
		b.c.sendMove("m"); Until(c.r, "move B next C");
		c.c.stopGame(); Until(b.r, "stopped");
	}

	[Fact]
	public void AUserWhoDisconnectsOrDropsLeavesHisRoomsAndGoesOffline()
	{
		var a = Client("A"); var b = Client("B");
		// D is the singleton; initializing it again later replaces its connection.
		WarpClient.initialize("key", host);
		var d = Client("D", true, WarpClient.GetInstance());
		Room(false, a, b, d);
		b.c.SetCustomUserData("B", "{\"n\":1}"); Until(b.r, "setData 0");
		a.c.GetLiveUserInfo("B"); Until(a.r, "user B 0 {\"n\":1}");
		b.c.Disconnect();
		Until(a.r, "left B"); Until(b.r, "disconnect 0");
		Assert.Equal(WarpConnectionState.DISCONNECTED, b.c.GetConnectionState());
		// Re-initializing drops D's old session, which takes D out of the room with no disconnect
		// callback on D.
		WarpClient.initialize("key", host);
		Until(a.r, "left D");
		a.c.GetOnlineUsers(); Until(a.r, "online A");
		// Result 2 for a user who is no longer online, with empty data.
		a.c.GetLiveUserInfo("B"); Until(a.r, "user B 2 ");
		Assert.DoesNotContain("disconnect 0", d.r.log);
	}

	[Fact]
	public void ConnectIsRefusedForATakenNameAndResultsWaitForUpdate()
	{
		var a = Client("A");
		var again = Client("A", false);
		Thread.Sleep(300);
		// Nothing arrives until Update runs, even after waiting.
		Assert.Empty(again.r.log);
		// A taken name gives result 1 and leaves the second client disconnected while the first
		// stays connected.
		Until(again.r, "connect 1");
		Assert.Equal(WarpConnectionState.DISCONNECTED, again.c.GetConnectionState());
		Assert.Equal(WarpConnectionState.CONNECTED, a.c.GetConnectionState());
	}

	[Fact]
	public void ALostConnectionIsADisconnectWithResultZero()
	{
		TcpListener fake = new TcpListener(IPAddress.Loopback, 0);
		fake.Start();
		var a = Client("A", false, new WarpClient("127.0.0.1:" + ((IPEndPoint)fake.LocalEndpoint).Port));
		using (TcpClient s = fake.AcceptTcpClient())
		{
			// Reads the client's connect request and answers with a connect line, which the client
			// takes as success.
			new StreamReader(s.GetStream()).ReadLine();
			new StreamWriter(s.GetStream()) { AutoFlush = true }.WriteLine("{\"op\":\"connect\"}");
			Until(a.r, "connect 0");
		}
		// Stopping the listener ends the connection without a disconnect request, which is
		// reported as disconnect 0.
		fake.Stop();
		Until(a.r, "disconnect 0");
		Assert.Equal(WarpConnectionState.DISCONNECTED, a.c.GetConnectionState());
		a.c.RecoverConnection();
		// Recovering with no server to reach gives result 5.
		Until(a.r, "connect 5");
	}
}

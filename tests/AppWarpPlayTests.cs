/*
 * Plays the game over AppWarp through scripted Game and Client sessions, and checks what screens,
 * console output and a separate probe WarpClient report. Probe connects its own WarpClient and
 * waits for answers by prefix in its recorder's log, running the game's frames while it waits so
 * the game's own requests keep moving. The static helpers bring players to fixed stages: a
 * registered guest, a signed-in account in the lobby, an account joined at a table, and a
 * two-player table where the first client already sees the second at seat 3. Seat cuts one seat's
 * text out of a client's screen and retries until a check holds, which is how tests wait for an
 * event to reach another client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using com.shephertz.app42.gaming.multiplayer.client;
using com.shephertz.app42.gaming.multiplayer.client.command;
using Xunit;

/// <summary>Play over AppWarp through the example against the stand-in servers: a guest's lobby, joining a room, chat, gifts, player info, pause and stand-up, reconnecting, quitting, the debug keys and AppWarp's test client.</summary>
public class AppWarpPlayTests : InProcess
{
	/// <summary>A WarpClient of the test's own that asks the AppWarp server what it holds.</summary>
	class Probe
	{
		readonly WarpClient c;
		/// <summary>
		/// Recorder on every listener of c; Ask reads and trims its log.
		/// </summary>
		readonly AppWarpTests.Rec r;

		public Probe(string name)
		{
			// Called before the host variable is read, so the probe's WarpClient has a server to
			// connect to.
			Servers.Start();
			c = new WarpClient(Environment.GetEnvironmentVariable("TEENPATTI_APPWARP_HOST"));
			r = AppWarpTests.Listen(c);
			c.Connect(name, string.Empty);
			// Waits for whatever connect result arrives and takes that line off the log, so later
			// asks never see it.
			Ask(null, "connect");
		}

		/// <summary>Sends the request, then takes the first answer logged with that prefix (running the game's frames meanwhile).</summary>
		public string Ask(Action<WarpClient> request, string prefix, Game game = null)
		{
			// A null request sends nothing and only waits for an answer already on its way, such
			// as a notification.
			request?.Invoke(c);
			DateTime end = DateTime.Now.AddSeconds(20);
			while (DateTime.Now < end)
			{
				c.Update();
				// The matched line is removed, so a second Ask with the same prefix waits for a
				// new answer instead of returning the old one.
				string line = r.log.FirstOrDefault(l => l.StartsWith(prefix));
				if (line != null) { r.log.Remove(line); return line; }
				// With a game, the wait passes as 0.05 s of game time, so the game's client keeps
				// sending and receiving; without one, a plain 20 ms sleep.
				if (game != null) game.Do("wait 0.05"); else Thread.Sleep(20);
			}
			// Nothing is thrown: the returned text makes the caller's assertion fail and names the
			// prefix that never came.
			return "timeout: " + prefix;
		}
	}

	static Game Guest(string name)
	{
		// Picks the third cartoon character, which the lobby test later reads back as
		// profilePictureID "3" in the published user data.
		return new Game().Do("click initialView HideView", "open guestRegistrationView", "click guestRegistrationView OnCartoonCharcter3", "type guestRegistrationView/textInput " + name, "click guestRegistrationView OnLogin");
	}

	static Game Account(string user)
	{
		// The password is the user name followed by 123, and sign-in counts as done only once the
		// room list shows a Silver room within 20 s.
		Game game = new Game().Do("click initialView OnPlayAsGuest", "type signInRegistrationView/textInput " + user,
			"type signInRegistrationView/passwordInput " + user + "123", "click signInRegistrationView OnWSLogIn");
		Assert.True(game.Shows("roomNameText: Silver", 20));
		return game;
	}

	/// <summary>An account at the table of its first room, once the server has it joined.</summary>
	static Game AtTable(string user)
	{
		Game game = Account(user).Do("click roomItem(Clone) OnRoomSelect");
		// Selecting the room is not enough; the test waits for GameManager's joined flag, which is
		// set only after the server confirms.
		Assert.True(Until(game, () => GameManager.Instance.isIamJoinedInRoom, 20));
		return game;
	}

	static bool Until(Game game, Func<bool> done, float seconds)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!done() && DateTime.Now < end) game.Do("wait 0.1");
		// Checked once more after the deadline, so a success on the last step still counts.
		return done();
	}

	/// <summary>What the screen shows at one seat, once the check holds (or after 10 s).</summary>
	static string Seat(Client client, int seat, Func<string, bool> done = null)
	{
		string shown = string.Empty;
		// At most 40 tries 250 ms apart, about 10 s; it keeps trying while nothing was read or
		// while the check fails, and "no seat" ends only the empty-text condition.
		for (int i = 0; i < 40 && (shown == string.Empty || (done != null && !done(shown))); i++)
		{
			if (i > 0) Thread.Sleep(250);
			string screen = client.Screen();
			// A seat's text runs from its "[seatN]" marker to the next indented seat marker, or to
			// the end of the screen for the last seat.
			int from = screen.IndexOf("[seat" + seat + "]"), to = screen.IndexOf("  [seat", from + 1);
			shown = from < 0 ? "no seat" : screen.Substring(from, (to < 0 ? screen.Length : to) - from);
		}
		return shown;
	}

	/// <summary>Seated.TwoAtTable, once asha sees vikram at her seat 3.</summary>
	static Client[] Two()
	{
		Client[] two = Seated.TwoAtTable();
		// Without this wait a test could start before the second player's seat reaches the first
		// client's screen.
		Seat(two[0], 3, s => s.Contains("Vikram"));
		return two;
	}

	[Fact]
	public void AGuestIsConnectedPublishesHisDataAndJoinsTheLobby()
	{
		Probe probe = new Probe("lobbyProbe");
		// The probe subscribes to the lobby first, so the guest's later join reaches it as a
		// notification.
		Assert.Equal("lobbySub 0", probe.Ask(c => c.SubscribeLobby(), "lobbySub"));
		Game game = Guest("Kiran");
		Assert.Equal("lobby Kiran", probe.Ask(null, "lobby", game));
		// The published user data shows the guest unseated (playerPosition -1) with the starting
		// 30000 chips and the third avatar.
		Assert.StartsWith("user Kiran 0 {\"name\":\"Kiran\",\"id\":\"Kiran\",\"playerPosition\":-1,\"totalAmountHave\":30000.0,\"hasDabbo\":false,\"profilePictureID\":\"3\"",
			probe.Ask(c => c.GetLiveUserInfo("Kiran"), "user"));
		Assert.Contains("[mainView]", game.Screen);
	}

	[Fact]
	public void APlayerWithNoRoomAssignedIsToldToContactTheAdministrator()
	{
		// Calls the room-joining method directly, since a fresh guest has no room to pick from the
		// list.
		Game game = Guest("Dev").Do("call UI JoinRandonRoom");
		Assert.True(game.Shows("messageLabel: There is no any room assign to you please contect administrator"));
	}

	[Fact]
	public void ChatShowsInTheSendersBubbleOnEveryClientAndInTheHistory()
	{
		Game asha = AtTable("asha");
		try
		{
			// The second player sits at the third free seat only after he sees the first player at
			// the table, then waits until his own name is shown.
			using (Client vikram = Seated.SignIn("vikram", "vikram123").Do("click roomItem(Clone) OnRoomSelect", "waitfor 20 otherPlayerName: Asha",
				"click gameview OnThree", "waitfor 20 playerName: Vikram"))
			{
				Assert.True(vikram.Prints("found: playerName: Vikram", 30), vikram.Output);
				Assert.True(asha.Shows("otherPlayerName: Vikram", 20));
				// Adds a template of her own; the template item clicked next is the first in the
				// list, whose text arrives as Hi All.
				asha.Do("click gameview OnChatWindow", "click chatView OnNewTemplate", "type templateView/inputText Nice hand", "click templateView OnAddTemplate");
				Assert.Contains("templateText: Nice hand", asha.Screen);
				asha.Do("click chatView/item(Clone) OnTemplate", "click chatView OnPublicChat");
				vikram.Do("type gameview/publicChatText Hello table", "click gameview OnChat", "waitfor 10 chatMessage: Hi All");
				Assert.True(vikram.Prints("found: chatMessage: Hi All"), vikram.Output);
				Assert.True(asha.Shows("chatMessage: Hello table"));
				// Only the text before the seat markers is searched, so the match is the chat
				// window's own panel, not a seat bubble.
				Assert.Contains("[chatView]\n      chatMessage: Hi All", asha.Screen.Substring(0, asha.Screen.IndexOf("[seat2]")));
				// Seat numbers are as each client draws them: the second client shows himself at
				// seat 1 and the first player at seat 5.
				Assert.Contains("chatMessage: Hello table", Seat(vikram, 1));
				Assert.Contains("chatMessage: Hi All", Seat(vikram, 5));
				asha.Do("click gameview OnChatWindow");
				Assert.Contains("Heading: Asha\n  Text: Hi All\n  Heading: Vikram\n  Text: Hello table\n", asha.Screen);
				// The history keeps one entry per message with who sent it, marking the local
				// player's own messages as me.
				Assert.Equal(new[] { "me Asha", "other Vikram" }, UIManager1.Instance.chatView.chatHistory.Select(h => h.state + " " + h.sender));
				// With bubbles on screen the chat window still takes a typed message, and the third template.
				asha.Do("type chatView/inputText Good luck", "click chatView OnPublicChat", "click gameview OnChatWindow",
					"click chatView/item(Clone)#3 OnTemplate", "click chatView OnPublicChat");
				vikram.Do("waitfor 10 chatMessage: JackPotTeenPati Is Good Game", "click gameview OnChatWindow");
				Assert.True(vikram.Prints("found: chatMessage: JackPotTeenPati Is Good Game"), vikram.Output);
				Assert.Contains("Heading: Asha\n  Text: Good luck\n  Heading: Asha\n  Text: JackPotTeenPati Is Good Game\n", vikram.Screen());
			}
		}
		finally { asha.Do("quit"); }
	}

	[Fact]
	public void AGiftCostsItsPriceOrThePriceTimesThePlayersAndLandsOnTheSeatsOnEveryClient()
	{
		Client[] two = Two();
		using (Client asha = two[0])
		using (Client vikram = two[1])
		{
			// Her chip count before any gift, read from her own screen.
			long chips = long.Parse(Regex.Match(asha.Screen(), @"playerAmount: Rs\.(\d+)").Groups[1].Value);
			// A flag for one player costs 50 chips and shows on the receiver's seat.
			asha.Do("click seat3 OnGift", "click giftView OnFlag", "click flagView/flag1", "click giftView OnGiftContentPurchase");
			Assert.Contains("gift (flagSprites0)", Seat(asha, 3, s => s.Contains("gift (")));
			Assert.DoesNotContain("gift (", Seat(asha, 1));
			Assert.Contains("playerAmount: RS. " + (chips - 50), Seat(asha, 1));
			Assert.Contains("gift (flagSprites0)", Seat(vikram, 1, s => s.Contains("gift (")));
			// A smiley sent to all costs its price for each player at the table.
			asha.Do("click seat1 OnGift", "click giftView OnSmiley", "click smileyView/smiley3", "click giftView OnGiftContentPurchaseForAll");
			// Worked through: with two players the smiley costs 2 × 150 = 300, so she holds chips
			// − 50 − 300, 350 fewer than at the start.
			Assert.Contains("playerAmount: RS. " + (chips - 50 - 2 * 150), Seat(asha, 1, s => s.Contains("gift (")));
			Assert.Contains("gift (smileySprites2)", Seat(asha, 3, s => s.Contains("smiley")));
			// On the second client the smiley lands on both seats, his own at 1 and hers at 5.
			foreach (int seat in new[] { 1, 5 }) Assert.Contains("gift (smileySprites2)", Seat(vikram, seat, s => s.Contains("smiley")));
		}
	}

	[Fact]
	public void PlayerInfoShowsTheStatisticsAndAPrivateMessageOnlyTheReceiverSees()
	{
		Client[] two = Two();
		using (Client asha = two[0])
		using (Client vikram = two[1])
		{
			asha.Do("click seat3 OnUserInfo");
			string info = asha.Screen();
			// The statistics panel of an unplayed account: level 0, no chips won and no hands won
			// out of none played.
			Assert.True(Regex.IsMatch(info, @"\[userInfoView\]\n  userImageSprite \(avatar1\)\n  userName: Vikram\n  levelText: 0\n  chipsUserHaveText: \d+\n  chipsText: Chips Won :\n  chipsWonText: 0\n  handsWonText: 0/0\n"), info);
			asha.Do("click userInfoView OnMessage", "type userInfoView/chatText psst vikram", "click userInfoView OnSendChat");
			Assert.Contains("chatMessage: psst vikram", Seat(vikram, 5, s => s.Contains("psst")));
			// The sender only logs the message state; the private text never shows on her screen.
			Assert.True(asha.Prints("Message State =============3"), asha.Output);
			Assert.DoesNotContain("psst", asha.Screen());
		}
	}

	[Fact]
	public void EscapePausesStandingUpEmptiesTheSeatAndBackToLobbyResetsTheTable()
	{
		Client[] two = Two();
		using (Client asha = two[0])
		using (Client vikram = two[1])
		{
			// Escape opens the pause view, which is closed and opened again before standing up, so
			// both Escape presses are checked.
			vikram.Do("key Escape", "waitfor 5 [inGamePauseView]", "wait 0.5", "click inGamePauseView OnClose", "key Escape", "waitfor 5 [inGamePauseView]",
				"click inGamePauseView OnStandUp", "waitfor 5 [emptySitView]");
			// Each Prints call is expected to find its own "found:" line, one for each waitfor
			// above.
			Assert.True(vikram.Prints("found: [inGamePauseView]") && vikram.Prints("found: [inGamePauseView]") && vikram.Prints("found: [emptySitView]"), vikram.Output);
			Assert.DoesNotContain("playerName: Vikram", vikram.Screen());
			// Standing up empties the seat on the other client as well, which then shows the
			// empty-seat view.
			Assert.Contains("[noUserView]", Seat(asha, 3, s => !s.Contains("Vikram")));
			asha.Do("key Escape", "waitfor 5 [inGamePauseView]", "click inGamePauseView OnBackToLobby", "waitfor 5 [mainView]");
			Assert.True(asha.Prints("found: [mainView]"), asha.Output);
			Assert.DoesNotContain("[gameview]", asha.Screen());
			// vikram, who watches without a seat, no longer shows her at her seat.
			Assert.DoesNotContain("Asha", Seat(vikram, 1, s => !s.Contains("Asha")));
			asha.Do("click roomItem(Clone) OnRoomSelect");
			// Rejoining waits until the table is drawn again, with the dabooView, and she is back
			// at seat 1.
			Assert.Contains("playerName: Asha", Seat(asha, 1, s => s.Contains("[dabooView]")));
		}
	}

	[Fact]
	public void TheGameReconnectsWhenTheNetworkReturnsAndWhenTheConnectionDrops()
	{
		Game game = Guest("Nisha");
		// Reads the connection state of the WarpClient singleton the game itself uses.
		Func<bool> connected = () => WarpClient.GetInstance().GetConnectionState() == WarpConnectionState.CONNECTED;
		Assert.True(Until(game, connected, 10));
		// With the network off the game only shows its waiting message; the state is checked once
		// the network returns.
		game.Do("network off");
		Assert.True(game.Shows("messageLabel: Waiting for connection..", 5));
		game.Do("network on");
		// Once the network is back the old connection is seen to drop, then a new one is made and
		// the waiting message goes away within 25 s.
		Assert.True(Until(game, () => !connected(), 5));
		Assert.True(Until(game, () => connected() && !game.Screen.Contains("Waiting for connection.."), 25), game.Screen);
		// Dropping the connection from outside the game, which then reconnects by itself.
		WarpClient.GetInstance().Disconnect();
		Assert.True(Until(game, () => !connected(), 5));
		Assert.True(Until(game, connected, 25));
	}

	[Fact]
	public void QuittingLeavesTheRoomAndTheLastOneOutDeletesItAndDisconnects()
	{
		Probe probe = new Probe("quitProbe");
		Client[] two = Two();
		using (Client asha = two[0])
		using (Client vikram = two[1])
		{
			// The matched line starts with "matched " (8 characters), so Substring(8) leaves the
			// comma-separated room ids.
			string[] rooms = probe.Ask(c => c.GetRoomWithProperties(new Dictionary<string, object> { { "virtualRoomID", "1" } }), "matched").Substring(8).Split(',');
			// The table's room is the one whose live info lists both players in join order.
			string room = rooms.First(id => probe.Ask(c => c.GetLiveRoomInfo(id), "info").StartsWith("info Asha,Vikram "));
			// Disposing the second client ends his session, so the server removes him from the
			// room.
			vikram.Dispose();
			Assert.Contains("[noUserView]", Seat(asha, 3, s => !s.Contains("Vikram")));
			Assert.StartsWith("info Asha ", probe.Ask(c => c.GetLiveRoomInfo(room), "info"));
			using Client arjun = Seated.SignIn("arjun", "arjun123").Do("click roomItem(Clone) OnRoomSelect", "waitfor 20 otherPlayerName: Asha");
			Assert.True(arjun.Prints("found: otherPlayerName: Asha", 30), arjun.Output);
			asha.Dispose();
			Thread.Sleep(200);
			// Result 2 is the server's answer for a room that no longer exists, so the last player
			// out deleted it.
			Assert.Equal("info 2", probe.Ask(c => c.GetLiveRoomInfo(room), "info"));
			// Leaving the last room also takes her off the online users.
			Assert.DoesNotContain("Asha", probe.Ask(c => c.GetOnlineUsers(), "online"));
			// arjun, who watched, sits: the deleted room's join fails, and he sits in the room he creates instead.
			arjun.Do("click gameview OnTwo");
			Assert.True(arjun.Prints("onUserJoinedRoom : Arjun"), arjun.Output);
			Assert.Contains("playerName: Arjun", Seat(arjun, 1, s => s.Contains("playerName: Arjun")));
		}
	}

	[Fact]
	public void TheDebugKeysDumpThePlayersShowTheConnectionAskForOnlineUsersAndDriveTheTurnGame()
	{
		string[] online = null;
		// Stores the user names the game receives when the online-users key is pressed.
		ZoneRequestDelegate.OnGetAllUserDone users = e => online = e.getUserNames();
		TextWriter stdout = Console.Out;
		StringWriter log = new StringWriter();
		Game game = AtTable("asha");
		try
		{
			ZoneRequestDelegate.onGetAllUserDone += users;
			// Console output is captured so the players dump and the turn-game logs can be matched
			// afterwards.
			Console.SetOut(log);
			// The half-second waits give each turn-game request time to return before the next key
			// is pressed.
			game.Do("key 9", "key G", "key R", "key T", "wait 0.5", "key 1", "wait 0.5", "key S", "wait 0.5", "key 1", "wait 0.5", "key T", "wait 0.5");
		}
		finally
		{
			// Restored in finally, with the listener removed, so no later test writes into this
			// log or into online.
			Console.SetOut(stdout);
			ZoneRequestDelegate.onGetAllUserDone -= users;
			game.Do("quit");
		}
		string text = log.ToString();
		Assert.Contains("Asha : seat 1, shown at 1, chips ", text);
		Assert.Contains("\n0\n", text);
		Assert.Contains("Asha", online);
		// The turn-game steps must appear in this order: stop, a move refused with 4 before any
		// game is running, start, a turn to the first player, an accepted move, then stop again.
		Assert.Matches(@"StopGameDone(.|\n)*onSendMoveDone : 4(.|\n)*StarGame(.|\n)*StartGameDone(.|\n)*nextTurn - Asha(.|\n)*onSendMoveDone : 0(.|\n)*StopGame(.|\n)*StopGameDone", text);
	}

	[Fact]
	public void TheAppWarpTestClientFindsOrCreatesARoomStartsTheGameAndMoves()
	{
		// Each key runs only after the result of the previous step has been printed: connect, join
		// or create a room, start the game, then move.
		using (Client test = new Client("appwarp1").Do("waitfor 10 onConnectDone : 0", "key J", "waitfor 10 onJoinRoomDone : 0", "key S",
			"waitfor 10 onGameStarted : D", "key C", "waitfor 10 onMoveCompleted by : D"))
		{
			Assert.True(test.Prints("found: onMoveCompleted by : D"), test.Output);
			// The test client's screen lists its messages latest first, so the move comes above
			// the send result and the game start.
			Assert.Contains("gui: onMoveCompleted by : D\nonSendMoveDone0\nonGameStarted : D", test.Screen());
		}
	}
}

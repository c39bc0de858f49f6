using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>Photon's lobby, table and network player (two clients started with the example's photon option) and the old views (the example's old option, in process).</summary>
public class PhotonPlayTests : InProcess
{
	/// <summary>The first client's RoomList button creates the room (its random join fails), the second's joins it; both load the table level.</summary>
	static Client[] TwoInRoom()
	{
		Client master = new Client("photon"), other = new Client("photon");
		Assert.True(master.Prints("JoinsLobby") && other.Prints("JoinsLobby"), master.Output + other.Output);
		Assert.Contains("roomConnectButton: Play", master.Screen());
		master.Do("click roomConnectButton");
		Assert.True(master.Prints("Room created"), master.Output);
		other.Do("click roomConnectButton");
		Assert.True(other.Prints("Table(Clone) instantiated"), other.Output);
		return new[] { master, other };
	}

	static string Line(string text, string start)
	{
		return text.Split('\n').Last(l => l.StartsWith(start));
	}

	[Fact]
	public void TheLobbyButtonCreatesARoomOrJoinsOneThenLoadsTheTableLevel()
	{
		Client[] two = TwoInRoom();
		using (Client master = two[0])
		using (Client other = two[1])
		{
			Assert.Contains("Joining room failed", master.Output);
			Assert.DoesNotContain("Joining room failed", other.Output);
			foreach (Client c in two)
			{
				string screen = c.Screen();
				Assert.Contains("gui: NetworkPlayer at (0.0, 0.0, 0.0)", screen);
				Assert.DoesNotContain("roomConnectButton", screen);
			}
		}
	}

	[Fact]
	public void TheLobbyButtonCreatesARoomThoughTheRoomCountNamesOneStillThere()
	{
		// A full room named JackpotTP_1 is the only room listed (as when JackpotTP_0 has closed since).
		Servers.Start();
		string[] relay = Environment.GetEnvironmentVariable("TEENPATTI_PHOTON_SERVER").Split(':');
		using (TcpClient holder = new TcpClient(relay[0], int.Parse(relay[1])))
		{
			StreamReader reader = new StreamReader(holder.GetStream());
			StreamWriter writer = new StreamWriter(holder.GetStream()) { AutoFlush = true };
			writer.WriteLine("{\"t\":\"hello\",\"name\":\"holder\"}");
			writer.WriteLine("{\"t\":\"create\",\"name\":\"JackpotTP_1\",\"visible\":true,\"open\":true,\"max\":1}");
			Assert.Contains("\"joined\"", reader.ReadLine() + reader.ReadLine());
			using (Client client = new Client("photon"))
			{
				Assert.True(client.Prints("JoinsLobby"), client.Output);
				client.Do("click roomConnectButton");
				Assert.True(client.Prints("Room created"), client.Output);
			}
		}
	}

	[Fact]
	public void TheMastersTableDealsMAndDAndBothClientsPrintTheSameHands()
	{
		Client[] two = TwoInRoom();
		using (Client master = two[0])
		using (Client other = two[1])
		{
			Assert.True(master.Prints("D : "), master.Output);
			string m = Line(master.Output, "M : "), d = Line(master.Output, "D : ");
			Assert.Matches(@"^M : \d+, \d+, \d+$", m);
			Assert.True(other.Prints(m) && other.Prints(d), other.Output);
		}
	}

	[Fact]
	public void TheMastersArrowKeysMoveItsNetworkPlayerAndTheOtherFollows()
	{
		Client[] two = TwoInRoom();
		using (Client master = two[0])
		using (Client other = two[1])
		{
			string moved = Line(master.Do("hold RightArrow 1").Screen(), "gui: NetworkPlayer");
			Assert.Matches(@"at \([1-9]\.\d, 0\.0, 0\.0\)$", moved);
			other.Do("waitfor 5 " + moved);
			Assert.True(other.Prints("found: " + moved), other.Output);
		}
	}

	[Fact]
	public void TheOldViewsDoWhatTheirCodeSaysInTheMainScene()
	{
		using (Client asha = Seated.SignIn("asha", "asha123").Do("click roomItem(Clone) OnRoomSelect", "waitfor 20 playerName: Asha"))
		{
			Assert.True(asha.Prints("found: playerName: Asha", 30), asha.Output);
			Game game = new Game(scene: PhotonScene.Old);
			int connects = 0;
			ConnectionRequestDelegate.OnConnectToNetwork count = state => connects++;
			ConnectionRequestDelegate.onConnectToNetwork += count;
			try
			{
				game.Do("click initialView OnPlayAsGuest", "type signInRegistrationView/textInput vikram", "type signInRegistrationView/passwordInput vikram123",
					"click signInRegistrationView OnWSLogIn", "waitfor 20 roomNameText: Silver", "click roomItem(Clone) OnRoomSelect", "waitfor 20 otherPlayerName: Asha");
				// ConnectionReqListener raises the connection too, beside appwarp's Listener.
				Assert.Equal(2, connects);

				// GameView: its seat button seats the player through UIManager1 (the round's countdown starts) and hides the seat buttons.
				game.Do("open oldGameView", "call oldGameView InitializePlayerList", "click oldSeat3/BasicButton", "waitfor 20 Next Round Starts");
				Assert.Contains("playerName: Vikram", game.Screen);
				Assert.Contains("[oldGameView]\n  Name: unknown\n  Name: unknown", game.Screen);
				Assert.DoesNotContain("BasicButton", game.Screen);
				// Its turn: the seat glows and the timer bar drains; MultiBarSliders labels the bar.
				game.Do("call oldGameView AddPlayer Vikram", "call oldGameView SetTurn Vikram", "wait 1.5");
				Assert.Contains("Name: Vikram\n  glowTransform (glow)", game.Screen);
				Assert.InRange(Host.Find("oldGameView/timerProgressBar").GetComponent<EnergyBar>().ValueF, 0.5f, 0.95f);
				Assert.Contains("gui:   timer", game.Screen);

				// RoomControler: the history rows, the templates, a template into the input, the add view, the public chat.
				game.Do("open roomControler", "call roomControler SetTemplates", "click roomControler/item(Clone) OnTemplate", "click roomControler OnNewTemplate");
				Assert.Equal(5, Host.Find("roomControler").GetComponent<RoomControler>().chatHistroySArea.ContentLayoutContainer.transform.childCount);
				Assert.Contains("templateText: The Fun Is Here", game.Screen);
				Assert.Contains("inputText: Hi All", game.Screen);
				Assert.Contains("[templateView]", game.Screen);
				game.Do("type templateView/inputText Good luck all", "click templateView OnAddTemplate");
				Assert.DoesNotContain("[templateView]", game.Screen);
				Assert.Contains(UIManager1.Instance.chatView.generatedItems, item => item.GetComponent<ChatItem>().templateText.text == "Good luck all");
				game.Do("click roomControler OnPublicChat");
				Assert.True(game.Shows("chatMessage: Hi All"));
				Assert.DoesNotContain("[roomControler]", game.Screen);
			}
			finally
			{
				ConnectionRequestDelegate.onConnectToNetwork -= count;
				game.Do("quit");
			}
		}
	}
}

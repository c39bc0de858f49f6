using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Facebook sign-in, the leaderboard, online friends, the private table, invitations and chips sent to a friend,
/// signed in with Facebook: Asha, Ravi and Meena are friends, each client has its own account file and all
/// share one App42 storage file. One friend plays in a client process, the other in the test process (Game),
/// whose game state the test reads.
/// </summary>
public class FacebookPlayTests : InProcess
{
	static readonly Dictionary<string, string> Names = new Dictionary<string, string> { { "a", "Asha Rao" }, { "r", "Ravi Kumar" }, { "m", "Meena Shah" }, { "k", "Kiran Das" } };
	static readonly string[] PrivateTable = { "click mainView OnVIP", "slide privateTableView/progressBar 0.5", "click privateTableView OnSlide", "click privateTableView OnCreateTable" };

	readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
	readonly string storage = Game.TempFile("app42");
	readonly string picture = Game.TempFile("picture");

	public FacebookPlayTests()
	{
		File.WriteAllText(picture, "placeholder");
		picture = new Uri(picture).AbsoluteUri;
	}

	string Id(string who) { return who + tag; }

	JObject Person(string who, bool installed)
	{
		string[] name = Names[who].Split(' ');
		return new JObject { ["id"] = Id(who), ["first_name"] = name[0], ["last_name"] = name[1], ["email"] = who + "@example.com", ["picture"] = picture, ["installed"] = installed };
	}

	/// <summary>A player's account file: the user, the friends given (with the game) and Kiran (without it).</summary>
	string Account(string who, string[] friends)
	{
		JArray list = new JArray(Person("k", false));
		foreach (string f in friends) list.Add(Person(f, true));
		string file = Game.TempFile("facebook");
		File.WriteAllText(file, new JObject { ["user"] = Person(who, false), ["friends"] = list }.ToString());
		return file;
	}

	/// <summary>A player signed in with Facebook in a client process of its own.</summary>
	Client There(string who, params string[] friends)
	{
		Client c = new Client("", "TEENPATTI_FACEBOOK=" + Account(who, friends), "TEENPATTI_APP42=" + storage)
			.Do("click initialView OnLoginWithFB", "waitfor 20 userFbId: " + Id(who));
		Assert.True(c.Prints("found: userFbId", 30), c.Output);
		return c;
	}

	/// <summary>A player signed in with Facebook in the test process.</summary>
	Game Here(string who, params string[] friends)
	{
		Environment.SetEnvironmentVariable("TEENPATTI_FACEBOOK", Account(who, friends));
		Environment.SetEnvironmentVariable("TEENPATTI_APP42", storage);
		Game game = new Game().Do("click initialView OnLoginWithFB");
		Assert.True(game.Shows("userFbId: " + Id(who)));
		return game;
	}

	/// <summary>Asha signed in, waiting to see Ravi online, then at her private table of boot 200.</summary>
	static void AtHerTable(Client asha)
	{
		asha.Do("waitfor 25 Ravi Kumar is online").Do(PrivateTable).Do("waitfor 20 playerName: Asha");
		Assert.True(asha.Prints("found: Ravi Kumar is online", 30) && asha.Prints("found: playerName: Asha", 20), asha.Output);
	}

	/// <summary>Asha invites Ravi from her table; on his client the request button shows the count, the row her boot; he accepts.</summary>
	static void Invite(Client asha, Game ravi)
	{
		asha.Do("waitfor 5 [inviteFriendView]", "click seat2/inviteFriendView", "wait 0.2", "toggle onlineUserView/toggleButton on", "click onlineUserView OnInvite");
		Assert.True(ravi.Shows("requestButtonText: 1 Request"));
		ravi.Do("click friendRequestView/requestButton");
		Assert.Contains("nameText: Asha Rao\n    bootAmountText: Boot 200", ravi.Screen);
		Host.Find("friendsRequestView/Asha Rao").GetComponent<tk2dUIItem>().SimulateClick();
	}

	[Fact]
	public void SigningInWithFacebookShowsTheAccountMakesItsRecordAndKnowsTheFriendsWithTheGame()
	{
		Game ravi = Here("r", "a", "m");
		Assert.True(ravi.Shows("userImgSpriteRenderer (" + picture + ")"));
		Assert.Contains("userName: Ravi Kumar", ravi.Screen);
		Assert.Contains("\"FACEBOOK_ID\": \"" + Id("r") + "\",\n        \"USER_SCORE\": 10000", File.ReadAllText(storage));
		List<FacebookFriend> friends = (List<FacebookFriend>)typeof(FacebookManager).GetField("appInstalledFacebookFriends",
			System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(FacebookManager.Instance);
		Assert.Equal(new[] { Id("a"), Id("m") }, friends.ConvertAll(f => f.id));
	}

	[Fact]
	public void TheLeaderboardRanksTheFriendsByStoredScoreAndMarksTheOnlineOnes()
	{
		File.WriteAllText(storage, "{ \"JackpotTeenPati\": { \"FacebookUsers\": [ { \"FACEBOOK_ID\": \"" + Id("m") + "\", \"USER_SCORE\": 50000 } ] } }");
		using (There("r", "a"))
		{
			Game asha = Here("a", "r", "m");
			Assert.True(asha.Shows("Ravi Kumar is online", 25));
			asha.Do("click mainView OnLeaderBord");
			string screen = asha.Screen;
			string[] rows = screen.Substring(screen.IndexOf("[leaderView]")).Split("toggleButton [off]\n");
			Assert.Equal(3, rows.Length);
			Assert.Contains("userNameText: Meena Shah\n  userAmountText: 50000\n  userRank: 1\n", rows[0]);
			Assert.DoesNotContain("onlineSprite", rows[0]);
			Assert.StartsWith("  onlineSprite (online)\n  userNameText: Ravi Kumar\n  userAmountText: 10000\n  userRank: 2\n", rows[1]);
		}
	}

	[Fact]
	public void AGuestIsRefusedTheLeaderboardAndThePrivateTable()
	{
		Game guest = new Game().Do("click initialView HideView", "open guestRegistrationView", "click guestRegistrationView OnCartoonCharcter3",
			"type guestRegistrationView/textInput Neha", "click guestRegistrationView OnLogin");
		Assert.True(guest.Shows("[mainView]"));
		guest.Do("click mainView OnLeaderBord");
		Assert.Contains("messageLabel: For leaderbord you have to login with facebook.", guest.Screen);
		guest.Do("click mainView OnVIP");
		Assert.Contains("messageLabel: To create private table please login with your facebook account.", guest.Screen);
		Assert.DoesNotContain("[leaderView]", guest.Screen);
		Assert.DoesNotContain("[privateTableView]", guest.Screen);
	}

	[Fact]
	public void FriendsComingAndGoingAreNoticedEveryTenSeconds()
	{
		using (Client asha = There("a", "r"))
		{
			Game ravi = Here("r", "a");
			asha.Do("waitfor 25 Ravi Kumar is online");
			Assert.True(ravi.Shows("messageLabel: Asha Rao is online", 25));
			Assert.True(asha.Prints("found: Ravi Kumar is online", 30), asha.Output);
			asha.Do("quit");
			Assert.True(ravi.Shows("Rao is offline", 25));
		}
	}

	[Fact]
	public void APrivateTableShowsTheChosenBootAndLimitsAndSeatsItsCreator()
	{
		Game ravi = Here("r");
		ravi.Do(PrivateTable[0], PrivateTable[1], PrivateTable[2]);
		Assert.Contains("bootAmountText: 200\n  maxBetText: 25600\n  tableLimitText: 204800", ravi.Screen);
		ravi.Do(PrivateTable[3]);
		Assert.True(ravi.Shows("playerName: Ravi Kumar"));
		Assert.Contains("[dabooView]", ravi.Screen);
		Assert.Equal(new[] { 200f, 25600f }, new[] { TableInfo.Instance.BootAmount, TableInfo.Instance.MaxChal });
	}

	[Fact]
	public void AnInvitationIsAcceptedFromATableAfterLeavingItAndFromTheLobbyAtOnce()
	{
		using (Client asha = There("a", "r"))
		{
			Game ravi = Here("r", "a");
			ravi.Do(PrivateTable);
			Assert.True(ravi.Shows("playerName: Ravi Kumar"));
			AtHerTable(asha);
			Invite(asha, ravi);
			Assert.True(ravi.Shows("otherPlayerName: Asha Rao"));
			ravi.Do("wait 1");
			Assert.False(GameManager.Instance.isIamJoinedInRoom);
			ravi.Do("key Escape", "click inGamePauseView OnBackToLobby");
			Assert.True(ravi.Shows("[mainView]"));
			Invite(asha, ravi);
			Assert.True(ravi.Shows("otherPlayerName: Asha Rao"));
		}
	}

	[Fact]
	public void ChipsSentToAFriendAtTheTableLeaveTheSenderAndRaiseTheFriendsStoredScore()
	{
		using (Client asha = There("a", "r"))
		{
			Game ravi = Here("r", "a");
			AtHerTable(asha);
			Invite(asha, ravi);
			ravi.Do("waitfor 10 otherPlayerName: Asha", "click gameview OnThree");
			// Her private table is a turn room of boot 200: the round collects 200 from each and the server gives the first turn.
			Assert.True(ravi.Shows("gameAmountText: Rs. 400", 25));
			Assert.True(ravi.Shows("[timer]", 5));
			ravi.Do("click seat5 OnUserInfo", "slide userInfoView/amountProgressBar 0.1", "click userInfoView OnScrollAmountSlider",
				"click userInfoView OnPlusTip", "click userInfoView OnMinusTip", "click userInfoView OnMinusTip");
			Assert.Contains("chipsAmount: 392", ravi.Screen);
			ravi.Do("click userInfoView OnSendChips");
			Assert.Contains("playerAmount: RS. 9408", ravi.Screen);
			asha.Do("waitfor 10 Ravi Kumar Has Sended 392 To You");
			Assert.True(asha.Prints("found: Ravi Kumar Has Sended 392 To You"), asha.Output);
			Assert.Contains("\"FACEBOOK_ID\": \"" + Id("a") + "\",\n        \"USER_SCORE\": 10392", File.ReadAllText(storage));
		}
	}
}

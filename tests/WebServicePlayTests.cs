/*
 * Drives sign-in, registration, rooms and chip requests through the UI against the local web
 * service, then checks both the screen and the service's JSON data file. Data rereads that file on
 * every call. Because all tests share the file, checks compare values read before and after an
 * action rather than fixed totals. Replies arrive asynchronously, so loops of short waits poll
 * until the expected change shows before asserting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>Account sign-in, registration, the rooms list and joining a room (up to AppWarp), chip requests and the chips sent to the web service, through the example's scene.</summary>
public class WebServicePlayTests : InProcess
{
	static JObject Data()
	{
		Servers.Start();
		// A read can fail while the service is rewriting the file, so a failed read or parse is
		// retried up to 20 times, 50 ms apart. The 21st failure is thrown.
		for (int i = 0; ; i++)
			try { return JObject.Parse(File.ReadAllText(Servers.DataFile)); }
			catch (Exception) when (i < 20) { System.Threading.Thread.Sleep(50); }
	}

	/// <summary>
	/// Single throws unless exactly one user has the name, which also checks that user names stay
	/// unique.
	/// </summary>
	static JToken User(string name) { return Data()["users"].Single(u => (string)u["user_name"] == name); }

	static Game SignIn(string user, string password, string view = "signInRegistrationView")
	{
		// The account view is reached from the initial view's guest button, while the guest view
		// is opened directly. Both then type the user and password and log in. If the main view
		// never shows, the assertion message is the screen.
		Game game = new Game().Do(view == "guestRegistrationView" ? "open " + view : "click initialView OnPlayAsGuest",
			"type " + view + "/textInput " + user, "type " + view + "/passwordInput " + password, "click " + view + " OnWSLogIn");
		Assert.True(game.Shows("[mainView]"), game.Screen);
		return game;
	}

	[Fact]
	public void AnAccountSignsInToTheMainViewWithItsNameChipsAndRooms()
	{
		Game game = SignIn("asha", "asha123");
		Assert.True(game.Shows("roomNameText: Silver"), game.Screen);
		Assert.Contains("userName: Asha\n  userMoney: " + User("asha")["TotalMoney"] + "\n", game.Screen);
		Assert.Contains("roomNameText: Silver\n  dealerNameText: Ravi\n  bootAmountText: Boot 100\n", game.Screen);
		Assert.Contains("roomNameText: Gold\n  dealerNameText: Meena\n  bootAmountText: Boot 1000\n", game.Screen);
		Assert.DoesNotContain("[signInRegistrationView]", game.Screen);

		// The guest view's sign-in shows the account's name only: its callback keeps the guest's chips and reads no rooms.
		game = SignIn("vikram", "vikram123", "guestRegistrationView");
		Assert.True(game.Shows("userName: Vikram"), game.Screen);
	}

	[Theory]
	[InlineData("wrong", false, "Invalid UserName or Password")]
	[InlineData("asha123", true, "Please check your internet connection")]
	public void AFailedSignInSaysWhy(string password, bool serviceDown, string message)
	{
		Servers.Start();
		string url = Environment.GetEnvironmentVariable("TEENPATTI_WEBSERVICE_URL");
		// A fresh free port has nothing listening, so the login request fails to connect. The
		// finally block restores the real URL for later tests.
		if (serviceDown) Environment.SetEnvironmentVariable("TEENPATTI_WEBSERVICE_URL", "http://127.0.0.1:" + Servers.FreePort() + "/games/index.php/service/");
		try
		{
			Game game = new Game().Do("click initialView OnPlayAsGuest", "type signInRegistrationView/textInput asha",
				"type signInRegistrationView/passwordInput " + password, "click signInRegistrationView OnWSLogIn", "waitfor 10 " + message);
			Assert.Contains("messageLabel: " + message + "\n", game.Screen);
			Assert.DoesNotContain("[mainView]", game.Screen);
		}
		finally { Environment.SetEnvironmentVariable("TEENPATTI_WEBSERVICE_URL", url); }
	}

	[Fact]
	public void ARegisteredUserIsStoredInactiveAndATakenNameIsRefused()
	{
		// The password holds +, & and =, which have meaning in a query string, and must be stored
		// exactly. The typed date 2, 3, 1990 must be stored as 2.3.1990.
		Game game = new Game().Do("click initialView OnPlayAsGuest", "click signInRegistrationView OnBackToRegister",
			"type registerName Kiran", "type registerUserName kiran", "type registerEmail kiran@mail.com", "type registerPassword kiran+1&2=3",
			"type registerDD 2", "type registerMM 3", "type registerYYYY 1990", "click signInRegistrationView OnWSRegister",
			"waitfor 10 registered successfully");
		Assert.Contains("messageLabel: New user registered successfully please active your acount to log in.", game.Screen);
		JToken kiran = User("kiran");
		Assert.Equal(new[] { "kiran+1&2=3", "Kiran", "kiran@mail.com", "2.3.1990", "male", "User", "False" },
			new[] { "password", "Name", "email", "dob", "gender", "role", "active" }.Select(k => (string)kiran[k]));

		// Registering the same form again must be refused, and the file must still hold only one
		// user with that name.
		game.Do("click messageView/messagePopup OnClose", "wait 0.5", "click signInRegistrationView OnWSRegister", "waitfor 10 messageLabel: User");
		Assert.Contains("messageLabel: User name already taken.\n", game.Screen);
		Assert.Single(Data()["users"], u => (string)u["user_name"] == "kiran");
	}

	[Fact]
	public void RequestsOnTheirWayTogetherEachAnswerTheirOwnCaller()
	{
		Game game = SignIn("asha", "asha123");
		List<string> answers = new List<string>();
		// A chip request, then a hand won counted before its answer comes.
		WebService.Instance.RequestForUserMoney(GameManager.Instance.thisUserDBID, "10", (status, response) => answers.Add("request " + response));
		WebService.Instance.UpdateUserHandWon(GameManager.Instance.thisUserDBID, (status, response) => answers.Add("hand won " + response));
		// Polls up to 100 times at 0.05 s until both answers arrive. The extra 0.3 s lets a
		// repeated or crossed callback show up in the count.
		for (int i = 0; i < 100 && answers.Count < 2; i++) game.Do("wait 0.05");
		game.Do("wait 0.3");
		Assert.Equal(2, answers.Count);
		Assert.Contains("request {\"result\":true,\"msg\":\"Done.\"}", answers);
		Assert.Single(answers, a => a.StartsWith("hand won {\"result\":true"));
	}

	[Fact]
	public void ChoosingARoomSetsTheDealerAndTableOrSaysTheChipsAreTooFew()
	{
		Game game = SignIn("asha", "asha123").Do("waitfor 10 roomNameText: Silver", "click roomItem(Clone) OnRoomSelect");
		// A boot of 100 gives the same limits as in RoundTests: 12800, 6400 and four blinds.
		Assert.Equal(new[] { 100f, 12800f, 6400f, 4f }, new[] { TableInfo.Instance.BootAmount, TableInfo.Instance.MaxChal, TableInfo.Instance.BlindAmountLimit, TableInfo.Instance.MaxBlindLimit });
		// The dealer share of 0.1 must show on the table as 10%.
		Assert.Equal(("1", "1", "Ravi", 0.1f), (GameManager.Instance.thisUserVirtualRoomID, GameManager.Instance.thisTableDealerID, GameManager.Instance.thisTableDealerName, GameManager.Instance.thisTableDealerPercentege));
		Assert.True(game.Shows("[gameview]"), game.Screen);
		Assert.Contains("dealerName: Ravi\n  dealerPercent: 10%\n", game.Screen);

		game = SignIn("poor", "poor123").Do("waitfor 10 roomNameText: Gold", "click roomItem(Clone) OnRoomSelect");
		Assert.Contains("messageLabel: Not have enough amount\n", game.Screen);
		// The table must not appear within 1 s after the refusal.
		Assert.False(game.Shows("[gameview]", 1));
	}

	[Theory]
	[InlineData("asha", "asha123", "Request sent successfully.", 1)]
	[InlineData("poor", "poor123", "Insufficient dealer fund please try lower amout request.", 0)]
	public void AChipRequestIsAnsweredByTheServiceAndRecordedWhenTheDealerCoversIt(string user, string password, string message, int recorded)
	{
		// Counting first keeps the check true whatever rows other tests have added.
		int requests = Data()["requests"].Count();
		Game game = SignIn(user, password).Do("waitfor 10 roomNameText: ", "click mainView OnRequestAmount",
			"slide requestForAmountView/progressBar 0.5", "click requestForAmountView OnSlide");
		// Sliding the bar to 0.5 must give a requested amount of 25005.
		Assert.Contains("requestAmountText: 25005\n", game.Screen);
		game.Do("click requestForAmountView OnRequestAmount", "waitfor 10 " + message);
		Assert.Contains("messageLabel: " + message + "\n", game.Screen);
		// A request is stored only when the dealer can cover it. The stored row must carry user 1,
		// dealer 1 and that amount.
		Assert.Equal(requests + recorded, Data()["requests"].Count());
		if (recorded == 1)
			Assert.Equal(new long[] { 1, 1, 25005 }, new[] { "user_id", "dealer_id", "amount" }.Select(k => (long)Data()["requests"].Last()[k]));
	}

	[Fact]
	public void AGiftBoughtAtATableSendsTheNewTotalToTheService()
	{
		Game game = SignIn("asha", "asha123").Do("waitfor 10 roomNameText: Silver", "click roomItem(Clone) OnRoomSelect", "waitfor 10 playerName: Asha");
		// Polls until the game reports the room joined, so the purchase happens inside the room.
		for (int i = 0; i < 100 && !GameManager.Instance.isIamJoinedInRoom; i++) game.Do("wait 0.05");
		long before = (long)User("asha")["TotalMoney"];
		game.Do("click seat1 OnGift", "click giftView OnFlag", "click flagView/flag1", "click giftView OnGiftContentPurchase");
		// Polls until the stored total changes. The total must then be 50 lower, and the seat must
		// show that same total.
		for (int i = 0; i < 100 && (long)User("asha")["TotalMoney"] == before; i++) game.Do("wait 0.05");
		Assert.Equal(before - 50, (long)User("asha")["TotalMoney"]);
		Assert.Contains("playerAmount: RS. " + (before - 50) + "\n", game.Screen);
	}
}

using Xunit;

/// <summary>Clients signed in to the service's accounts, and two of them seated at one table (where most of the table's tests start).</summary>
public static class Seated
{
	/// <summary>A client in its own process, signed in to an account of the data file, on the main view with its rooms.</summary>
	public static Client SignIn(string user, string password, string args = "")
	{
		Client c = new Client(args).Do("click initialView OnPlayAsGuest", "type signInRegistrationView/textInput " + user,
			"type signInRegistrationView/passwordInput " + password, "click signInRegistrationView OnWSLogIn", "waitfor 20 roomNameText: Silver");
		Assert.True(c.Prints("found: roomNameText: Silver", 30), c.Output);
		return c;
	}

	/// <summary>
	/// asha chooses the Silver room first (she creates the turn room and sits at seat 1 with the
	/// dabbo), then vikram finds it and sits at seat 3.
	/// </summary>
	public static Client[] TwoAtTable()
	{
		Client asha = SignIn("asha", "asha123").Do("click roomItem(Clone) OnRoomSelect", "waitfor 20 playerName: Asha");
		Assert.True(asha.Prints("found: playerName: Asha", 30), asha.Output);
		Client vikram = SignIn("vikram", "vikram123").Do("click roomItem(Clone) OnRoomSelect", "waitfor 20 otherPlayerName: Asha",
			"click gameview OnThree", "waitfor 20 playerName: Vikram");
		Assert.True(vikram.Prints("found: playerName: Vikram", 30), vikram.Output);
		return new[] { asha, vikram };
	}
}

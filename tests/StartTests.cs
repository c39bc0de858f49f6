/*
 * Plays the game through scripted commands on a Game and checks its Screen, a text listing of the
 * views shown and their fields. Each command names a view or object and an action, such as click,
 * open, type, toggle, key, call or wait. Guest builds the common path from the initial view
 * through guest registration to the main view. Passing the same prefs path to two Games lets the
 * second one see settings the first one stored.
 */
using System.IO;
using Xunit;

/// <summary>The start, how to play, guest play, the registration form's checks, play now and the settings, and the Escape key of each view, through the example's scene.</summary>
public class StartTests : InProcess
{
	static Game Guest(string prefs = null)
	{
		// Hides the initial view, opens guest registration, picks the third character, types a
		// name and logs in. The character choice is why the main view later shows avatar3.
		return new Game(prefs).Do("click initialView HideView", "open guestRegistrationView", "click guestRegistrationView OnCartoonCharcter3",
			"type guestRegistrationView/textInput Kavya", "click guestRegistrationView OnLogin");
	}

	[Fact]
	public void TheClientStartsOnTheInitialViewWithTheDefaultTemplatesStored()
	{
		string prefs = Game.TempFile("prefs");
		Game game = new Game(prefs);
		Assert.StartsWith("--- screen ---\n[initialView]", game.Screen);
		// Reading the prefs file right after start-up shows the default templates are written
		// before any input.
		Assert.Contains("\"TemplateLength\": 7", File.ReadAllText(prefs));
	}

	[Fact]
	public void HowToPlayShowsTheHelpAndEscapeReturns()
	{
		Game game = new Game().Do("click initialView OnHowToPlay");
		Assert.Contains("[helpView]", game.Screen);
		Assert.DoesNotContain("[initialView]", game.Screen);
		game.Do("key Escape");
		Assert.Contains("[initialView]", game.Screen);
		Assert.DoesNotContain("[helpView]", game.Screen);
	}

	[Fact]
	public void AGuestLandsInTheMainViewWithNameChipsAndAvatar()
	{
		Game game = Guest();
		Assert.True(game.Shows("[mainView]"));
		Assert.Contains("userName: Kavya", game.Screen);
		Assert.Contains("userMoney: 30000", game.Screen);
		Assert.Contains("userImgSpriteRenderer (avatar3)", game.Screen);
	}

	[Theory]
	[InlineData("", "asha@mail.com", "pw", "1", "1", "2000", "Invalid name")]
	[InlineData("Asha", "not-mail", "pw", "1", "1", "2000", "Invalid email")]
	[InlineData("Asha", "asha@mail.com", "", "1", "1", "2000", "Please enter password")]
	[InlineData("Asha", "asha@mail.com", "pw", "32", "1", "2000", "Invalid date")]
	[InlineData("Asha", "asha@mail.com", "pw", "1", "13", "2000", "Invalid month")]
	[InlineData("Asha", "asha@mail.com", "pw", "1", "1", "2016", "Invalid year")]
	public void TheRegistrationFormNamesEachBadField(string name, string email, string password, string dd, string mm, string yyyy, string message)
	{
		// In each case every field but one is valid, so the message must name that field. For
		// example, year 2016 is refused while 2000 passes, and day 32 and month 13 fail their own
		// checks.
		Game game = new Game().Do("click initialView OnPlayAsGuest", "click signInRegistrationView OnBackToRegister",
			"type registerName " + name, "type registerUserName asha", "type registerEmail " + email, "type registerPassword " + password,
			"type registerDD " + dd, "type registerMM " + mm, "type registerYYYY " + yyyy, "click signInRegistrationView OnWSRegister");
		// The trailing newline makes this an exact match, not a prefix of a longer message.
		Assert.Contains("messageLabel: " + message + "\n", game.Screen);
	}

	[Theory]
	[InlineData("call messageView ShowMessage TeenPatti First", "click messageView/messagePopup OnClose", "call messageView ShowMessage TeenPatti Second", "messagePopup")]
	[InlineData("call popupsView ShowProgressPopup Wait First", "call popupsView HideProgressPopup", "call popupsView ShowProgressPopup Wait Second", "progressPopup")]
	[InlineData("call popupsView ShowMessagePopup First False", "call popupsView HideMessagePopup", "call popupsView ShowMessagePopup Second False", "messagePopup")]
	public void APopupShownAgainWhileItClosesStaysWithItsNewText(string show, string close, string showAgain, string popup)
	{
		// Each case shows a popup, starts closing it, and shows it again at once. After 0.5 s the
		// popup must still be up with the second text, so the first close must not hide the new
		// one.
		Game game = new Game().Do(show, close, showAgain, "wait 0.5");
		Assert.Contains("[" + popup + "]\n", game.Screen);
		Assert.Contains("messageLabel: Second\n", game.Screen);
	}

	[Fact]
	public void PlayNowFadesTheMainViewIntoTheTable()
	{
		Game game = Guest();
		Assert.True(game.Shows("[mainView]"));
		game.Do("click mainView OnPlayNow");
		// The table appears only after a fade, so it is waited for with 5 passed as the second
		// argument to Shows.
		Assert.True(game.Shows("[gameview]", 5));
		Assert.DoesNotContain("[mainView]", game.Screen);
	}

	[Fact]
	public void SettingsAreKeptAcrossRunsAndLogoutShowsTheInitialView()
	{
		string prefs = Game.TempFile("prefs");
		// The first run turns sound and vibration off. A second Game on the same prefs file must
		// find both toggles still off.
		Guest(prefs).Do("click mainView OnSetting", "toggle settingView/toggleButton off", "click settingView OnSoundToggle",
			"toggle settingView/vToggleButton off", "click settingView OnVibrateToggle");
		Game game = Guest(prefs).Do("click mainView OnSetting");
		Assert.Contains("toggleButton [off]", game.Screen);
		Assert.Contains("vToggleButton [off]", game.Screen);
		game.Do("click settingView OnLogout");
		Assert.StartsWith("--- screen ---\n[initialView]", game.Screen);
	}

	/// <summary>
	/// Opens a view, presses Escape and waits 0.5 s before checking that the view is gone and the
	/// expected one is back.
	/// </summary>
	static void Escapes(Game game, string open, string shown, string back)
	{
		game.Do(open);
		Assert.Contains(shown, game.Screen);
		game.Do("key Escape", "wait 0.5");
		Assert.DoesNotContain(shown, game.Screen);
		Assert.Contains(back, game.Screen);
	}

	[Fact]
	public void EscapeClosesEachViewTheWayItsCodeSays()
	{
		Game game = new Game();
		Escapes(game, "click initialView OnPlayAsGuest", "[signInRegistrationView]", "[initialView]");
		Escapes(game, "open guestRegistrationView", "[guestRegistrationView]", "[initialView]");
		game = Guest();
		Assert.True(game.Shows("[mainView]"));
		Escapes(game, "click mainView OnSetting", "[settingView]", "[mainView]");
		Escapes(game, "click mainView OnRequestAmount", "[requestForAmountView]", "[mainView]");
		game.Do("click mainView OnPlayNow");
		Assert.True(game.Shows("[gameview]", 5));
		Escapes(game, "click gameview OnChatWindow", "[chatView]", "[gameview]");
		// The previous Escape closed the chat view, so it is reopened here for the template view
		// to open from it.
		game.Do("click gameview OnChatWindow");
		Escapes(game, "click chatView OnNewTemplate", "[templateView]", "[chatView]");
		// This Escape closes the chat view so the gift view opens from the table itself.
		game.Do("key Escape", "wait 0.5");
		Escapes(game, "click seat1 OnGift", "[giftView]", "[gameview]");
		// Escape on the bare table opens the pause view, and a second Escape closes it again.
		Escapes(game, "key Escape", "[inGamePauseView]", "[gameview]");
		game.Do("click inGamePauseView OnBackToLobby", "click gameview OnExit", "click inGamePauseView OnClose");
		// From the main view, Escape goes back to the initial view. Escape there quits, which
		// Engine.HasQuit records.
		game.Do("open mainView", "key Escape", "wait 0.5");
		Assert.StartsWith("--- screen ---\n[initialView]", game.Screen);
		game.Do("key Escape", "wait 0.5");
		Assert.True(UnityEngine.Engine.HasQuit);
	}
}

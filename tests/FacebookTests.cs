/*
 * Tests Facebook sign-in and the App42 storage behind the leaderboard on a scene built by hand.
 * Scene sets the friends file and a fresh storage file through environment variables, creates the
 * views the sign-in reads with only the fields it uses, and loads them together with GameManager,
 * FacebookManager and StorageApi through Engine.LoadScene. The storage tests then call StorageApi
 * directly and read the JSON file it writes, or write that file themselves before asking for
 * friends.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Facebook sign-in refused, and the App42 storage behind the leaderboard and the chips sent to a friend; the game played with Facebook is in FacebookPlayTests.</summary>
public class FacebookTests
{
	/// <summary>
	/// Path of the current test's storage file, set by Scene.
	/// </summary>
	static string storage;

	/// <summary>FacebookManager's internal fields (the tests don't see the game's internals).</summary>
	static T Get<T>(string field)
	{
		// Reads a non-public instance field of the FacebookManager singleton by name through
		// reflection.
		return (T)typeof(FacebookManager).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(FacebookManager.Instance);
	}

	static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.SetActive(active);
		return go.AddComponent<T>();
	}

	static void Labels(BaseView view)
	{
		foreach (string field in new[] { "headingLabel", "messageLabel" })
			view.GetType().GetField(field).SetValue(view, Add<tk2dTextMesh>(field, view.transform));
		Animation animation = view.gameObject.AddComponent<Animation>();
		// Gives the view a 0.25 s clip named Popup, set as thisAnimation.
		animation.AddClip(new AnimationClip { length = 0.25f }, "Popup");
		view.GetType().GetField("thisAnimation").SetValue(view, animation);
	}

	/// <summary>The views OnFacebookOperationSuccess reads; UIManager1 is disabled, so the AppWarp connect that follows the sign-in doesn't run.</summary>
	static UIManager1 Scene(string facebookFile)
	{
		System.Environment.SetEnvironmentVariable("TEENPATTI_FACEBOOK", facebookFile);
		// A new GUID-named file for every scene, so no test reads another's records.
		storage = Path.Combine(Path.GetTempPath(), "teenpatti-app42-" + System.Guid.NewGuid() + ".json");
		System.Environment.SetEnvironmentVariable("TEENPATTI_APP42", storage);
		UIManager1 ui = Add<UIManager1>("UIManager");
		// Disabled so the AppWarp connect that follows the sign-in doesn't run.
		ui.enabled = false;
		ui.gameview = Add<GamePlayView>("gameview", null, false);
		ui.gameview.playersList = new Transform[0];
		ui.controlView = Add<ControlView>("controlView", null, false);
		// Every GameObject field of ControlView gets its own button object with a child named
		// Deactive.
		foreach (var field in typeof(ControlView).GetFields())
		{
			if (field.FieldType != typeof(GameObject)) continue;
			GameObject button = new GameObject(field.Name);
			new GameObject("Deactive").transform.parent = button.transform;
			field.SetValue(ui.controlView, button);
		}
		ui.initialView = Add<InitialView>("initialView");
		ui.mainView = Add<MainView>("mainView", null, false);
		ui.mainView.userMoney = Add<tk2dTextMesh>("money", ui.mainView.transform);
		ui.messageView = Add<MessageView>("messageView", null, false);
		ui.messageView.messagePopup = Add<Message>("message", ui.messageView.transform);
		Labels(ui.messageView.messagePopup);
		ui.popupsView = Add<PopupsView>("popupsView");
		ui.popupsView.progressPopup = Add<Popup>("progress", ui.popupsView.transform, false);
		Labels(ui.popupsView.progressPopup);
		Engine.LoadScene(ui.gameObject, ui.gameview.gameObject, ui.controlView.gameObject, ui.initialView.gameObject, ui.mainView.gameObject,
			ui.messageView.gameObject, ui.popupsView.gameObject, Add<GameManager>("GameManager").gameObject,
			Add<FacebookManager>("FacebookManager").gameObject, Add<StorageApi>("StorageApi").gameObject);
		return ui;
	}

	[Theory]
	[InlineData(null)]
	[InlineData("/nonexistent/teenpatti-friends.json")]
	public void WithoutAFriendsFileTheSignInIsRefused(string file)
	{
		// Both a missing variable and a path with no file lead to the same refusal.
		UIManager1 ui = Scene(file);
		ui.initialView.OnLoginWithFB();

		Assert.Null(Get<FacebookFriend>("user").id);
		Assert.True(ui.messageView.gameObject.activeSelf);
		Assert.Equal("Could not sign in with Facebook.", ui.messageView.messagePopup.messageLabel.text);
		Assert.True(ui.initialView.gameObject.activeSelf);
		Assert.False(GameManager.Instance.isLoginWithFB);
	}

	[Fact]
	public void TheRecordIsMadeOnceAndSentChipsAddToItsScore()
	{
		UIManager1 ui = Scene(null);
		// The player starts with 10000 chips.
		GameManager.Instance.SetIdAndUserName("fb1", "Asha Rao", 10000, false, string.Empty);
		StorageApi.Instance.InsertDefault("fb1", "asha@example.com");
		StorageApi.Instance.UpdateAmount("fb1", 250);
		StorageApi.Instance.UpdateAmount("guest", 5);
		// A second insert for the same id adds no second record.
		StorageApi.Instance.InsertDefault("fb1", "asha@example.com");

		Assert.Single(Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(storage))["JackpotTeenPati"]["FacebookUsers"]);
		// Worked through: 10000 + 250 = 10250, and the 5 for the other id doesn't touch this
		// player.
		Assert.Equal("10250", GameManager.Instance.UserAmount);
		Assert.Equal("10250", ui.mainView.userMoney.text);
		Assert.Equal(10250f, GameManager.Instance.iam.totalAmountHave);
	}

	[Fact]
	public void FriendsAreRankedByScoreAndAFailedRequestGivesNull()
	{
		Scene(null);
		File.WriteAllText(storage, @"{ ""JackpotTeenPati"": { ""FacebookUsers"": [ { ""FACEBOOK_ID"": ""a"", ""USER_SCORE"": 100 },
			{ ""FACEBOOK_ID"": ""b"", ""USER_SCORE"": 300 }, { ""FACEBOOK_ID"": ""c"", ""USER_SCORE"": 200 }, { ""FACEBOOK_ID"": ""me"", ""USER_SCORE"": 999 } ] } }");
		List<List<UserRecord>> received = new List<List<UserRecord>>();
		StorageApiDelegates.OnFriendListReceived receive = received.Add;
		StorageApiDelegates.onFriendListReceived += receive;
		// The unknown id x is left out and the record for me, never asked for, isn't returned.
		StorageApi.Instance.GetAllFriends(new List<string> { "a", "b", "c", "x" });
		StorageApi.Instance.GetAllFriends(new List<string> { "x" });
		File.WriteAllText(storage, "not json");
		// Storage that is not valid JSON makes the request deliver null instead of a list.
		StorageApi.Instance.GetAllFriends(new List<string> { "a" });
		StorageApiDelegates.onFriendListReceived -= receive;

		// Sorted by score from highest: b 300, c 200, a 100.
		Assert.Equal(new[] { "b", "c", "a" }, received[0].ConvertAll(r => r.FACEBOOK_ID));
		Assert.Equal(new long[] { 300, 200, 100 }, received[0].ConvertAll(r => r.USER_SCORE));
		Assert.Empty(received[1]);
		Assert.Null(received[2]);
	}
}

/*
 * Signs the player in with Facebook through three chained requests: FB.Login asks for the email
 * permission, OnLogin then fetches the user's own profile, and OnUser then fetches the friend
 * list. Each callback first passes its result through IsRefused, so an error at any step stops the
 * chain and shows a message. OnFriends keeps only friends who have the game installed, raises
 * onFacebookLogin and then tells UIManager1 the operation succeeded. The message string collects a
 * running log of each step.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;
using MiniJSON;

/// <summary>
/// Facebook sign-in: the user, then the friends who have the game installed (all offline until
/// GameManager sees them among AppWarp's online users). A refusal at any step is told to the player
/// and the initial view stays.
/// </summary>
public class FacebookManager : Singleton<FacebookManager>
{
	public delegate void OnFacebookLogin();
	public static event OnFacebookLogin onFacebookLogin;

	internal FacebookFriend user;
	internal List<FacebookFriend> appInstalledFacebookFriends = new List<FacebookFriend>();
	internal Dictionary<string, bool> appInFBFriends = new Dictionary<string, bool>();
	internal string message = string.Empty;

	public void Login()
	{
		message += "\n login";
		FB.Login("email", OnLogin);
	}

	void OnLogin(FBResult result)
	{
		if (IsRefused(result))
			return;
		FB.API("/me?fields=id,first_name,last_name,email,picture", HttpMethod.GET, OnUser);
	}

	void OnUser(FBResult result)
	{
		if (IsRefused(result))
			return;
		user = ToFriend((Dictionary<string, object>)Json.Deserialize(result.Text));
		FB.API("/me/friends?fields=id,first_name,last_name,picture,installed", HttpMethod.GET, OnFriends);
	}

	void OnFriends(FBResult result)
	{
		if (IsRefused(result))
			return;
		// Both collections are emptied first, so a repeated sign-in replaces the friend list
		// instead of adding to it.
		appInstalledFacebookFriends.Clear();
		appInFBFriends.Clear();
		foreach (object item in (List<object>)((Dictionary<string, object>)Json.Deserialize(result.Text))["data"])
		{
			FacebookFriend friend = ToFriend((Dictionary<string, object>)item);
			if (friend.isAppInstalled)
			{
				appInstalledFacebookFriends.Add(friend);
				// The indexer overwrites an entry when an id repeats, instead of throwing.
				appInFBFriends[friend.id] = false;
			}
		}
		message += "\n signed in " + user.id + ", friends with the game: " + appInstalledFacebookFriends.Count;
		if (onFacebookLogin != null)
			onFacebookLogin();
		UIManager1.Instance.OnFacebookOperationSuccess();
	}

	bool IsRefused(FBResult result)
	{
		if (string.IsNullOrEmpty(result.Error))
			return false;
		message += "\n " + result.Error;
		UIManager1.Instance.messageView.ShowMessage("JackPot TeenPati", "Could not sign in with Facebook.");
		return true;
	}

	static FacebookFriend ToFriend(Dictionary<string, object> data)
	{
		object installed;
		// Only a boolean true counts; a missing key or a value of any other type gives false.
		bool isInstalled = data.TryGetValue("installed", out installed) && installed is bool && (bool)installed;
		return new FacebookFriend(Field(data, "id"), Field(data, "first_name"), Field(data, "last_name"), string.Empty, Field(data, "picture"), isInstalled, Field(data, "email"), string.Empty);
	}

	static string Field(Dictionary<string, object> data, string key)
	{
		object value;
		// A missing key or a null value yields an empty string.
		return data.TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
	}
}

using UnityEngine;
using System.Collections.Generic;

public class FacebookManager : Singleton<FacebookManager>
{
	public delegate void OnFacebookLogin();
	public static event OnFacebookLogin onFacebookLogin;

	internal FacebookFriend user;
	internal List<FacebookFriend> appInstalledFacebookFriends = new List<FacebookFriend>();
	internal Dictionary<string, bool> appInFBFriends = new Dictionary<string, bool>();
	internal string message = string.Empty;

	public void Login() { throw new System.NotImplementedException(); }
}

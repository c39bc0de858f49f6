/*
 * Drives the lobby screen, which shows the player's money, name, id and profile picture, rebuilds
 * the scrollable room list on every enable, and sends button presses to the other views held by
 * UIManager1. Loading the leaderboard takes two steps. OnLeaderBord sends the ids of the
 * app-installed friends to StorageApi. OnFriendListReceived, subscribed only while this view is
 * enabled, gets the records back and opens the leader view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainView : BaseView {

	public SpriteRenderer userImgSpriteRenderer;	

	public tk2dTextMesh userName;

	public tk2dTextMesh userMoney;

	public tk2dTextMesh userFbId;

	public tk2dUIScrollableArea roomScrollArea;

	public Transform roomListParent;

	public GameObject roomItem;

	public Transform roomItemTransform;

	/// <summary>
	/// Layout of the roomItem prefab, read once in Awake. DisplayRooms uses its bounds as the
	/// height of every room row.
	/// </summary>
	private tk2dUILayout tempItem;

	/// <summary>
	/// Room rows spawned by the last DisplayRooms call, kept so the next call can take them out of
	/// the scroll area.
	/// </summary>
	private List<GameObject> objs = new List<GameObject>();

	public override void Awake(){
		tempItem = roomItem.GetComponent<tk2dUILayout>();
		base.Awake ();
	}

	public override void Start(){
		base.Start ();
	}

	void OnGUI()
	{
	}

	void OnEnable(){
		// Subscribed here and removed in OnDisable, so leaderboard replies are handled only while
		// this view is enabled. Money and rooms are also refreshed on every enable.
		StorageApiDelegates.onFriendListReceived += OnFriendListReceived;		
		userMoney.text = string.Empty + GameManager.Instance.iam.totalAmountHave;
		DisplayRooms ();
	}

	void OnDisable(){
		StorageApiDelegates.onFriendListReceived -= OnFriendListReceived;
	}

	void Update(){
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Escape acts only when the leader, private-table and amount-request views are all
			// closed. A Facebook login quits the app, and any other login disconnects and returns
			// to the initial view.
			if (UIManager1.Instance.leaderView.gameObject.activeSelf == false && UIManager1.Instance.privateTableView.gameObject.activeSelf == false && UIManager1.Instance.requestForAmountView.gameObject.activeSelf == false) 
			{
				if (GameManager.Instance.isLoginWithFB) {
					Application.Quit ();
				} else {
					UIManager1.Instance.DisconnectFromNetwork ();
					UIManager1.Instance.initialView.ShowView ();
					HideView ();
				}
			}
		}
	}

	public void OnPlayNow(){
		UIManager1.Instance.alphaView.ShowView ();
		UIManager1.Instance.alphaView.StartFadingAlpha (0.5f, new GameObject[]{UIManager1.Instance.gameview.gameObject}, new GameObject[]{gameObject});		
	}

	public void OnVIP(){
		if (!GameManager.Instance.isLoginWithFB) {
			UIManager1.Instance.messageView.ShowMessage ("JackPot TeenPati","To create private table please login with your facebook account.");			
			return;
		}
		UIManager1.Instance.privateTableView.ShowView ();
	}

	public void OnRulesOrLegel(){
		print ("on Rules Or Legel ");
	}

	public void OnHowToPlay(){
		print ("How To Play");
	}

	public void OnLeaderBord(){
		if (!GameManager.Instance.isLoginWithFB) {
			UIManager1.Instance.messageView.ShowMessage ("JackPot TeenPati","For leaderbord you have to login with facebook.");
			return;
		}
		// This progress popup is closed in OnFriendListReceived when the reply arrives, including
		// a null reply.
		UIManager1.Instance.popupsView.ShowProgressPopup ("Loading..","Getting Leaderbord...");
		List<string> fbIds = new List<string> ();
		foreach(FacebookFriend ff in FacebookManager.Instance.appInstalledFacebookFriends){
			fbIds.Add (ff.id);
		}
		StorageApi.Instance.GetAllFriends (fbIds);
	}

	public void OnSetting(){
		HideView ();
		UIManager1.Instance.settingView.ShowView ();
	}

	public void OnRating(){
		Debug.Log ("Rating");
	}

	public void OnRequestAmount(){
		UIManager1.Instance.requestForAmountView.ShowView ();
		// The room list stays hidden after this call and is shown again only through
		// ToggleRoomView(true).
		ToggleRoomView (false);
	}

	public void ShowInviteFriendsView(){
		List<FacebookFriend> onlineFriends = new List<FacebookFriend> ();
		List<FacebookFriend> offlineFriends = new List<FacebookFriend> ();
		foreach(FacebookFriend f in FacebookManager.Instance.appInstalledFacebookFriends){	
			if (FacebookManager.Instance.appInFBFriends[f.id] ) {
				onlineFriends.Add (f);
			} else{
				offlineFriends.Add (f);
			}
		}		

		UIManager1.Instance.onlineUserView.ShowView ();
		UIManager1.Instance.onlineUserView.LoadOnlineUserBord (onlineFriends,offlineFriends);
	}

	public void ToggleRoomView(bool toggleState){
		roomListParent.gameObject.SetActive (toggleState);
	}

	public void DisplayRooms(){

		// Items from an earlier call are taken out of the scroll area and destroyed before
		// respawning, because this runs on every OnEnable.
		foreach(GameObject g in objs){
			roomScrollArea.ContentLayoutContainer.RemoveLayout (g.GetComponent<tk2dUILayout>());
			GameObject.Destroy (g);
		}	
		objs.Clear ();

		int counter = 0;
 
		for(int i = 0; i < GameManager.Instance.thisUserVirtualRooms.Count;i++){
			
			GameObject obj = (GameObject)GameObject.Instantiate (roomItem);

			obj.GetComponent<RoomItem>().SetCustomRoom (GameManager.Instance.thisUserVirtualRooms[i]);
          
			tk2dUILayout layout =  obj.GetComponent<tk2dUILayout>();

			// Each row goes in at its room index with a fixed size, so rows keep the order of
			// thisUserVirtualRooms.
			roomScrollArea.ContentLayoutContainer.AddLayoutAtIndex (layout, tk2dUILayoutItem.FixedSizeLayoutItem(), i);	

			objs.Add (obj);
 
			counter++;
		} 
		// Content length is the row height times the row count, plus a 0.18 gap between
		// neighbouring rows. For example, 3 rooms with a row height of 1.0 give 0.18*2 + 3.0 =
		// 3.36.
		float len = 0.18f * (counter-1) + (((tempItem.GetMaxBounds () - tempItem.GetMinBounds()).y) * (counter));
		roomScrollArea.ContentLength = len;
		// Jumps to 100 percent without raising scroll events.
		roomScrollArea.SetScrollPercentWithoutEvent(1);
	}
 
	IEnumerator LoadProfilePicture(){		

		FacebookManager.Instance.message += "\n img request";

		string path = FacebookManager.Instance.user.profilePictureLink;

		WWW www = new WWW (path);

		yield return www;
		// If the download fails, the renderer gets this blank sprite. On success, a 170x170 region
		// with a centred pivot at 23 pixels per unit is cut from the texture.
		Sprite sprite = new Sprite ();
		if (www.error == null)
			sprite = Sprite.Create(www.texture,new Rect (0,0,170,170),new Vector2 (0.5f,0.5f),23); 
		userImgSpriteRenderer.sprite = sprite;
		www.Dispose ();
		// The info popup is hidden whether or not the download succeeded.
		UIManager1.Instance.popupInfoView.HideView ();			
	}  
	 
	public void SetUserDetail(){		 
		userName.text = FacebookManager.Instance.user.firstName + " " + FacebookManager.Instance.user.lastName;
		userFbId.text = FacebookManager.Instance.user.id;
		// Name and id appear at once, while the picture is set later by the coroutine.
		StartCoroutine (LoadProfilePicture ());
	}

	public void OnFriendListReceived (List<UserRecord> users){  
		// A null list only closes the progress popup and leaves this view shown.
		if (users == null) {
			UIManager1.Instance.popupsView.HideProgressPopup ();
			return;
		}

		Dictionary<string, FacebookFriend> appInstalledFB = new Dictionary<string, FacebookFriend> ();
		foreach (FacebookFriend ff in FacebookManager.Instance.appInstalledFacebookFriends) {			
			// Add throws on a repeated id, and the lookup below throws if a returned record's
			// FACEBOOK_ID is not among the installed friends.
			appInstalledFB.Add (ff.id, ff);
		}
		Dictionary<string, FacebookFriend> installedInGameFriend = new Dictionary<string, FacebookFriend> ();
		foreach (UserRecord u in users) {			
			installedInGameFriend.Add (u.FACEBOOK_ID, appInstalledFB [u.FACEBOOK_ID]);
		}	 

		HideView ();
		UIManager1.Instance.leaderView.ShowView ();
		UIManager1.Instance.leaderView.LoadBord (appInstalledFB, users);
		UIManager1.Instance.popupsView.HideProgressPopup ();
	}  
}

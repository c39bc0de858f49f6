/*
 * Coordinates the screens with the appwarp multiplayer client. It holds references to the views,
 * subscribes its handlers to connection, lobby, zone, room, notification, gift and Facebook events
 * in OnEnable, and removes them in OnDisable. After login it connects, publishes the local player
 * as custom user data and joins the lobby. Matched-room results lead to live room info or to
 * creating a turn room, and then to subscribing and joining. totalJoinedUsers, isJoinRequest and
 * the client's myCurrentRoomId are shared across these callbacks, so the order in which the events
 * arrive matters. It also loads and caches profile pictures and animates gifts between seats.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.shephertz.app42.gaming.multiplayer.client;
using com.shephertz.app42.gaming.multiplayer.client.events;
using Newtonsoft.Json;

public class UIManager1 : Singleton<UIManager1>
{
    public bool isDebug = false;

    public InitialView initialView;
    public MainView mainView;
    public GuestRegistrationView guestRegistrationView;
    public SignInRegistrationView signInRegistrationView;
    public ConnectingView connectingView;
    public RoomView roomView;
    public GamePlayView gameview;
    public ControlView controlView;
    public AlphaView alphaView;
    public PopupInfoView popupInfoView;
    public GiftView giftView;
    public PopupsView popupsView;
    public UserInfoView userInfoView;
    public LeaderBordView leaderView;
    public SettingView settingView;
    public HelpView helpView;
    public InGamePauseView inGamePauseView;
    public LeaderBordView onlineUserView;
	public ChatViewControler chatView;
	public FriendRequestView friendRequestView;
	public DealerView dealerView;
	public MessageView messageView;
	public PrivateTableView privateTableView;
	public SideShowView sideShowView;
	public GameObject giftClone;
	/// <summary>
	/// Sprites of downloaded profile pictures keyed by user id; LoadProfilePicture fills it and
	/// StartCo reads it so each user's picture is downloaded only once.
	/// </summary>
	internal Dictionary<string,Sprite> cashedUserImages = new Dictionary<string, Sprite>();
	public RequestForAmountView requestForAmountView;
	/// <summary>
	/// User count of the current room: set to 0 when a room is created or found empty, set from
	/// live room info, and changed by one on join and leave notifications for myCurrentRoomId.
	/// DisconnectFromNetwork reads it to decide whether to delete the room.
	/// </summary>
	public int totalJoinedUsers;

    private string[] joinedUsers;

    private MatchedRoomsEvent roomMatchedEvent;
    private int roomMatchedQueryIndex = 0;
    /// <summary>
    /// Set by JoinOnSitButtonClick so that the next custom-user-data success joins the current
    /// room; cleared by that success or by the failure callback.
    /// </summary>
    private bool isJoinRequest = false;

    #region UNITY_BASE_METHODS

    /// <summary>
    /// The player list and button delegates are set up in Awake, which Unity runs before OnEnable
    /// subscribes the network handlers that drive these views.
    /// </summary>
    void Awake ()
    {
        gameview.InitializePlayerList ();
        controlView.InitializeButtonDelegates ();
    }

    // Use this for initialization
    void Start ()
    {
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable. Adding a handler in only one of
    /// the two places leaves a delegate pointing at a disabled object.
    /// </summary>
    void OnEnable ()
    {
        GameDelegate.onAllJoinedUserLiveInfoDone += OnAllJoinedUserLiveInfoDone;
        GameDelegate.onLoginToNetwork += OnLoginToNetwork;

        ConnectionRequestDelegate.onConnectToNetwork += OnConnectToNetwork;
        LobbyRequestDelegate.onJoinLobbyDone += OnJoinLobbyDone;
        ZoneRequestDelegate.onCreateRoomDone += OnCreateRoomDone;
        ZoneRequestDelegate.onSetCustomUserDataSuccess += OnSetCustomUserDataSuccess;
        ZoneRequestDelegate.onSetCustomUserDataFail += OnSetCustomUserDataFail;
        ZoneRequestDelegate.onGetMatchedRoomsDone += OnGetMatchedRoomDone;
        
        RoomRequestDelegate.onJoinRoomSucess += OnJoinRoomSuccess;
        RoomRequestDelegate.onJoinRoomFail += OnJoinRoomFail;
        RoomRequestDelegate.onSubscrubeRoomSucess += OnSubscribeRoomSuccess;
        RoomRequestDelegate.onSubscrubeRoomFail += OnSubscribeRoomFail;
        RoomRequestDelegate.onGetLiveRoomInfoSuccess += OnGetLiveRoomInfoSuccess;
        RoomRequestDelegate.onGetLiveRoomInfoFail += OnGetLiveRoomInfoFail;
        RoomRequestDelegate.onleaveRoom += OnLeaveRoom;
        RoomRequestDelegate.onUnSubscribeRoom += OnUnSubscribeRoom;
        
        NotifyDelegate.onUserJoinedRoom += OnUserJoinedRoom;
        NotifyDelegate.onUserLeftRoom += OnUserLeftRoom;
        NotifyDelegate.onMoveCompleted += OnMoveCompleted;
        GameNetworkMessageDelegate.onGameDabboData += OnGameDabboDataSet;

        FacebookManager.onFacebookLogin += OnFacebookLogin;

        GameNetworkMessageDelegate.onGiftReceived += OnGiftReceived;
    }

    void OnDisable ()
    {
        GameDelegate.onAllJoinedUserLiveInfoDone -= OnAllJoinedUserLiveInfoDone;
        GameDelegate.onLoginToNetwork -= OnLoginToNetwork;

        
        ConnectionRequestDelegate.onConnectToNetwork -= OnConnectToNetwork;
        LobbyRequestDelegate.onJoinLobbyDone -= OnJoinLobbyDone;
        ZoneRequestDelegate.onCreateRoomDone -= OnCreateRoomDone;
        ZoneRequestDelegate.onSetCustomUserDataSuccess -= OnSetCustomUserDataSuccess;
        ZoneRequestDelegate.onSetCustomUserDataFail -= OnSetCustomUserDataFail;
        RoomRequestDelegate.onJoinRoomSucess -= OnJoinRoomSuccess;
        ZoneRequestDelegate.onGetMatchedRoomsDone -= OnGetMatchedRoomDone;
        RoomRequestDelegate.onJoinRoomFail -= OnJoinRoomFail;
        RoomRequestDelegate.onSubscrubeRoomSucess -= OnSubscribeRoomSuccess;
        RoomRequestDelegate.onSubscrubeRoomFail -= OnSubscribeRoomFail;
        RoomRequestDelegate.onGetLiveRoomInfoSuccess -= OnGetLiveRoomInfoSuccess;
        RoomRequestDelegate.onGetLiveRoomInfoFail -= OnGetLiveRoomInfoFail;
        RoomRequestDelegate.onleaveRoom -= OnLeaveRoom;
        RoomRequestDelegate.onUnSubscribeRoom -= OnUnSubscribeRoom;
        
        NotifyDelegate.onUserJoinedRoom -= OnUserJoinedRoom;
        NotifyDelegate.onUserLeftRoom -= OnUserLeftRoom;
        NotifyDelegate.onMoveCompleted -= OnMoveCompleted;
        GameNetworkMessageDelegate.onGameDabboData -= OnGameDabboDataSet;

        FacebookManager.onFacebookLogin -= OnFacebookLogin;

        GameNetworkMessageDelegate.onGiftReceived -= OnGiftReceived;
    }

    void Update ()
    {
        // Pressing G writes the client's connection state to the console.
        if(Input.GetKeyDown(KeyCode.G)){
            Debug.Log(appwarp.GetInstance().GetConnectionState());
        }
    }

    /// <summary>
    /// Quitting goes through DisconnectFromNetwork so that a room this client holds alone is left
    /// and deleted before the connection closes.
    /// </summary>
    private void OnApplicationQuit ()
    {
        DisconnectFromNetwork ();
    }
    #endregion

    #region UI_UPTADE_METHODS
    /// <summary>
    /// A seat is requested only when the local player's position is free. The room join itself
    /// waits for OnSetCustomUserDataSuccess, which runs after the custom data below has been
    /// stored.
    /// </summary>
    public void JoinOnSitButtonClick ()
    {
        if (!Singleton<GameManager>.Instance.IsThisSeatIsAquired (Singleton<GameManager>.Instance.iam.playerPosition)) {
            isJoinRequest = true;
            gameview.ClearJoinedPlayersView ();
            appwarp.GetInstance ().SetCustomUserData (Singleton<GameManager>.Instance.iam.id, Utility.ParsePlayerStructureToJson (Singleton<GameManager>.Instance.iam));
            Singleton<GameManager>.Instance.AddJoinPlayer (Singleton<GameManager>.Instance.iam.id, Singleton<GameManager>.Instance.iam);
        } else {
            appwarp.GetInstance().SetLog("Seat is aquired");
        }
    }
    
    public void ClearHiddenView(){
        gameview.ClearHiddenView();
    }
    
    /// <summary>
    /// Returns from a paused game to the main screen and resets local room state. It clears
    /// myCurrentRoomId itself and sends no leave or unsubscribe request.
    /// </summary>
    public void ActionOnPause(){
        gameview.HideView ();
        mainView.ShowView();
        Singleton<GameManager>.Instance.ResetAllGameFixtures ();
        GameDelegate.RaiseOnTableLeave ();
        appwarp.GetInstance ().myCurrentRoomId = string.Empty;
        Singleton<GameManager>.Instance.isIamJoinedInRoom = false;
    }
    
    /// <summary>
    /// Prints only when isDebug is set.
    /// </summary>
    private void Log (string message)
    {
        if (isDebug) {
            Debug.Log (message);
        }
    }

    #endregion

    #region WAPP_HANDLE_METHODS

    /// <summary>
    /// With fewer than two counted users (this client alone or none), the id is cleared, then the
    /// room is left and deleted before the disconnect. With two or more users, the room is kept for
    /// the others.
    /// </summary>
    public void DisconnectFromNetwork ()
    {
        if (totalJoinedUsers < 2) {
            string roomId = appwarp.GetInstance ().myCurrentRoomId;
            appwarp.GetInstance ().myCurrentRoomId = string.Empty;
            appwarp.GetInstance ().LeaveRoom (roomId);
            appwarp.GetInstance ().DeleteRoom (roomId);
        }

        appwarp.GetInstance ().DisconnectFromNetwork ();
    }

    
    /// <summary>
    /// A private gift flies from the sender to its receiver only. A public gift flies from the
    /// sender to each joined player. The last argument is the flight time: 0 when the target is the
    /// sender itself, 1 second otherwise.
    /// </summary>
    private void OnGiftReceived (GiftData giftData, string sender)
    {
        if(giftData.isPrivateGift){
            
            Transform senderGiftContainer = gameview.GetPlayerGiftContainer (sender);
            Transform reciverGiftContainer = gameview.GetPlayerGiftContainer (giftData.recieverId);

            if (sender.Equals (giftData.recieverId)) {
                StartCoroutine (StartGiftSendingAnimation (senderGiftContainer, reciverGiftContainer, giftData.giftType, giftData.giftId, 0));
            } else {
                StartCoroutine (StartGiftSendingAnimation (senderGiftContainer, reciverGiftContainer, giftData.giftType, giftData.giftId, 1));
            }
        }else{
            foreach (KeyValuePair<string, PlayerStructure> joinedData in Singleton<GameManager>.Instance.joinedPlayers) {
                Transform senderGiftContainer = gameview.GetPlayerGiftContainer (sender);
                Transform reciverGiftContainer = gameview.GetPlayerGiftContainer (joinedData.Key);
                
                if (sender.Equals (joinedData.Key)) {
                    StartCoroutine (StartGiftSendingAnimation (senderGiftContainer, reciverGiftContainer, giftData.giftType, giftData.giftId, 0));
                } else {
                    StartCoroutine (StartGiftSendingAnimation (senderGiftContainer, reciverGiftContainer, giftData.giftType, giftData.giftId, 1));
                }
            }
        }
        Debug.Log (giftData.giftType + " : " + giftData.giftId);
    }
    /// <summary>
    /// On a valid state it hides the progress popup, loads table properties, takes the boot amount
    /// from TableInfo, publishes the local player and joins the lobby. On failure it only logs.
    /// </summary>
    private void OnConnectToNetwork (GameNetworkConnectionState state)
    {
        if (Utility.IsValidNetworkConnectionState (state)) {
            Log ("Succesfully Connected To Warp Network");
            popupsView.HideProgressPopup ();
            Singleton<TableInfo>.Instance.SetTableProperties ();
            Singleton<GameManager>.Instance.SetMyBootAmount (Singleton<TableInfo>.Instance.BootAmount);
            appwarp.GetInstance ().SetCustomUserData (Singleton<GameManager>.Instance.iam.id, Utility.ParsePlayerStructureToJson (Singleton<GameManager>.Instance.iam));
            appwarp.GetInstance ().JoinLobby ();
        } else {
            Log ("Error In Connecting To Warp Network");
        }
    }

    public void OnJoinLobbyDone (GameNetworkConnectionState state, LobbyData lobbyData)
    {
        if (Utility.IsValidNetworkConnectionState (state)) {
            Log ("Succesfully Joined To Lobby");
        } else {
            Log ("Error In Joinning Lobby");
        }
    }
    /// <summary>
    /// A created room becomes the current room, with a user count of 0 and this client as creator.
    /// Subscribing next lets OnSubscribeRoomSuccess open the game view.
    /// </summary>
    public void OnCreateRoomDone (GameNetworkConnectionState state, RoomData roomData)
    {
        if (Utility.IsValidNetworkConnectionState (state)) {
            appwarp.GetInstance ().myCurrentRoomId = roomData.getId ();
            totalJoinedUsers = 0;
            Singleton<GameManager>.Instance.amIRoomCreator = true;
            appwarp.GetInstance ().SubscribeRoom (roomData.getId ());
            popupsView.ShowProgressPopup (Literals.PLEASE_WAIT, Literals.JOINING_ROOM_MESSAGE);
        } else {
            Log ("Error in creating room");
        }
    }

    /// <summary>
    /// The event's custom data string is parsed to a JSON node and also passed as text to build the
    /// player structure. It is applied only to users already in joinedPlayers.
    /// </summary>
    public void OnSetCustomUserDataSuccess (LiveUserInfoEvent liveUserInfo)
    {
        Log (liveUserInfo.getCustomData ());
        if (Singleton<GameManager>.Instance.joinedPlayers.ContainsKey (liveUserInfo.getName ()) && liveUserInfo.getCustomData () != null) {

            Singleton<GameManager>.Instance.UpdatePlayerCustomData (liveUserInfo.getName (), Utility.ParseJsonToPlayerStructure (com.shephertz.app42.gaming.multiplayer.client.SimpleJSON.JSONNode.Parse (liveUserInfo.getCustomData ().ToString ()), liveUserInfo.getCustomData ().ToString ()));
        }

        // Completes a pending seat request: the flag is cleared before joining, so a later data
        // update does not join again.
        if (isJoinRequest) {
            isJoinRequest = false;
            appwarp.GetInstance ().JoinRoomWithId (appwarp.GetInstance ().myCurrentRoomId);
        }
    }

    /// <summary>
    /// A failed update cancels the pending seat join, so a later success will not join the room.
    /// </summary>
    public void OnSetCustomUserDataFail ()
    {
        isJoinRequest = false;
    }
    
    /// <summary>
    /// After joining, the local player takes the dabbo if no one holds it, the hand, win and token
    /// counters reset to 0, and the updated player is published again.
    /// </summary>
    public void OnJoinRoomSuccess (RoomData roomData)
    {
        Log ("Room Join Success = " + roomData.getId ());
        if (!Singleton<GameManager>.Instance.IsAnyUserAquiredDabbo ()) {
            Singleton<GameManager>.Instance.SetDabboToMe ();
        }
        
        Singleton<GameManager>.Instance.UpdateHandsWon (0);
        Singleton<GameManager>.Instance.UpdateHands (0);
        Singleton<GameManager>.Instance.UpdateTokenSpent (0);
        appwarp.GetInstance ().SetCustomUserData (Singleton<GameManager>.Instance.iam.id, Utility.ParsePlayerStructureToJson (Singleton<GameManager>.Instance.iam));
    }
    
    /// <summary>
    /// A failed join resets the local game state and falls back to creating a new turn room.
    /// </summary>
    public void OnJoinRoomFail (RoomData roomData)
    {
        Log ("Room Join Failed");
        Singleton<GameManager>.Instance.ResetAllGameFixtures ();
        appwarp.GetInstance ().CreateNewTurnRoom ();
    }
    
    /// <summary>
    /// Result 0 is success. With no matched rooms a new turn room is created; otherwise live info
    /// is requested for the first match only. Any other result is ignored.
    /// </summary>
    public void OnGetMatchedRoomDone (MatchedRoomsEvent matchedRoom)
    {
        if (matchedRoom.getResult () == 0) {
            if (matchedRoom.getRoomsData ().Length == 0) {
                appwarp.GetInstance ().CreateNewTurnRoom ();
            } else {
                appwarp.GetInstance ().GetLiveRoomInfo (matchedRoom.getRoomsData () [0].getId ());
            }
        }
    }
    
    /// <summary>
    /// Records the subscribed room as current. Only the creator switches straight to the game view
    /// here; other users are switched in OnAllJoinedUserLiveInfoDone.
    /// </summary>
    public void OnSubscribeRoomSuccess (RoomData roomData)
    {
        Log ("Room Subscribe Success = " + roomData.getId ());
        appwarp.GetInstance ().myCurrentRoomId = roomData.getId ();
        if (Singleton<GameManager>.Instance.amIRoomCreator) {
            popupsView.HideProgressPopup ();
            mainView.HideView ();
            gameview.ShowView ();
            gameview.OnOne ();
        }
    }

    public void OnSubscribeRoomFail (RoomData roomData)
    {
    }

    /// <summary>
    /// On result 0 it subscribes to the room. A room with no joined users is treated as one this
    /// client creates (count 0, creator flag set). Otherwise the joined ids are stored, counted and
    /// their details requested. The count is logged in every case.
    /// </summary>
    public void OnGetLiveRoomInfoSuccess (LiveRoomInfoEvent liveRoomInfoEvent)
    {
        if (liveRoomInfoEvent.getResult () == 0) {
            appwarp.GetInstance ().SubscribeRoom (liveRoomInfoEvent.getData ().getId ());
            if (liveRoomInfoEvent.getJoinedUsers () == null) {
                totalJoinedUsers = 0;
                Singleton<GameManager>.Instance.amIRoomCreator = true;
            } else {
                totalJoinedUsers = liveRoomInfoEvent.getJoinedUsers ().Length;
                Singleton<GameManager>.Instance.SetConnectedPlayersInThisRoom (liveRoomInfoEvent.getJoinedUsers ());
                Singleton<GameManager>.Instance.GetConnectedPlayersDetails ();
            }
            
        }
        Log ("Total user in room = " + totalJoinedUsers);
    }
    
    public void OnGetLiveRoomInfoFail ()
    {
        popupsView.HideProgressPopup ();
        messageView.ShowMessage ("Error", "Error In Get Room Info");
    }

    /// <summary>
    /// Only a successful leave clears the joined flag.
    /// </summary>
    void OnLeaveRoom (RoomEvent eventObj)
    {
        if (eventObj.getResult () == 0) {
            Singleton<GameManager>.Instance.isIamJoinedInRoom = false;
        }
    }

    /// <summary>
    /// A successful unsubscribe switches back to the main view and resets state. LeaveRoom is sent
    /// with the current id before that id is cleared, so reversing those two lines would leave an
    /// empty room id.
    /// </summary>
    void OnUnSubscribeRoom (RoomEvent eventObj)
    {
        if (eventObj.getResult () == 0) {
            gameview.HideView ();
            mainView.ShowView ();
            Singleton<GameManager>.Instance.ResetAllGameFixtures ();
            GameDelegate.RaiseOnTableLeave ();
            appwarp.GetInstance ().LeaveRoom (appwarp.GetInstance ().myCurrentRoomId);
            appwarp.GetInstance ().myCurrentRoomId = string.Empty;
            Singleton<GameManager>.Instance.isIamJoinedInRoom = false;
        }
    }

    /// <summary>
    /// Counts the user only when the event is for the current room. For another user it requests
    /// their live info; for the local player it only marks this client as joined.
    /// </summary>
    public void OnUserJoinedRoom (RoomData roomData, string username)
    {
        Log ("Joined user : " + username);
        if(roomData.getId().Equals(appwarp.GetInstance().myCurrentRoomId)){
            totalJoinedUsers += 1;
        }
        if (!username.Equals (Singleton<GameManager>.Instance.iam.id)) {
            appwarp.GetInstance ().GetLiveUserInfo (username);
        } else if (username.Equals (Singleton<GameManager>.Instance.iam.id)) {
            Singleton<GameManager>.Instance.isIamJoinedInRoom = true;
        }
    }

    /// <summary>
    /// Only events for the current room are handled. The count drops even when the user is not in
    /// joinedPlayers. If the leaver held the dabbo and CanUpdateDaboo allows it, the local player
    /// takes the dabbo, publishes itself, broadcasts a GameDabboData chat message and checks the
    /// turn transfer. If the local player already holds it, only the turn transfer is checked. The
    /// leaver is then removed.
    /// </summary>
    public void OnUserLeftRoom (RoomData roomData, string username)
    {
        if(roomData.getId().Equals(appwarp.GetInstance().myCurrentRoomId)){
            totalJoinedUsers -= 1;
            
            if (Singleton<GameManager>.Instance.joinedPlayers.ContainsKey (username)) {
                if (Singleton<GameManager>.Instance.joinedPlayers [username].hasDabbo && Singleton<GameManager>.Instance.CanUpdateDaboo(username)) {
                    Singleton<GameManager>.Instance.SetDabboToMe ();
                    appwarp.GetInstance ().SetCustomUserData (Singleton<GameManager>.Instance.iam.id, Utility.ParsePlayerStructureToJson (Singleton<GameManager>.Instance.iam));
                    appwarp.GetInstance ().SendChat (JsonConvert.SerializeObject (new GameDabboData (Singleton<GameManager>.Instance.iam.id, false)));
                    Debug.Log ("Thats IT From Previous Dabbo");
                    Singleton<GameManager>.Instance.CheckForTransferTurnOnDabboUserLeftWhoHasTurn (username);
                } else if (Singleton<GameManager>.Instance.iam.hasDabbo) {
                    Debug.Log ("Thats IT From Next Dabbo");
                    Singleton<GameManager>.Instance.CheckForTransferTurnOnDabboUserLeftWhoHasTurn (username);
                }
                Singleton<GameManager>.Instance.RemoveJoinedPlayer (username);
                if (username.Equals (Singleton<GameManager>.Instance.iam.id)) {
                    Singleton<GameManager>.Instance.isIamJoinedInRoom = false;
                }
            }
        }
    }
    
    /// <summary>
    /// The game view marks the next turn either way. The controls are shown only when that turn
    /// belongs to this client's username.
    /// </summary>
    public void OnMoveCompleted (MoveEvent moveEvent)
    {
        gameview.SetTurn (moveEvent.getNextTurn ());
        if (moveEvent.getNextTurn ().Equals (appwarp.GetInstance ().username)) {
            controlView.ShowView (false);
        } else {
            controlView.HideView ();
        }
    }

    /// <summary>
    /// Switches from the main view to the game view and seats the joined players; the isSuccessed
    /// flag does not change this path.
    /// </summary>
    public void OnAllJoinedUserLiveInfoDone (bool isSuccessed)
    {
        mainView.HideView ();
        gameview.ShowView ();
        popupsView.HideProgressPopup ();
        gameview.SetJoinedPlayersSit (Singleton<GameManager>.Instance.joinedPlayers, true);
    }

    /// <summary>
    /// Starts the connection first, then moves from sign-in to the main view. The progress popup
    /// shown here is hidden by OnConnectToNetwork on a valid state.
    /// </summary>
    public void OnLoginToNetwork (bool isLoginWithFB)
    {
        OnConnect ();
        signInRegistrationView.HideView ();
        mainView.ShowView ();
        if (isLoginWithFB) {
            mainView.SetUserDetail ();
        }
        popupsView.ShowProgressPopup (Literals.PLEASE_WAIT, Literals.NETWORk_CONNECT_MESSAGE);
    }

    public void OnGameDabboDataSet (GameDabboData gameDabboData)
    {

    }

    IEnumerator WaitAndStart(){
        yield return new WaitForSeconds (5f);
    }
    
    public void OnConnect ()
    {
        appwarp.GetInstance ().ConnectToNetwork ();
    }
    
    /// <summary>
    /// The user's amount must be at least the table boot amount, and a virtual room id must be set;
    /// if either check fails, a message is shown and the method returns. For example, an amount of
    /// 50 at a boot of 100 is refused.
    /// </summary>
    public void JoinRandonRoom ()
    {
        if (Singleton<GameManager>.Instance.GetUserAmount (Singleton<GameManager>.Instance.iam.id) < Singleton<TableInfo>.Instance.BootAmount) {
            Singleton<UIManager1>.Instance.messageView.ShowMessage ("Error", "Not have enough amount");

            return;
        }
        if (Singleton<GameManager>.Instance.thisUserVirtualRoomID == string.Empty) {
            Singleton<UIManager1>.Instance.messageView.ShowMessage ("Error", "There is no any room assign to you please contect administrator");
            return;
        }
        appwarp.GetInstance ().GetRoomWithProperties ();
        popupsView.ShowProgressPopup (Literals.PLEASE_WAIT, Literals.JOINING_ROOM_MESSAGE);
    }

    /// <summary>
    /// Copies the chosen table into GameManager and TableInfo before matchmaking. A
    /// dealerPercentage of "10" is stored as 0.1 and shown as "10%". Non-numeric text makes
    /// float.Parse throw, so the join never starts.
    /// </summary>
    public void JoinRoomBySelection (CustomRoom customRoom)
    {
        Singleton<GameManager>.Instance.thisUserVirtualRoomID = customRoom.roomId;
        Singleton<GameManager>.Instance.thisTableDealerID = customRoom.dealerId;
        Singleton<GameManager>.Instance.thisTableDealerName = customRoom.dealerName;
        Singleton<GameManager>.Instance.thisTableDealerPercentege = float.Parse(customRoom.dealerPercentage) / 100;
        Singleton<TableInfo>.Instance.BootAmount = float.Parse (customRoom.bootAmount);
        gameview.dealerName.text = customRoom.dealerName;
        gameview.dealerPercent.text = customRoom.dealerPercentage + "%";
        Singleton<TableInfo>.Instance.SetTableProperties ();
        this.JoinRandonRoom ();
    }
    /// <summary>
    /// Joins by id without matchmaking: the live room info handler then does the subscribing.
    /// </summary>
    public void JoinRoomWithId (string roomId)
    {
        appwarp.GetInstance ().GetLiveRoomInfo (roomId);
        popupsView.ShowProgressPopup (Literals.PLEASE_WAIT, Literals.JOINING_ROOM_MESSAGE);
    }

    IEnumerator GetJoiedUserDetails(){
        yield return 0;
    }

    #endregion

    #region Profile Pic Methods
    /// <summary>
    /// Any download error ends the coroutine with no change. Otherwise a 170×170 rect from the
    /// texture's bottom-left becomes a centered sprite at 23 pixels per unit. It goes to
    /// playerImage for the local user and to otherPlayerImage for anyone else, and only the first
    /// sprite per user is cached.
    /// </summary>
    public IEnumerator LoadProfilePicture(string profileLink, string userID, SpriteRenderer playerImage, SpriteRenderer otherPlayerImage)
    {
        WWW www = new WWW(profileLink);
        yield return www;
        if (www.error != null) yield break;
        Sprite sp = Sprite.Create(www.texture, new Rect(0,0,170,170),new Vector2(0.5f,0.5f),23f);
        if(userID.Equals(Singleton<GameManager>.Instance.iam.id))
        {
            playerImage.sprite = sp;
        }
        else
        {
            otherPlayerImage.sprite = sp;
        }
		if (!cashedUserImages.ContainsKey (userID)) {
			cashedUserImages.Add (userID, sp);
		}
    }

    /// <summary>
    /// A cached sprite is applied at once. Otherwise the picture is downloaded from the joined
    /// player's profilePictureID, so userID must be a key of joinedPlayers or the indexer throws.
    /// </summary>
    public void StartCo(string profileLink, string userID, SpriteRenderer playerImage, SpriteRenderer otherPlayerImage)
    {
        if (cashedUserImages.ContainsKey (userID)) {
            if(userID.Equals(Singleton<GameManager>.Instance.iam.id)){
                playerImage.sprite = cashedUserImages[userID];
            }else{
                otherPlayerImage.sprite = cashedUserImages[userID];
            }
            return;
        }
        StartCoroutine(Singleton<UIManager1>.Instance.LoadProfilePicture(Singleton<GameManager>.Instance.joinedPlayers[userID].profilePictureID, userID, playerImage, otherPlayerImage));
    }

	/// <summary>
	/// Clones giftClone at the source seat, shows the gift sprite on its first child and moves it
	/// linearly to the target over time seconds. It then puts the sprite on the target's first
	/// child and destroys the clone. With time 0, rate is infinite and the gift lands on the first
	/// frame.
	/// </summary>
	IEnumerator StartGiftSendingAnimation(Transform sourceUser, Transform targetUser, GiftType giftType, int giftID, float time){
		Transform gift = ((GameObject)Instantiate (giftClone, sourceUser.position, Quaternion.identity)).transform;
		gift.GetChild (0).GetComponent<SpriteRenderer>().sprite = giftView.GetGiftSprite (giftType, giftID);
		gift.gameObject.SetActive (true);
		float i = 0.0f;
		float rate = 1.0f / time;
		Vector3 fromPosition = gift.position;
		Vector3 targetPosition = targetUser.position;
		while (i < 1.0f) {
			i += rate * Time.deltaTime;
			gift.position = Vector3.Lerp (fromPosition, targetPosition, i);
			yield return 0;
		}
		targetUser.GetChild (0).GetComponent<SpriteRenderer>().sprite = giftView.GetGiftSprite (giftType, giftID);
		Destroy (gift.gameObject);
		yield return 0;
	}
    #endregion

    /// <summary>
    /// After Facebook login it sets the identity from the Facebook user, with the name built from
    /// first and last name and the amount parsed from GameManager.UserAmount, and inserts default
    /// storage. It then raises the network-login event with true for a Facebook login.
    /// </summary>
    public void OnFacebookOperationSuccess ()
    {
        initialView.HideView ();
        Singleton<GameManager>.Instance.isLoginWithFB = true;
        Singleton<GameManager>.Instance.SetIdAndUserName (Singleton<FacebookManager>.Instance.user.id, Singleton<FacebookManager>.Instance.user.firstName + " " + Singleton<FacebookManager>.Instance.user.lastName, float.Parse (Singleton<GameManager>.Instance.UserAmount), false, Singleton<FacebookManager>.Instance.user.profilePictureLink);
        Singleton<UIManager1>.Instance.popupsView.ShowProgressPopup ("Loading..", "Getting User Amount...");
        Singleton<StorageApi>.Instance.InsertDefault (Singleton<FacebookManager>.Instance.user.id, Singleton<FacebookManager>.Instance.user.email);
        GameDelegate.RaiseOnLoginToNetwork (true);
    }

    void OnFacebookLogin ()
    {

    }
    
    public void OnGameError (string error)
    {
        Debug.Log ("Error : " + error);
    }
}

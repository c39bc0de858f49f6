/*
 * Drives the seats of the in-game table through PlayerSit components, one per playersList entry,
 * built once by InitializePlayerList; most methods index playerSits and need that call first. Seat
 * numbers from callers and PlayerStructure positions are 1-based and turned into array indexes by
 * subtracting one. A seat's userID is the empty string when nobody sits there. Broadcast methods
 * hand a user id to every seat and leave the matching to each PlayerSit. The view also hides and
 * shows a turn timer, opens the pause view on Escape, and turns seat-button clicks into a join
 * through UIManager1.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GamePlayView : BaseView {


	public Transform[] playersList;
	public TimerView timer;
	public tk2dTextMesh publicChatText;
	public tk2dTextMesh dealerName;
	public tk2dTextMesh dealerPercent;

	internal PlayerSit[] playerSits;

	/// <summary>
	/// Setting a seat also marks in GameManager that a place on the table was selected.
	/// </summary>
	public int sitIndex { 
		get { return _sitIndex;}
		set { GameManager.Instance.isPlaceSelectedInTable = true; _sitIndex = value;}
	}
	
	internal Dictionary<int, Dictionary<string, object>> completePlayersList = 
		new Dictionary<int, Dictionary<string, object>>();

	private int _sitIndex;
	
	private bool isTimerStart;
	private float timerValue;
	private bool isPlayerListInit;
	private EnergyBarBase baseRenderer;

	public override void Awake ()
	{
		base.Awake ();
	}

	// Use this for initialization
	public override void Start () {
		base.Start();

		timer.TimerValue (0) ;

	}

	public override void OnEnable()
	{
		base.OnEnable();
		
		// Runs on both enable and disable, so the timer view starts hidden each time the view
		// comes back.
		SetScriptFixtures();
	}

	public override void OnDisable()
	{
		base.OnDisable();
		
		SetScriptFixtures();
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Pause opens only when none of the pause, gift, chat, user info, online user or
			// dealer views is showing, so Escape never stacks pause over another overlay.
			if(
				!UIManager1.Instance.inGamePauseView.gameObject.activeSelf
				&&
				!UIManager1.Instance.giftView.gameObject.activeSelf
				&&
				!UIManager1.Instance.chatView.gameObject.activeSelf
				&& 
				!UIManager1.Instance.userInfoView.gameObject.activeSelf
				&&
				!UIManager1.Instance.onlineUserView.gameObject.activeSelf
				&&
				!UIManager1.Instance.dealerView.gameObject.activeSelf
				)
				UIManager1.Instance.inGamePauseView.ShowView();
		}
	}

	public void ShowDabooView(Dictionary<string, PlayerStructure> joinedPlayers)
	{
		// For the local player, it shows or hides dabooView. For everyone else, it shows or hides
		// otherDabooView, depending on hasDabbo. Seat index is playerLocalPosition-1, so local
		// position 3 uses playerSits[2].
		foreach(var p in joinedPlayers)
		{
			int index = p.Value.playerLocalPosition - 1;
			if(p.Value.id.Equals(GameManager.Instance.iam.id))
			{
				if(p.Value.hasDabbo)
				{
					playerSits[index].dabooView.ShowView();
					continue;
				}
			}

			if(p.Value.hasDabbo)
			{
				playerSits[index].otherDabooView.ShowView();
			}
			else
			{
				if(p.Value.id.Equals(GameManager.Instance.iam.id))
				{
					if(!p.Value.hasDabbo)
					{
						playerSits[index].dabooView.HideView();
						continue;
					}
				}
				playerSits[index].otherDabooView.HideView();
			}
		}
	}

	public void InitializePlayerList()
	{
		int totalOfPlayers = playersList.Length;
		// Builds the seat array only once; later calls, or an empty playersList, change nothing.
		// Every seat starts on its empty-sit view.
		if(!isPlayerListInit && totalOfPlayers > 0)
		{
			isPlayerListInit = true;
			
			playerSits = new PlayerSit[totalOfPlayers];

			for(int i=0;i<totalOfPlayers;i++)
			{
				PlayerSit playerSit = playersList[i].GetComponent<PlayerSit>();
				playerSit.ShowView(playerSit.emptySitView);
				playerSits[i] = playerSit;
			}
		}
	}

	public void GetMyNameOnTop()
	{
		foreach(var p in completePlayersList)
		{
			tk2dTextMesh nameLabel = p.Value["name"] as tk2dTextMesh;
			if(nameLabel.text.Equals(appwarp.GetInstance().username))
			{
				return;
			}
		}
	}

	public void ClearJoinedPlayersView()
	{
		foreach(var slot in playerSits)
		{
			// Resets every seat to the no-user view with no turn animation or invite button, and
			// frees it by emptying userID.
			slot.ShowView(slot.noUserView);
			slot.ShowOrHideTurnAnimationView(false,true);
			slot.ShowOrHideInviteFriendView(false);
			slot.userID = string.Empty;
		}
	}

	public void EmptyJoinedPlayersView()
	{
		foreach(var slot in playerSits)
		{
			// Only free seats (empty userID) get the empty-sit view; occupied seats are left
			// alone.
			if(slot.userID == string.Empty)
				slot.emptySitView.ShowView();
		}
	}

	public void SetJoinedPlayersSit(Dictionary<string, PlayerStructure> joinedPlayers,
	                               bool basedOnLocal = true)
	{
		foreach(var i in joinedPlayers)
		{
			// Uses the local position by default, or the server-side playerPosition when
			// basedOnLocal is false. Either is 1-based, so position 1 maps to playerSits[0].
			int index = i.Value.playerLocalPosition - 1;
			if(!basedOnLocal)
			{
				index = i.Value.playerPosition - 1;
			}

			// The local player gets userView and everyone else gets otherUserView; both show
			// GameManager.minimumChaalAmount as the seat amount.
			if(i.Value.id.Equals(GameManager.Instance.iam.id))
			{
				playerSits[index].ShowView(playerSits[index].userView);
				playerSits[index].userID = i.Value.id;
				playerSits[index].SetMessageInPlayerName(i.Value.name);
				playerSits[index].SetAmountInPlayerAmount(GameManager.Instance.minimumChaalAmount.ToString());
			}
			else
			{
				playerSits[index].ShowView(playerSits[index].otherUserView);
				playerSits[index].userID = i.Value.id;
				playerSits[index].SetMessageInPlayerName(i.Value.name);
				playerSits[index].SetAmountInPlayerAmount(GameManager.Instance.minimumChaalAmount.ToString());
			}

			// Every seated player's seat is then given the dabbo id, the current turn user id and
			// a profile picture refresh.
			playerSits[index].SetDabboView(GameManager.Instance.GetDabooPlayer().id);

			playerSits[index].ShowOrHideTurnAnimationView(true,GameManager.Instance.currentTurnUserId);

			playerSits[index].SetProfilePicture();
		}
	}

	public void SetInviteFriendViewToEmptySit()
	{
		foreach(var slot in playerSits)
		{
			if(slot.userID.Equals(string.Empty))
				slot.ShowOrHideInviteFriendView(true);
		}
	}

	public void AddPlayerToSeat(PlayerStructure player, int atWhichSeat)
	{
		// atWhichSeat arrives 1-based; seat 1 becomes playerSits[0].
		atWhichSeat -- ;
		
		if(player.id.Equals(GameManager.Instance.iam.id))
		{
			playerSits[atWhichSeat].ShowView(playerSits[atWhichSeat].userView);
			playerSits[atWhichSeat].userID = player.id;
			playerSits[atWhichSeat].SetMessageInPlayerName(player.name);
			playerSits[atWhichSeat].SetAmountInPlayerAmount(GameManager.Instance.minimumChaalAmount.ToString());
			// A player arriving while a game runs but not playing gets the hidden view.
			if (GameManager.Instance.isGameRunning && !player.isPlaying) {
				playerSits[atWhichSeat].ShowOrHideHiddenView(true,false);
			} 

			playerSits[atWhichSeat].ShowOrHideInviteFriendView(false);
		}
		else
		{
			playerSits[atWhichSeat].ShowView(playerSits[atWhichSeat].otherUserView);
			playerSits[atWhichSeat].userID = player.id;
			playerSits[atWhichSeat].SetMessageInPlayerName(player.name);
			playerSits[atWhichSeat].SetAmountInPlayerAmount(GameManager.Instance.minimumChaalAmount.ToString());
			
			if (GameManager.Instance.isGameRunning && !player.isPlaying) {
				playerSits[atWhichSeat].ShowOrHideHiddenView(true,false);
			}
		}

		playerSits[atWhichSeat].SetProfilePicture();

		if(GameManager.Instance.isLoginWithFB)
		{
			playerSits[atWhichSeat].ShowOrHideInviteFriendView(false);
		}
	}

	public void RemovePlayerFromSit (int seatIndex) {

		seatIndex-=1;

		playerSits[seatIndex].ShowView(playerSits[seatIndex].noUserView);
		playerSits[seatIndex].ShowOrHideTurnAnimationView(false,false);

		// When only one joined player is left, the turn animation is also cleared on the local
		// player's own seat.
		if(GameManager.Instance.joinedPlayers.Count == 1 )
			{
			playerSits[GameManager.Instance.iam.playerLocalPosition - 1].ShowOrHideTurnAnimationView(false,false);
		}

		if(GameManager.Instance.isLoginWithFB)
		{
			playerSits[seatIndex].ShowOrHideInviteFriendView(true);
		}

		// Freed last, so seat matching by userID sees this seat as empty from here on.
		playerSits[seatIndex].userID = string.Empty;
	}

	public void AddTurnAnimationToSeat(int seatIndex)
	{
		seatIndex--;
		playerSits [seatIndex].ShowOrHideTurnAnimationView (true, false);
	}

	public void RemoveTurnAnimationToSeat(int seatIndex)
	{
		seatIndex--;
		playerSits [seatIndex].ShowOrHideTurnAnimationView (false, false);
	}

	public void SetTurn(string playerName)
	{
		// Looks the name up in completePlayersList and stops the timer only on a match; -1 means
		// no seat had that name.
		int playerIndex = GetPlayerIndex(playerName);
		Debug.Log(playerIndex);
		if(playerIndex >=0 )
		{
			StopTimer();
		}
	}

	public void SetMyAmount(float amount)
	{
		// Writes to playerSits[0], the first seat in playersList, whatever the local position is.
		playerSits[0].SetAmountInPlayerAmount(amount.ToString());
	}

	public void StopTimer()
	{
		isTimerStart = false;
		// The timer view is hidden before its countdown is stopped; StartTimer shows it again
		// before starting.
		if(timer.gameObject.activeSelf)
		{
			timer.HideView();
		}
		timer.StopTimer();
	}

	public void StartTimer(string userId)
	{
		if(!timer.gameObject.activeSelf)
		{
			timer.ShowView();
		}
		timer.StartTimer(userId);
	}

	public void ClearHiddenView()
	{
		foreach(var slot in playerSits)
		{
			slot.ShowOrHideHiddenView(false,true);
		}
	}

	public void ShowHiddenView(string playerId)
	{
		foreach(var slot in playerSits)
		{
			if(slot.userID.Equals(playerId))
				slot.ShowOrHideHiddenView(true,false);
		}
	}

	public Transform GetPlayerGiftContainer(string userId)
	{
		// Returns the first seat whose userID matches. The local player's seat gives
		// userGiftContainer, while others give otherUserGiftContainer. It returns null when no
		// seat matches.
		foreach(var slot in playerSits)
		{
			if(slot.userID.Equals(userId))
			{
				if(userId.Equals(GameManager.Instance.iam.id))
				{
					return slot.userGiftContainer;
				}
				else
				{
					return slot.otherUserGiftContainer;
				}
			}
		}
		return null;
	}

	public void CallShowHands()
	{
		foreach(var slot in playerSits)
		{
			slot.ShowHand();
		}
	}

	public void StandUpMeFromMySit()
	{
		playerSits[0].ClearMySitOnStandUp();
	}

	public void DisplayDabboToPlayer(string dabboUserId)
	{
		foreach(var slot in playerSits)
		{
			slot.SetDabboView(dabboUserId);
		}
	}

	public void DisplayTurnAnimation(string turnUserId)
	{
		foreach(var slot in playerSits)
		{
			slot.ShowOrHideTurnAnimationView(true,turnUserId);
		}
	}

	public void DisplayMoneyTransfer(string userId, float amount)
	{
		foreach(var slot in playerSits)
		{
			slot.DisplayMoneyTransfer(userId,amount);
		}
	}

	public void UpdateSideshowPack(string userId)
	{
		foreach(var slot in playerSits)
		{
			slot.SetMessageInPlayerName("Pack",userId);
		}
	}

	public void ShowHand(string userId)
	{
		foreach(var slot in playerSits)
		{
			slot.ShowHand(userId);
		}
	}

	public void ShowHandCR(string userId)
	{
		foreach(var slot in playerSits)
		{
			slot.ShowHand(userId);
		}
		
		// The hand shown above is hidden again by HideHand five seconds later.
		StartCoroutine(HideHand(userId));
	}

	IEnumerator HideHand(string userId)
	{

		yield return new WaitForSeconds(5);

		foreach(var slot in playerSits)
		{
			slot.HideHand(userId);
		}
	}

	private int GetPlayerIndex(string playerName)
	{
		foreach( var seat in completePlayersList)
		{
			tk2dTextMesh nameLabel = seat.Value["name"] as tk2dTextMesh;
			if(nameLabel.text.Equals(playerName))
			{
				return seat.Key;
			}
			
		}
		return -1;
	}

	private void SetScriptFixtures()
	{
		if(timer.gameObject.activeSelf) 
		{
			timer.HideView();
		}
	}
	
	private void ToggleVisibilityOfPlayersSitButton(bool visible)
	{
		// Marks the seat as taken and stores sitIndex in GameManager, so the OnOne to OnSix
		// handlers must set sitIndex before calling this. It then resets every seat to the
		// empty-sit view and asks UIManager1 to join.
		GameManager.Instance.isIamTakenSeat = true;
		GameManager.Instance.SetMySitIndex(sitIndex);

		foreach(var slot in playerSits)
		{
			slot.ShowView(slot.emptySitView);
		}

		UIManager1.Instance.JoinOnSitButtonClick();
	}
	
	public void OnOne () {
		sitIndex = 1;
		ToggleVisibilityOfPlayersSitButton(false);
	}
	
	public void OnTwo () {
		sitIndex = 2;
		ToggleVisibilityOfPlayersSitButton(false);
	}
	
	public void OnThree () {
		sitIndex = 3;
		ToggleVisibilityOfPlayersSitButton(false);
	}
	
	public void OnFour () {
		sitIndex = 4;
		ToggleVisibilityOfPlayersSitButton(false);
	}
	
	public void OnFive () {
		sitIndex = 5;
		ToggleVisibilityOfPlayersSitButton(false);
	}
	
	public void OnSix () {
		sitIndex = 6;
		ToggleVisibilityOfPlayersSitButton(false);
	}

	public void OnChat()
	{
		Debug.Log (publicChatText.text);
		// The typed public chat line is wrapped in ChatData, serialized to JSON with Newtonsoft,
		// and sent through the appwarp instance.
		ChatData cData = new ChatData(GameMessageState.ChatData,false,GameManager.Instance.iam.id,publicChatText.text);
		string jData = Newtonsoft.Json.JsonConvert.SerializeObject(cData);
		appwarp.GetInstance().SendChat(jData);
	}

	public void OnExit()
	{
		UIManager1.Instance.inGamePauseView.ShowView();
	}

	public void OnChatWindow()
	{
		UIManager1.Instance.chatView.ShowView();
	}

	public void OnInviteFriend()
	{
		UIManager1.Instance.mainView.ShowInviteFriendsView();
	}
}

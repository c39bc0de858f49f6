/*
 * Drives one seat at a card table: it switches between empty, local-player and other-player panels
 * and reflects network and game events for the player id held in userID. The handlers attached in
 * OnEnable reach every seat, and most of them first compare the event's id with userID, so a seat
 * reacts only to its own player. Most branches then compare userID with the local player's id in
 * GameManager to choose between two parallel sets of views, labels and card placeholders.
 * Generated hands are shared through TableInfo.generatedHands, keyed by user id: a hands message
 * creates and stores a hidden hand, a game start destroys it, and the see action or ShowHand
 * reveals it.
 */
using UnityEngine;
using System.Collections;

public class PlayerSit : BaseView
{
	/// <summary>
	/// Id of the player in this seat. It is compared with the local player's id throughout to
	/// choose the main-user or other-user set of views, and it is set to empty when the table is
	/// left.
	/// </summary>
	public string userID;
	public bool isPlaying = false;

	public tk2dTextMesh moneyText;

	/// <summary>
	/// Bet marker that StartChalAnimation shows and slides from the seat towards the parent's
	/// position.
	/// </summary>
	public BaseView moneyBoxView;
	
	public BaseView emptySitView;
	public BaseView otherUserView;	
	public BaseView noUserView;
	public BaseView userView;
	public BaseView chatView;
	public tk2dTextMesh chatMessage;

	public tk2dTextMesh otherPlayerName;
	public tk2dTextMesh otherPlayerAmount;
	public SpriteRenderer otherPlayerImage;
	public DabboView otherDabooView;

	public tk2dTextMesh playerName;
	public tk2dTextMesh playerAmount;
	public SpriteRenderer playerImage;
	public DabboView dabooView;

	public BaseView mainUserTurnAnimationView;
	public BaseView userTurnAnimationView;
	
	public BaseView mainUserWinAnimation;
	public BaseView otherUserWinAnimation;
	
	public BaseView mainUserHiddenView;
	public BaseView otherUserHiddenView;

	public BaseView inviteFriendView;
	public CrounView otherCrounView;
	/// <summary>
	/// Card placeholders used when this seat belongs to another player; dealt hands are laid over
	/// them, and ToggleVisibilityOfBackCard switches them.
	/// </summary>
	public Transform[] otherUserCards;
	/// <summary>
	/// Placeholders used instead of otherUserCards when userID is the local player's id.
	/// </summary>
	public Transform[] registerUserCards;
	public Transform otherUserGiftContainer;
	public Transform userGiftContainer;

	public GameObject seeButton;

	public override void Start()
	{
		base.Start();
		// Subscribed in Start rather than OnEnable, so the seat still hears the leave event while
		// disabled; the handler is removed when the seat is destroyed.
		GameDelegate.onleaveTheTable += OnLeaveTheTable;
	}

	void OnDestroy()
	{
		GameDelegate.onleaveTheTable -= OnLeaveTheTable;
	}

	public override void OnEnable()
	{
		base.OnEnable();
		// Handlers are attached only while the seat is enabled; OnDisable detaches the same set.
		GameNetworkMessageDelegate.onGameHandsDataReceived += OnGameHandsDataReceived;
		GameNetworkMessageDelegate.onChatMessageReceived += OnChatMessageReceived;
		GameDelegate.onCollectBootAmount += OnCollectBootAmount;
		GameNetworkMessageDelegate.onGameMoveDataReceived += OnGameMoveDataReceived;
		GameDelegate.onCardShufflingOver += OnCardShufflingOver;
		GameNetworkMessageDelegate.onGameStateDataReceived += OnGameStateDataReceived;
		GameNetworkMessageDelegate.onGameResultDataReceived += OnGameResultDataReceived;
		GameDelegate.onUserWinGame += OnUserWinAnimation;
		GameDelegate.onCrounView += OnCrounView;
		GameNetworkMessageDelegate.onTipData += OnTip;
		
		// Hidden on each enable; OnCrounView shows it again when this seat's id matches.
		otherCrounView.HideView();
	}

	public override void OnDisable()
	{
		base.OnDisable();
		GameNetworkMessageDelegate.onGameHandsDataReceived -= OnGameHandsDataReceived;
		GameDelegate.onCollectBootAmount -= OnCollectBootAmount;
		GameNetworkMessageDelegate.onChatMessageReceived -= OnChatMessageReceived;
		GameNetworkMessageDelegate.onGameMoveDataReceived -= OnGameMoveDataReceived;
		GameDelegate.onCardShufflingOver -= OnCardShufflingOver;
		GameNetworkMessageDelegate.onGameStateDataReceived -= OnGameStateDataReceived;
		GameNetworkMessageDelegate.onGameResultDataReceived -= OnGameResultDataReceived; 
		GameDelegate.onUserWinGame -= OnUserWinAnimation;
		GameNetworkMessageDelegate.onTipData -= OnTip;
		GameDelegate.onCrounView -= OnCrounView;
	}

	public Transform GetCardTransform(int cardIndex)
	{
		// The local player's seat uses its own placeholder set. For example, GetCardTransform(2)
		// returns registerUserCards[2] on that seat and otherUserCards[2] on any other. cardIndex
		// must be within the array.
		if(userID.Equals(Singleton<GameManager>.Instance.iam.id))
		{
			return registerUserCards[cardIndex];
		}
		return otherUserCards[cardIndex];
	}

	public void ShowView(BaseView view)
	{
		// All four panels are hidden first, so at most one is visible afterwards; a view that
		// matches none of them leaves the seat blank.
		HideAllView();

		if(emptySitView == view)
		{
			emptySitView.ShowView();
		}
		else if(noUserView == view)
		{
			noUserView.ShowView();
		}
		else if(userView != null && userView == view)
		{
			userView.ShowView();
		}
		else if(otherUserView == view)
		{
			// The back-card placeholders are cleared whenever the other-player panel is shown.
			ToggleVisibilityOfBackCard(false);
			otherUserView.ShowView();
		}
	}

	public void HideAllView()
	{
		emptySitView.HideView();
		noUserView.HideView();
		// userView is optional here and in ShowView; the other three panels are used without a
		// check.
		if(userView != null)
		{
			userView.HideView();
		}
		otherUserView.HideView();
	}

	public void OnChal(float amount)
	{
		// The label shows the raw amount after "Rs.", and the marker animation then runs for one
		// second.
		moneyText.text = "Rs." + amount;
		StartCoroutine(StartChalAnimation(1.0f,amount));
	}

    public void ShowOrHideTurnAnimationView(bool isShow,bool isAll=false)
    {
    	// Without isAll, only the view matching this seat's owner is changed, and that view is
    	// used without a null check. With isAll, both views are set and each is null-checked.
    	if(!isAll)
    	{
	        if (userID.Equals(Singleton<GameManager>.Instance.iam.id))
	        {
	        	if(isShow)
	            {
	                mainUserTurnAnimationView.ShowView();
		        }
		        else
		        {
		           	mainUserTurnAnimationView.HideView();
	            }
	        }
	        else
	        {
	            if (isShow)
	            {
	                userTurnAnimationView.ShowView();
		        }
		        else
		        {
		           	userTurnAnimationView.HideView();
	            }
	        }
	    }
	    else
	    {
			if(mainUserTurnAnimationView != null)
			{
		        if (isShow)
		        {
		            mainUserTurnAnimationView.ShowView();
			    }
			    else
			    {
			       	mainUserTurnAnimationView.HideView();
		        }
	        }

			if(userTurnAnimationView != null)
			{
		        if (isShow)
		        {
		            userTurnAnimationView.ShowView();
			    }
			    else
			    {
			       	userTurnAnimationView.HideView();
		        }
	        }
	    }
    }

    public void ShowOrHideTurnAnimationView(bool isShow,string turnUserId)
    {
    	Debug.Log("Yuhu :  "+ turnUserId + " : " + userID.Equals(turnUserId));
        // Every seat can receive this call, but only the seat whose userID equals the turn id
        // changes anything, and then just one of its two views.
        if (userID.Equals(turnUserId))
        {
        	if(turnUserId.Equals(Singleton<GameManager>.Instance.iam.id))
        	{
		    	if(mainUserTurnAnimationView != null)
				{
			        if (isShow)
			        {
			            mainUserTurnAnimationView.ShowView();
				    }
				    else
				    {
				       	mainUserTurnAnimationView.HideView();
			        }	
			    }        		
        	}
        	else
        	{
		    	if(userTurnAnimationView != null)
				{
			        if (isShow)
			        {
			            userTurnAnimationView.ShowView();
				    }
				    else
				    {
				       	userTurnAnimationView.HideView();
			        }	
			    }        		
        	}
        }
    }

    public void ShowOrHideHiddenView(bool isShow,bool isAll=false)
    {
    	// Uses the same selection as ShowOrHideTurnAnimationView, applied to the hidden-state
    	// views.
    	if(!isAll)
    	{
	        if (userID.Equals(Singleton<GameManager>.Instance.iam.id))
	        {
	        	if(isShow)
	            {
	                mainUserHiddenView.ShowView();
		        }
		        else
		        {
		           	mainUserHiddenView.HideView();
	            }
	        }
	        else
	        {
	            if (isShow)
	            {
	                otherUserHiddenView.ShowView();
		        }
		        else
		        {
		           	otherUserHiddenView.HideView();
	            }
	        }
	    }
	    else
	    {
			if(mainUserHiddenView != null)
			{
		        if (isShow)
		        {
		            mainUserHiddenView.ShowView();
			    }
			    else
			    {
			       	mainUserHiddenView.HideView();
		        }
	        }

			if(otherUserHiddenView != null)
			{
		        if (isShow)
		        {
		            otherUserHiddenView.ShowView();
			    }
			    else
			    {
			       	otherUserHiddenView.HideView();
		        }
	        }
	    }
    }

    public void SetMessageInPlayerName(string message)
    {
    	if(userID.Equals(Singleton<GameManager>.Instance.iam.id))
		{
	    	// Local names are cut to 23 characters and other names to 8, and "..." is always
	    	// appended. "Chaal" becomes "Chaal...", and "Time Exp.." on another player's seat
	    	// becomes "Time Exp...". Clamp keeps the cut within the string, so short text does not
	    	// throw.
	    	message = message.Substring(0,Mathf.Clamp(23,0,message.Length)) + "...";
			playerName.text = message;
    	}
    	else
		{
        	message = message.Substring(0, Mathf.Clamp(8, 0, message.Length)) + "...";  
			otherPlayerName.text = message;
    	}
    }

    public void SetMessageInPlayerName(string message,string userId)
    {
    	// Filtered variant: it does nothing unless userId is this seat's player.
    	if(userID.Equals(userId))
    	{
			if(userID.Equals(Singleton<GameManager>.Instance.iam.id))
			{
		    	message = message.Substring(0,Mathf.Clamp(23,0,message.Length)) + "...";
				playerName.text = message;
        	}
        	else
			{
	        	message = message.Substring(0, Mathf.Clamp(8, 0, message.Length)) + "...";  
				otherPlayerName.text = message;
        	}
        }
    }

    public void SetOwnNameInPlayerName()
    {
        // Has no key check of its own; ResetAllData checks that userID is in joinedPlayers before
        // calling it.
        SetMessageInPlayerName(Singleton<GameManager>.Instance.joinedPlayers[userID].name);
    }

    public void SetAmountInPlayerAmount(string amount)
    {
		// For the local player the argument is ignored and the label reads iam.totalAmountHave;
		// only other seats display the passed amount.
		if(userID.Equals(Singleton<GameManager>.Instance.iam.id))
		{
			playerAmount.text = "Rs." + Singleton<GameManager>.Instance.iam.totalAmountHave;
		}
		else
		{
			otherPlayerAmount.text = "Rs." + amount;
		}
    }

    public void OnSee()
    {
    	// The see button and placeholder cards are hidden and the enlarged real hand is shown
    	// before the control view handles the see action.
    	ActiveOrDeavtiveSeeButton(false);
    	Singleton<UIManager1>.Instance.controlView.OnSee();
    }

    public void SetProfilePicture()
    {
    	// A seat whose id is not in joinedPlayers keeps its current picture.
    	if(Singleton<GameManager>.Instance.joinedPlayers.ContainsKey(userID))
    	{
			if(Singleton<GameManager>.Instance.joinedPlayers[userID].isPlayingAsGuest)
			{
				if(userID.Equals(Singleton<GameManager>.Instance.iam.id))
				{
					// Guest picture ids are one-based into pictureSprites, so profilePictureID "3"
					// selects pictureSprites[2]. The string must parse as an integer.
					playerImage.sprite = Singleton<GameManager>.Instance.pictureSprites[int.Parse(Singleton<GameManager>.Instance.joinedPlayers[userID].profilePictureID)-1];
				}else
				{
					otherPlayerImage.sprite = Singleton<GameManager>.Instance.pictureSprites[int.Parse(Singleton<GameManager>.Instance.joinedPlayers[userID].profilePictureID)-1];
				}
			}
			else
			{
            	// Non-guest pictures go through UIManager1.StartCo, which receives the picture id,
            	// the user id and both renderers.
            	Singleton<UIManager1>.Instance.StartCo(Singleton<GameManager>.Instance.joinedPlayers[userID].profilePictureID, userID,playerImage,otherPlayerImage);
			}
		}
    }

    public void ShowHand()
    {
    	// The back-card placeholders are hidden even when no hand is available to replace them.
    	ToggleVisibilityOfBackCard(false);
		if(Singleton<GameManager>.Instance.joinedPlayers.ContainsKey(userID))
		{
			// The stored hand is shown only for a playing participant whose hand has been
			// generated, and the see button is hidden with it.
			if(Singleton<GameManager>.Instance.joinedPlayers[userID].isPlaying && Singleton<TableInfo>.Instance.generatedHands.ContainsKey(userID))
			{
		    	if(seeButton != null && seeButton.activeSelf)
		    	{
		    		seeButton.SetActive(false);
		    	}

				Singleton<TableInfo>.Instance.generatedHands[userID].gameObject.SetActive(true);
			}
		}
    }

    public void ShowHand(string userId)
    {
    	// Filtered variant of ShowHand that every seat can receive; only the matching seat acts.
    	if(userId.Equals(userID))
    	{
	    	ToggleVisibilityOfBackCard(false);
			if(Singleton<GameManager>.Instance.joinedPlayers.ContainsKey(userID))
			{
				if(Singleton<GameManager>.Instance.joinedPlayers[userID].isPlaying && Singleton<TableInfo>.Instance.generatedHands.ContainsKey(userID))
				{
			    	if(seeButton != null && seeButton.activeSelf)
			    	{
			    		seeButton.SetActive(false);
			    	}

					Singleton<TableInfo>.Instance.generatedHands[userID].gameObject.SetActive(true);
				}
			}
		}
    }

    public void HideHand(string userId)
    {
    	if(userId.Equals(userID))
    	{
	    	// The hand stays stored in generatedHands and is only deactivated.
	    	if(Singleton<GameManager>.Instance.joinedPlayers.ContainsKey(userID) && Singleton<TableInfo>.Instance.generatedHands.ContainsKey(userID))
			{
				Singleton<TableInfo>.Instance.generatedHands[userID].gameObject.SetActive(false);
			}
		}
    }

    /// <summary>
    /// Both placeholder sets are toggled together, whichever one this seat uses.
    /// </summary>
    public void ToggleVisibilityOfBackCard(bool state)
    {
    	foreach(Transform card in otherUserCards)
    	{
    		card.gameObject.SetActive(state);
    	}

    	foreach(Transform card in registerUserCards)
    	{
    		card.gameObject.SetActive(state);
    	}
    }

    public void ShowOrHideOtherUserView(bool state)
    {
    	// The local seat toggles userView, and any other seat toggles otherUserView.
    	if(userID.Equals(Singleton<GameManager>.Instance.iam.id))
    	{
    		if(state)
    		{
    			userView.ShowView();
    		}
    		else
    		{
    			userView.HideView();
    		}
    	}else
    	{
    		if(state)
    		{
	    		otherUserView.ShowView();
    		}else
    		{
    			otherUserView.HideView();
    		}
    	}
    }

    public void ShowOrHideInviteFriendView(bool state)
    {
    	// inviteFriendView is optional; without it the call does nothing.
    	if(inviteFriendView != null)
    	{
	   		if(state)
	   		{
	            inviteFriendView.ShowView();
		    }
		    else
		    {
		       	inviteFriendView.HideView();
	        }
	    }
    }   
    public void ClearMySitOnStandUp()
    {    	
    	// seeButton is optional here; the back cards are hidden in either case.
    	if(seeButton != null)
    	{
    		seeButton.SetActive(false);
    	}
    	
    	ToggleVisibilityOfBackCard(false);
    }


    private void ActiveOrDeavtiveSeeButton(bool isActive)
    {
    	// Activating shows the see button together with the placeholder cards; deactivating swaps
    	// them for the real hand.
    	if(isActive)
    	{
			seeButton.SetActive(true);
			foreach(Transform tr in registerUserCards)
			{
				Debug.Log("fromHere");
				tr.gameObject.SetActive(true);
			}
		}
		else
		{
			seeButton.SetActive(false);
			foreach(Transform tr in registerUserCards)
			{
				tr.gameObject.SetActive(false);
			}

			// Each card of the stored hand is set to 1.25 scale so the open hand looks larger than
			// the placeholders. The scale is assigned rather than multiplied, so repeated calls do
			// not keep growing it.
			if(Singleton<TableInfo>.Instance.generatedHands.ContainsKey(userID))
			{
				Transform bite = Singleton<TableInfo>.Instance.generatedHands[userID].transform;
				for(int i = 0;i < bite.childCount; ++i)
				{
					bite.GetChild(i).localScale = Vector3.one * 1.25f;
				}

				Singleton<TableInfo>.Instance.generatedHands[userID].gameObject.SetActive(true);
			}
		}
    }

    private void ResetAllData()
    {
    	// Returns early for a seat whose player has not joined, because SetOwnNameInPlayerName and
    	// SetDabboView below index joinedPlayers by userID without checking.
    	if(!Singleton<GameManager>.Instance.joinedPlayers.ContainsKey(userID))
    	{
    		return;
    	}
    	
    	// The see button is reset only for the local player's seat.
    	if(Singleton<GameManager>.Instance.iam.id.Equals(userID))
    	{
    		ActiveOrDeavtiveSeeButton(false);
    	}
    	
    	// Destroys the previous round's hand and removes its entry, so the next hands message can
    	// add a fresh one under the same id.
    	if(Singleton<TableInfo>.Instance.generatedHands.ContainsKey(userID))
    	{
    		Destroy(Singleton<TableInfo>.Instance.generatedHands[userID].gameObject);
    		Singleton<TableInfo>.Instance.generatedHands.Remove(userID);
    	}

    	// isAll is false, so only the view for this seat's owner is hidden.
    	ShowOrHideTurnAnimationView(false,false);
    	ShowOrHideUserWinAnimation(false);
    	
    	// Restores the player's own name over move text such as "Chaal..." left from the last
    	// round.
    	SetOwnNameInPlayerName();
    	ToggleVisibilityOfBackCard(false);
    	SetDabboView();
    }

    private void SetDabboView()
    {
    	// Reads hasDabbo from joinedPlayers, so userID must already be present.
    	if(Singleton<GameManager>.Instance.joinedPlayers[userID].hasDabbo)
    	{
    		if(Singleton<GameManager>.Instance.iam.id.Equals(userID))
    		{
    			dabooView.ShowView();
    		}
    		else
    		{
    			otherDabooView.ShowView();
    		}
    	}
    	else
    	{
    		if(Singleton<GameManager>.Instance.iam.id.Equals(userID))
    		{
    			dabooView.HideView();
    		}
    		else
    		{
    			otherDabooView.HideView();
    		}	
    	}
    }

    public void SetDabboView(string dabboUserId)
    {
    	// This overload only ever shows the marker; hiding is done by the parameterless
    	// SetDabboView.
    	if(dabboUserId.Equals(userID))
    	{
    		if(Singleton<GameManager>.Instance.iam.id.Equals(userID))
    		{
    			dabooView.ShowView();
    		}
    		else
    		{
    			otherDabooView.ShowView();
    		}
    	}
    }

    private void ShowOrHideUserWinAnimation(bool isActive)
    {
    	// Picks the main or the other win animation by whether this seat belongs to the local
    	// player.
    	if(Singleton<GameManager>.Instance.iam.id.Equals(userID))
    	{
    		if(isActive)
    		{
    			mainUserWinAnimation.ShowView();
    		}
    		else
    		{
    			mainUserWinAnimation.HideView();
    		}
    	}
    	else
    	{
    		if(isActive)
    		{
    			otherUserWinAnimation.ShowView();
    		}
    		else
    		{
    			otherUserWinAnimation.HideView();
    		}
    	}	
    }
    
    private IEnumerator StartChalAnimation(float time,float amount)
    {
    	// The table total is increased when the animation starts, not when it finishes.
    	Singleton<TableInfo>.Instance.IncrementGameAmount(amount);

    	moneyBoxView.ShowView();

    	float i = 0.0f;
		// rate is the fraction of the move covered per second, so with time 1.0 the marker reaches
		// the target in about one second. Vector3.Lerp clamps its factor, so the last frame, where
		// i may pass 1, ends exactly on the target.
		float rate = 1.0f/time;
		
		// The start point is captured once, but the target is read every frame, so the marker
		// follows the parent if it moves.
		Vector3 fromPos = transform.position;
		
		while(i<1.0f)
		{
			i+= rate*Time.deltaTime;
			moneyBoxView.transform.position = Vector3.Lerp(fromPos, transform.parent.position,i);
			yield return 0;
		}

		moneyBoxView.HideView();
    }

    private IEnumerator StopWinAnimation(float time)
    {
    	// Waits before clearing the win animation and the other seat fixtures.
    	yield return new WaitForSeconds(time);
    	ResetCommonFixtures();
    }

    public void OnGameHandsDataReceived(PlayersHandData handsData)
    {
    	// Every seat receives the whole hands message and builds a hand only for its own id.
    	if(handsData.playerHands.ContainsKey(userID))
    	{
    		Debug.Log("HANDS DATA : " + gameObject.name);
    		
    		// The hand is generated at the placeholders' parent position, and its child cards are
    		// then moved onto the individual placeholders.
    		GameObject bite = CardGenerator.instance.GetBite(handsData.playerHands[userID],otherUserCards[0].parent.position,userID);
    		
    		if(userID.Equals(Singleton<GameManager>.Instance.iam.id))
    		{
    			// Counts one played hand for the local player for each hands message that includes
    			// them.
    			Singleton<GameManager>.Instance.UpdateHands(Singleton<GameManager>.Instance.iam.handsPlayed + 1);
    		}

    		// Child cards are matched to placeholders by index, so the placeholder array must be
    		// at least as long as the hand. Position, rotation and sorting order are copied so the
    		// real cards sit exactly over the placeholders.
    		for(int i = 0;i < bite.transform.childCount; ++i)
    		{
    			if(userID.Equals(Singleton<GameManager>.Instance.iam.id))
    			{
	    			bite.transform.GetChild(i).transform.position = registerUserCards[i].position;
	    			bite.transform.GetChild(i).transform.eulerAngles = registerUserCards[i].eulerAngles;

	    			bite.transform.GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = registerUserCards[i].GetComponent<SpriteRenderer>().sortingOrder;
				}
				else
				{
	    			bite.transform.GetChild(i).transform.position = otherUserCards[i].position;
	    			bite.transform.GetChild(i).transform.eulerAngles = otherUserCards[i].eulerAngles;

	    			bite.transform.GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = otherUserCards[i].GetComponent<SpriteRenderer>().sortingOrder;
	    		}
    		}

    		// The hand is stored hidden; ShowHand or the see action activates it later.
    		bite.SetActive(false);
    		// Adds with Add, so no entry for this id may remain from an earlier round;
    		// ResetAllData removes it on game start.
    		Singleton<TableInfo>.Instance.generatedHands.Add(userID,bite.GetComponent<BiteValue>());
    		
    		Debug.Log("Generated Cards");
    	}
	}

    public void OnCollectBootAmount()
    {
    	// Only joined players who are playing put in the boot, whose value comes from
    	// TableInfo.BootAmount.
    	if(Singleton<GameManager>.Instance.joinedPlayers.ContainsKey(userID))
    	{
			if(Singleton<GameManager>.Instance.joinedPlayers[userID].isPlaying)
			{
				OnChal(Singleton<TableInfo>.Instance.BootAmount);
			}
		}
    }

    public void OnChatMessageReceived(ChatData chatData,string sender)
    {
    	if(userID.Equals(sender))
    	{
    		// The bubble appears on the sender's seat for public messages, and for private
    		// messages only when they are addressed to the local player.
    		if(chatData.isPrivateChat && chatData.receiverUserID.Equals(Singleton<GameManager>.Instance.iam.id))
    		{
				chatMessage.text = chatData.chatMessage;
				chatView.ShowView();
    		}
    		else if(!chatData.isPrivateChat)
    		{
				chatMessage.text = chatData.chatMessage;
				chatView.ShowView();
			}
		}

		// Only the local player's seat writes to the chat log, labelling each entry "me" or
		// "other" by sender.
		if(userID.Equals(Singleton<GameManager>.Instance.iam.id))
    	{
    		if(sender.Equals(Singleton<GameManager>.Instance.iam.id))
    		{
    			Singleton<UIManager1>.Instance.chatView.AddChat("me",chatData.chatMessage,sender);
    		}else
    		{
    			Singleton<UIManager1>.Instance.chatView.AddChat("other",chatData.chatMessage,sender);
    		}
    	}
    }

    public void OnGameMoveDataReceived(MoveData moveData)
    {
    	if(userID.Equals(moveData.playerId))
    	{
			// Each branch requires exactly one flag to be set, or none for a chaal, which also
			// needs a positive token. For example, isBlind alone with chaalToken 4 shows
			// "Blind...", animates 4, and on another player's seat sets the amount label to
			// "Rs.4".
			if(!moveData.isBlind && !moveData.isPack && !moveData.isTimeExpired && !moveData.isShow)
			{
				if(moveData.chaalToken > 0)
				{
					Singleton<SoundManager>.Instance.turn.Play();
					SetMessageInPlayerName("Chaal");
					OnChal(moveData.chaalToken);
					SetAmountInPlayerAmount(moveData.chaalToken + "");
				}
			}
			else if(moveData.isBlind && !moveData.isPack && !moveData.isTimeExpired && !moveData.isShow)
			{
				SetMessageInPlayerName("Blind");	
				OnChal(moveData.chaalToken);
				SetAmountInPlayerAmount(moveData.chaalToken + "");
			}
			else if(!moveData.isBlind && moveData.isPack && !moveData.isTimeExpired && !moveData.isShow)
			{
				SetMessageInPlayerName("Pack");				
			}
			else if(!moveData.isBlind && !moveData.isPack && moveData.isTimeExpired && !moveData.isShow)
			{				
				SetMessageInPlayerName("Time Exp..");				
			}
			else if(!moveData.isBlind && !moveData.isPack && !moveData.isTimeExpired && moveData.isShow)
			{
				// A show animates the bet but leaves the amount label unchanged.
				SetMessageInPlayerName("Show");
				OnChal(moveData.chaalToken);
			}
		}
    }

    private void OnCardShufflingOver()
    {
		// Only the local player's seat reacts, and only while that player is playing.
		if(userID.Equals(Singleton<GameManager>.Instance.iam.id))
		{
			if(Singleton<GameManager>.Instance.joinedPlayers.ContainsKey(userID))
			{
				if(Singleton<GameManager>.Instance.joinedPlayers[userID].isPlaying)
				{
					ActiveOrDeavtiveSeeButton(true);
				}
			}
		}
    }

    private void OnGameStateDataReceived(GameStateData gameStateData)
    {
    	// A game start clears the previous round on every seat; other state messages are ignored.
    	if(gameStateData.isStart)
    	{
    		ResetAllData();
    	}
    }

    private void OnGameResultDataReceived(GameResultData gameResultData)
    {
    	
    }

    public void OnTip(TipData tipData, string sender)
    {
    	// The tip starts from the sender's seat, whose transform is passed to CardSuffler.
    	if(userID.Equals(sender))
    	{
			Singleton<CardSuffler>.Instance.SendTip(tipData.Sender,tipData.Tip,transform);
		}
    }

    public void DisplayMoneyTransfer(string userId,float amount)
    {
		// Callers can send this to every seat; only the matching seat animates.
		if(userId.Equals(userID))
		{
    		OnChal(amount);
		}
    }

    public void OnUserInfo()
    {
    	Singleton<UIManager1>.Instance.userInfoView.ShowView(userID);
    }

    public void OnGift()
    {
    	// receiverID is set before ShowView so the gift view already has its target when it opens.
    	Singleton<UIManager1>.Instance.giftView.receiverID = userID;
    	Singleton<UIManager1>.Instance.giftView.ShowView();
    }

    private void OnUserWinAnimation(string winnerId)
    {
    	// Ignores winners who are not in joinedPlayers.
    	if(!Singleton<GameManager>.Instance.joinedPlayers.ContainsKey(winnerId))
    	{
    		return;
    	}
    	Debug.Log("HHHHSD;asdasdjoirweiofjsdakljseoisjadfsa;fjiso");
    	// Called by each seat that receives the event, before the winner check.
    	Singleton<GameSettings>.Instance.PlayWinner();
    	if(userID.Equals(winnerId))
    	{
    		if(userID.Equals(Singleton<GameManager>.Instance.iam.id))
    		{
    			// A local win also increases the stored hands-won count.
    			Singleton<GameManager>.Instance.UpdateHandsWon(Singleton<GameManager>.Instance.iam.handsWon + 1);
    		}

    		Singleton<CardSuffler>.Instance.StartWinnerAmountAnimation(transform);
    		ShowOrHideUserWinAnimation(true);
    		
    		// With a single joined player, the win display is cleared after 3 seconds through
    		// StopWinAnimation.
    		if(Singleton<GameManager>.Instance.joinedPlayers.Count.Equals(1))
    		{
    			StartCoroutine(StopWinAnimation(3.0f));
    		}
		}
    }

    private void OnLeaveTheTable()
    {
    	Debug.Log("LeaveTheTable");
    	// userID is cleared last because these resets and SetAmountInPlayerAmount use it to choose
    	// between local and other views.
    	ResetCommonFixtures();
    	ShowOrHideOtherUserView(false);
    	ShowOrHideHiddenView(false,false);
    	// "0" is shown only on another player's seat; the local seat shows its own total again.
    	SetAmountInPlayerAmount("0");
    	emptySitView.ShowView();
    	userID = string.Empty;
    }

    private void ResetCommonFixtures()
    {
    	ShowOrHideTurnAnimationView(false,false);
    	ShowOrHideUserWinAnimation(false);
    	ShowOrHideInviteFriendView(false);
    	// dabooView and seeButton are null-checked because they may be unassigned; otherDabooView
    	// is not touched here.
    	if(dabooView != null)
    	{
    	dabooView.HideView();
		}
		if(seeButton != null)
    	{
    	seeButton.SetActive(false);
    	}
    	
    	ToggleVisibilityOfBackCard(false);
    }

    private void OnCrounView(string crounWinnerID)
    {
    	// Every seat handles the event: the matching seat shows the marker and all others hide
    	// theirs.
    	if(userID.Equals(crounWinnerID))
    	{
	    	otherCrounView.ShowView();
    	}
    	else
    	{
    		otherCrounView.HideView();
    	}
    }
}

/*
 * Sends game messages as JSON through the appwarp instance and routes incoming room and private
 * chat to typed game data. Outgoing objects are serialized with Json.NET and sent as room chat, as
 * a move, or as private chat to one user id. Every incoming chat is parsed once with SimpleJSON to
 * read its first value as a string code, then parsed again with Json.NET into the type that code
 * selects; the result is raised through GameNetworkMessageDelegate or applied directly to
 * GameManager, UIManager1, PopupManager and TableInfo. Handlers are attached in OnEnable and
 * detached in OnDisable, so messages are only handled while this component is enabled.
 */
using System;
using UnityEngine;
using com.shephertz.app42.gaming.multiplayer.client.SimpleJSON;
using com.shephertz.app42.gaming.multiplayer.client.events;
using Newtonsoft.Json;


public class NetworkMessageManager : Singleton<NetworkMessageManager>
{
	#region *** Vars ***

	
	
	#endregion
	
	#region *** Unity Lifecycle ***

	#region *** Awake ***
	
	
	
	#endregion
	
	#region *** Start ***
	
	void Start ()
	{
		
	}
	
	#endregion 
	
	#region *** OnEnable, OnDisable ***
	
	void OnEnable ()
	{
		// OnDisable must remove these same three handlers so no stale subscription is left behind.
		NotifyDelegate.onChatReceived 			+= OnChatReceived;
		GameNetworkMessageDelegate.onGameStateDataReceived 			+= OnGameStateDataReceived;
        NotifyDelegate.onPrivateChatReceived += OnPrivateChatReceived;

	}
	
	void OnDisable ()
	{
		NotifyDelegate.onChatReceived 			-= OnChatReceived;
		GameNetworkMessageDelegate.onGameStateDataReceived 			-= OnGameStateDataReceived;
        NotifyDelegate.onPrivateChatReceived -= OnPrivateChatReceived;
	}
	
	#endregion
	
	#endregion
	
	#region *** Local Callbacks ***

	#region *** Send Messages ***

	public void SendGameStateData(GameStateData gameStateData){
		// Receivers dispatch on the first serialized value, so each data type sent as chat must
		// hold its message code in its first field.
		appwarp.GetInstance().SendChat(JsonConvert.SerializeObject(gameStateData));
	}

	public void SendGameMoveData(MoveData moveData){
		appwarp.GetInstance().MakeMove(JsonConvert.SerializeObject(moveData));
	}

	public void SendGameResultData(GameResultData gameResultData){
		appwarp.GetInstance().SendChat(JsonConvert.SerializeObject(gameResultData));
	}

    public void SendGameStandUpData(GameStandUpData gameStandUpData)
    {
        appwarp.GetInstance().SendChat(JsonConvert.SerializeObject(gameStandUpData));
    }

    public void SendFriendRequest(FriendRequestData friendRequestData)
    {
        // Goes only to the user named by friendRequestData.id, whose OnPrivateChatReceived treats
        // code "1" as a friend request.
        appwarp.GetInstance().SendPrivateChat(friendRequestData.id,JsonConvert.SerializeObject(friendRequestData));
    }

    public void SendPotLimitReachData(PotLimitReachedData potLimitReachData)
    {
        appwarp.GetInstance().SendChat(JsonConvert.SerializeObject(potLimitReachData));
    }

	#endregion
	
	#region *** Multiplayer Messages ***
	
	public void OnChatReceived (ChatEvent chatEvent)
	{
        // Index 0 is the object's first value whatever its key, so every message must start with
        // its code as a string; unknown codes fall to default and are ignored, as is "2".
        JSONNode jsonObject = JSONNode.Parse(chatEvent.getMessage());
        Debug.Log("Message State ============="+(string)jsonObject[0]);
        switch ((string)jsonObject[0])
        {
        case "0":
                // The full text is parsed again into the concrete type; SimpleJSON serves only to
                // read the code.
                GameStateData gameStateData = JsonConvert.DeserializeObject<GameStateData>(chatEvent.getMessage());
                GameNetworkMessageDelegate.RaiseOnGameStateDataReceived(gameStateData);
			Debug.Log("Game Start Thershold : "+gameStateData.gameStartThreshold);
                break;

        case "1":
                PlayersHandData playersHandData = JsonConvert.DeserializeObject<PlayersHandData>(chatEvent.getMessage());
                GameNetworkMessageDelegate.RaiseOnGameHandsDataReceived(playersHandData);
			
                break;

        case "2":
			
                break;

		case "3":
			ChatData chatData = JsonConvert.DeserializeObject<ChatData> (chatEvent.getMessage());
			// Chat, gift, tip and user state events also pass the sender's id so handlers know who
			// sent them.
			GameNetworkMessageDelegate.RaiseChatMessageReceived (chatData, chatEvent.getSender());
                break;

        case "4":
			GiftData giftData = JsonConvert.DeserializeObject<GiftData> (chatEvent.getMessage());
			GameNetworkMessageDelegate.RaiseOnGiftReceived (giftData, chatEvent.getSender());

                break;

		case "5":
                GameResultData gameResultData = JsonConvert.DeserializeObject<GameResultData>(chatEvent.getMessage());
			GameNetworkMessageDelegate.RaiseOnGameResultDataReceived(gameResultData);

                break;

		case "6":
                GameDabboData gameDabboData = JsonConvert.DeserializeObject<GameDabboData>(chatEvent.getMessage());
			GameNetworkMessageDelegate.RaiseOnGameDabboData(gameDabboData);

                break;

		case "7":
                GameStandUpData gameStandUpData = JsonConvert.DeserializeObject<GameStandUpData>(chatEvent.getMessage());
			GameNetworkMessageDelegate.RaiseOnGameStandUpDataReceived(gameStandUpData);

                break;

		case "8":
                DealerData dealerData = JsonConvert.DeserializeObject<DealerData>(chatEvent.getMessage());
			GameNetworkMessageDelegate.RaiseOnChangeDealer(dealerData);

                break;

		case "9":
                TipData tipData = JsonConvert.DeserializeObject<TipData>(chatEvent.getMessage());
			GameNetworkMessageDelegate.RaiseOnTip(tipData, chatEvent.getSender());

                break;

		case "10":
                UserStateData userStateData = JsonConvert.DeserializeObject<UserStateData>(chatEvent.getMessage());
			GameNetworkMessageDelegate.RaiseOnUserStateDataReceived(userStateData, chatEvent.getSender());

                break;

        case "11":
                ChipsSendData chipsSendData = JsonConvert.DeserializeObject<ChipsSendData>(chatEvent.getMessage());
                // Every client receives the transfer, but only the one whose id equals receiver
                // queues the notice.
                if(GameManager.Instance.iam.id.Equals(chipsSendData.receiver))
                {
                    PopupManager.instance.longMessageList.Add(chipsSendData.sender+" Has Sended "+chipsSendData.amount+" To You");
                }

                break;

        case "12":
                // Deserializes the message's third value rather than the whole text; the result is
                // only logged.
                PlayerStructure pStructure = JsonConvert.DeserializeObject<PlayerStructure>(jsonObject[2]);
                Debug.Log(pStructure.id+" has dabbo : "+pStructure.hasDabbo);
                break;
               
        case "13":
                UserDabboData userDabboData = JsonConvert.DeserializeObject<UserDabboData>(chatEvent.getMessage());
                // The raised event always carries true, whatever dabboState the message holds.
                GameDabboData dabboData = new GameDabboData(userDabboData.userId,true);
                GameNetworkMessageDelegate.RaiseOnGameDabboData(dabboData);
                Debug.Log(userDabboData.userId+" has dabbo yah : "+userDabboData.dabboState);
                break;

                
        case "14":
                UserPlayingStateData userPlayingStateData = JsonConvert.DeserializeObject<UserPlayingStateData>(chatEvent.getMessage());
                GameNetworkMessageDelegate.RaiseOnUserPlayingStateDataReceived(userPlayingStateData);
                break;

        case "15":
                GameRunningStateData gameRunningStateData = JsonConvert.DeserializeObject<GameRunningStateData>(chatEvent.getMessage());
                // Every client records whose turn it is; an empty id skips the turn animation.
                GameManager.Instance.currentTurnUserId = gameRunningStateData.turnUserId;
                if(GameManager.Instance.currentTurnUserId != string.Empty)
                {
                    UIManager1.Instance.gameview.DisplayTurnAnimation(GameManager.Instance.currentTurnUserId);
                }
                Debug.Log(GameManager.Instance.currentTurnUserId);
			// A client holding dabbo broadcasts its table amount under code "17", which the case
			// below applies on clients that are not playing.
			if(GameManager.Instance.iam.hasDabbo == true)
			{
				// The amount is sent as a quoted string with a space on each side; float.Parse
				// accepts that surrounding whitespace.
				string sendMe = "{\"messageStateData\":\"17\",\"tableAmount\": \" "+TableInfo.Instance.GameAmount.ToString () + " \" }";
				appwarp.GetInstance().SendChat(sendMe);
			}
                break;

        case "16":
			SideShowRequestData sideShowRequestData = JsonConvert.DeserializeObject<SideShowRequestData> (chatEvent.getMessage());
                // An empty response marks a new side show request; any other value answers one.
                if(sideShowRequestData.response == string.Empty)
                {
                    // Only the requested user sees the side show dialog; the sender must be in
                    // joinedPlayers or the name lookup throws.
                    if(sideShowRequestData.requestUserId.Equals(GameManager.Instance.iam.id))
                    {
				UIManager1.Instance.sideShowView.ShowMessage(GameManager.Instance.joinedPlayers[chatEvent.getSender()].name, chatEvent.getSender(),sideShowRequestData.currentUserId,sideShowRequestData.biteValue);
                    }
			PopupManager.instance.longMessageList.Add(GameManager.Instance.joinedPlayers[chatEvent.getSender()].name+" requested side show");
			// A nonzero amount also shows the sender's chips moving and goes through
			// CheckIsAmountSetToMe.
			if(sideShowRequestData.amount != 0)
			{
				UIManager1.Instance.gameview.DisplayMoneyTransfer(chatEvent.getSender(),sideShowRequestData.amount);
				GameManager.Instance.CheckIsAmountSetToMe(chatEvent.getSender(), sideShowRequestData.amount, false);
			}
                }
                else
                {
                    if(sideShowRequestData.response == "true")
                    {
				PopupManager.instance.longMessageList.Add(GameManager.Instance.GetNameFromId(chatEvent.getSender())+" accepted side show request");
                    }
				else if(sideShowRequestData.response == "false")
                    {
				PopupManager.instance.longMessageList.Add(GameManager.Instance.GetNameFromId(chatEvent.getSender())+" decline side show request");
                    }

				// On the client named by currentUserId, biteValue 1 packs its hand and any other
				// value calls OnChal(0), whether the answer accepted or declined.
				if(sideShowRequestData.currentUserId.Equals(GameManager.Instance.iam.id))
				{
					if(sideShowRequestData.biteValue == 1)
					{
						UIManager1.Instance.controlView.OnPackHand();
					}
					else
					{
						UIManager1.Instance.controlView.OnChal(0);
					}
				}

				// On acceptance, the two players involved each see the other's hand: currentUserId
				// sees the sender's, and the sender sees currentUserId's.
				if(sideShowRequestData.currentUserId.Equals(GameManager.Instance.iam.id) && sideShowRequestData.response == "true")
				{
					UIManager1.Instance.gameview.ShowHandCR(chatEvent.getSender());
				}
				else if(chatEvent.getSender().Equals(GameManager.Instance.iam.id)&& sideShowRequestData.response == "true")
				{
					UIManager1.Instance.gameview.ShowHandCR(sideShowRequestData.currentUserId);
				}
				

				// biteValue picks whose name is announced: 1 names the sender, anything else names
				// currentUserId.
				if(sideShowRequestData.response == "true")
				{
					if(sideShowRequestData.biteValue == 1)
					{
					PopupManager.instance.longMessageList.Add(GameManager.Instance.GetNameFromId(chatEvent.getSender())+" has high card");
					}	
					else
					{
						PopupManager.instance.longMessageList.Add(GameManager.Instance.GetNameFromId(sideShowRequestData.currentUserId)+" has high card");
					}
				}

				// An accepted answer with biteValue 0 makes every client but the sender mark the
				// sender as no longer playing and show it packed.
				if(sideShowRequestData.response == "true" && sideShowRequestData.biteValue == 0)
				{
					if(!chatEvent.getSender().Equals(GameManager.Instance.iam.id))
					{
						GameManager.Instance.UpdateJoinedPlayerIsPlaying(false, chatEvent.getSender());
						UIManager1.Instance.gameview.UpdateSideshowPack(chatEvent.getSender());
					}
				}
                }
                Debug.Log("Side Show Request Received From "+chatEvent.getSender()+" For : "+sideShowRequestData.requestUserId);
                break;
		case "17":
			if(GameManager.Instance.iam.isPlaying == false)
			{
				// Moves GameAmount to the received value by adding the difference: receiving 500
				// with a local 300 adds 200. Clients still playing keep their own amount.
				TableInfo.Instance.IncrementGameAmount(float.Parse(jsonObject [1]) - TableInfo.Instance.GameAmount);
			}
			break;

        case "18":
                GameNetworkMessageDelegate.RaiseOnPotLimitReached();
                break;
		default:
			break;
		}
        
	}

	public void OnGameStateDataReceived(GameStateData gameStateData)
	{
		
	}

    void OnPrivateChatReceived(string sender, string message)
    {
        Debug.Log("Sender : "+sender+" Message : "+message);
        JSONNode jsonObject = JSONNode.Parse(message);
        // Uses the same first-value code scheme as room chat; only "1" is acted on, raising the
        // friend request and calling PlayNotification.
        switch ((string)jsonObject[0])
        {
        case "0":
                
               
            break;

        case "1":
            FriendRequestData friendRequestData = JsonConvert.DeserializeObject<FriendRequestData>(message);
            GameNetworkMessageDelegate.RaiseOnFriendRequestReceived(friendRequestData);
            GameSettings.Instance.PlayNotification();
            break;
       
        }
    }
    #endregion
    #endregion

    #region *** PRIVATE FUNCTIONS ***

    #endregion
}

/// <summary>
/// The game's messages as NetworkMessageManager and the listener decode them.
/// </summary>
public class GameNetworkMessageDelegate
{
	/// <summary>
	/// Each message kind gets a delegate type, a static event and a Raise method that invokes the
	/// event only when it is subscribed, since invoking a null event throws.
	/// </summary>
	public delegate void OnGameStateDataReceived(GameStateData gameStateData);
	public static event OnGameStateDataReceived onGameStateDataReceived;

	public static void RaiseOnGameStateDataReceived(GameStateData gameStateData)
	{
		if (onGameStateDataReceived != null)
		{
			onGameStateDataReceived(gameStateData);
		}
	}

	/// <summary>
	/// Since PlayersHandData holds a dictionary reference, every handler receives the same
	/// dictionary, and a change made by one handler is seen by the rest.
	/// </summary>
	public delegate void OnGameHandsDataReceived(PlayersHandData playersHandData);
	public static event OnGameHandsDataReceived onGameHandsDataReceived;

	public static void RaiseOnGameHandsDataReceived(PlayersHandData playersHandData)
	{
		if (onGameHandsDataReceived != null)
		{
			onGameHandsDataReceived(playersHandData);
		}
	}

	/// <summary>
	/// Each handler receives its own copy of the MoveData value, so changing a field in one handler
	/// does not change what the next handler sees.
	/// </summary>
	public delegate void OnGameMoveDataReceived(MoveData moveData);
	public static event OnGameMoveDataReceived onGameMoveDataReceived;

	public static void RaiseOnGameMoveDataReceived(MoveData moveData)
	{
		if (onGameMoveDataReceived != null)
		{
			onGameMoveDataReceived(moveData);
		}
	}

	/// <summary>
	/// Chat and gift events pass the sender as a second argument beside the payload, because
	/// ChatData and GiftData hold no sender field.
	/// </summary>
	public delegate void OnChatMessageReceived(ChatData chatData, string sender);
	public static event OnChatMessageReceived onChatMessageReceived;

	/// <summary>
	/// This raiser is named RaiseChatMessageReceived, without the On used by the others.
	/// </summary>
	public static void RaiseChatMessageReceived(ChatData chatData, string sender)
	{
		if (onChatMessageReceived != null)
		{
			onChatMessageReceived(chatData, sender);
		}
	}

	public delegate void OnGiftReceived(GiftData giftData, string sender);
	public static event OnGiftReceived onGiftReceived;

	public static void RaiseOnGiftReceived(GiftData giftData, string sender)
	{
		if (onGiftReceived != null)
		{
			onGiftReceived(giftData, sender);
		}
	}

	public delegate void OnGameResultDataReceived(GameResultData gameResultData);
	public static event OnGameResultDataReceived onGameResultDataReceived;

	public static void RaiseOnGameResultDataReceived(GameResultData gameResultData)
	{
		if (onGameResultDataReceived != null)
		{
			onGameResultDataReceived(gameResultData);
		}
	}

	/// <summary>
	/// Dabbo data brings the user id and the canIStartGame flag together in one struct.
	/// </summary>
	public delegate void OnGameDabboData(GameDabboData gameDabboData);
	public static event OnGameDabboData onGameDabboData;

	public static void RaiseOnGameDabboData(GameDabboData gameDabboData)
	{
		if (onGameDabboData != null)
		{
			onGameDabboData(gameDabboData);
		}
	}

	/// <summary>
	/// Stand-up data tells handlers who left, along with the isOnNextRound flag, which defaults to
	/// false.
	/// </summary>
	public delegate void OnGameStandUpDataReceived(GameStandUpData gameStandUpData);
	public static event OnGameStandUpDataReceived onGameStandUpDataReceived;

	public static void RaiseOnGameStandUpDataReceived(GameStandUpData gameStandUpData)
	{
		if (onGameStandUpDataReceived != null)
		{
			onGameStandUpDataReceived(gameStandUpData);
		}
	}

	public delegate void OnChangeDealer(DealerData dealerData);
	public static event OnChangeDealer onChangeDealer;

	public static void RaiseOnChangeDealer(DealerData dealerData)
	{
		if (onChangeDealer != null)
		{
			onChangeDealer(dealerData);
		}
	}

	/// <summary>
	/// The tip event also takes a sender argument, on top of the Sender field inside TipData.
	/// </summary>
	public delegate void OnTipData(TipData tipData, string sender);
	public static event OnTipData onTipData;

	public static void RaiseOnTip(TipData tipData, string sender)
	{
		if (onTipData != null)
		{
			onTipData(tipData, sender);
		}
	}

	/// <summary>
	/// User state arrives with a separate user id, since UserStateData holds only the numbers.
	/// </summary>
	public delegate void OnUserStateDataReceive(UserStateData userStateData, string userId);
	public static event OnUserStateDataReceive onUserStateDataReceive;

	public static void RaiseOnUserStateDataReceived(UserStateData userStateData, string userId)
	{
		if (onUserStateDataReceive != null)
		{
			onUserStateDataReceive(userStateData, userId);
		}
	}

	/// <summary>
	/// Playing state needs no extra argument, because UserPlayingStateData carries its own userId.
	/// </summary>
	public delegate void OnUserPlayingStateDataReceive(UserPlayingStateData userPlayingStateData);
	public static event OnUserPlayingStateDataReceive onUserPlayingStateDataReceive;

	public static void RaiseOnUserPlayingStateDataReceived(UserPlayingStateData userPlayingStateData)
	{
		if (onUserPlayingStateDataReceive != null)
		{
			onUserPlayingStateDataReceive(userPlayingStateData);
		}
	}

	/// <summary>
	/// FriendRequestData is the one payload here tagged with GamePrivateMessageState rather than
	/// GameMessageState.
	/// </summary>
	public delegate void OnFriendRequestReceived(FriendRequestData friendRequestData);
	public static event OnFriendRequestReceived onFriendRequestReceived;

	public static void RaiseOnFriendRequestReceived(FriendRequestData friendRequestData)
	{
		if (onFriendRequestReceived != null)
		{
			onFriendRequestReceived(friendRequestData);
		}
	}

	/// <summary>
	/// The pot-limit event passes no data, so handlers learn only that the limit was reached.
	/// </summary>
	public delegate void OnPotLimitReach();
	public static event OnPotLimitReach onPotLimitReach;

	public static void RaiseOnPotLimitReached()
	{
		if (onPotLimitReach != null)
		{
			onPotLimitReach();
		}
	}
}

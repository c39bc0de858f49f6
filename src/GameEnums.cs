/// <summary>
/// First field of every room chat message; serialized as its number, which
/// NetworkMessageManager.OnChatReceived switches on.
/// </summary>
public enum GameMessageState
{
	GameSateData = 0,
	PlayersHandData = 1,
	MoveData = 2,
	ChatData = 3,
	GiftData = 4,
	ResultData = 5,
	DabboData = 6,
	StandUpData = 7,
	ChangeDealer = 8,
	TipData = 9,
	UserStateData = 10,
	ChipsSendData = 11
}

/// <summary>
/// First field of a private chat message.
/// </summary>
public enum GamePrivateMessageState
{
	FriendRequest = 1
}

/// <summary>
/// AppWarp's result codes as the listeners read them; a successful connect reports 0.
/// </summary>
public enum GameNetworkConnectionState
{
	SUCCESS = 0,
	CONNECTED = 0
}

public enum GameErrorType
{
	NETWORK,
	LOBBY,
	ROOM,
	SUBSCRIBEROOM
}

public enum GiftType
{
	FLAG,
	CLOTH,
	DRINK,
	FLOWER,
	FOOD,
	SMILEY
}

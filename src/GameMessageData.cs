/*
 * Defines the payloads of the game's network messages as small structs, one per message kind. Each
 * constructor stamps messageState so a receiver can tell the kinds apart: most use
 * GameMessageState, FriendRequestData uses GamePrivateMessageState, and a few later structs use
 * fixed string tags instead. The earlier structs wrap private fields in get/set properties, while
 * the later ones expose public fields. All are value types, so passing one to an event hands over
 * a copy, although a reference member such as the hands dictionary is shared rather than
 * duplicated.
 */
using UnityEngine;
using System.Collections.Generic;

public struct GameStateData
{
    GameMessageState _messageState;
    bool _isStart;
    int _gameStartThreshold;

    /// <summary>
    /// The : this() call zero-fills every field first, which C# requires before the body can assign
    /// through the messageState property; gameStartThreshold is 0 when omitted.
    /// </summary>
    public GameStateData(bool isStart, int gameStartThreshold = 0) : this()
    {
        messageState = GameMessageState.GameSateData;
        _isStart = isStart;
        _gameStartThreshold = gameStartThreshold;
    }

    /// <summary>
    /// Every property here is a plain get/set over its field, so setting one on a copy, such as a
    /// struct read out of a list, changes only that copy.
    /// </summary>
    public GameMessageState messageState
    {
        get { return _messageState; }
        set { _messageState = value; }
    }

    public bool isStart
    {
        get { return _isStart; }
        set { _isStart = value; }
    }
    public int gameStartThreshold
    {
        get { return _gameStartThreshold; }
        set { _gameStartThreshold = value; }
    }
}

/// <summary>
/// Unlike several others, MoveData has no : this(), so its constructor must assign all nine fields
/// directly, as it does.
/// </summary>
public struct MoveData
{

    GameMessageState _messageState;
    string _playerId, _nextPlayerId;
    /// <summary>
    /// The chaal token is a float, so a move can carry a fractional amount.
    /// </summary>
    float _chaalToken;
    bool _isBlind, _isPack, _isTimeExpired;
    bool _isShow, _isDummyMove;
    bool _isSlideShow;

    /// <summary>
    /// isDummyMove and isSlideShow default to false, so a plain move passes only the first seven
    /// arguments. A new MoveData() or default(MoveData) skips this constructor and leaves
    /// messageState at the enum's zero value instead of MoveData.
    /// </summary>
    public MoveData(string playerId, string nextPlayerId, float chaalToken, bool isBlind, bool isPacked, bool isTimeExpired, bool isShow, bool isDummyMove=false, bool isSlideShow = false)
    {
        _playerId = playerId;
        _nextPlayerId = nextPlayerId;
        _chaalToken = chaalToken;
        _isBlind = isBlind;
        _isPack = isPacked;
        _isTimeExpired = isTimeExpired;
        _isShow = isShow;
        _isDummyMove = isDummyMove;
        _isSlideShow = isSlideShow;
        _messageState = GameMessageState.MoveData;
    }

    public GameMessageState messageState
    {
        get { return _messageState; }
        set { _messageState = value; }
    }

    public string playerId
    {
        get { return _playerId; }
        set { _playerId = value; }
    }

    public string nextPlayerId
    {
        get { return _nextPlayerId; }
        set { _nextPlayerId = value; }
    }

    public float chaalToken
    {
        get { return _chaalToken; }
        set { _chaalToken = value; }
    }

    public bool isBlind
    {
        get { return _isBlind; }
        set { _isBlind = value; }
    }
    public bool isPack
    {
        get { return _isPack; }
        set { _isPack = value; }
    }

    public bool isTimeExpired
    {
        get { return _isTimeExpired; }
        set { _isTimeExpired = value; }
    }

    public bool isShow
    {
        get { return _isShow; }
        set { _isShow = value; }
    }

    public bool isDummyMove
    {
        get { return _isDummyMove; }
        set { _isDummyMove = value; }
    }

    public bool isSlideShow
    {
        get { return _isSlideShow; }
        set { _isSlideShow = value; }
    }
}


public struct PlayersHandData
{
    GameMessageState _messageState;
    /// <summary>
    /// Hands are keyed by player id, with a list of ints per player; copying the struct copies only
    /// the dictionary reference, so every copy sees the same hands.
    /// </summary>
    Dictionary<string, List<int>> _playarsHands;

    /// <summary>
    /// One parameter shares its field's name, so this. is needed to reach _messageState; the other,
    /// _playersHands, differs by one letter from the field _playarsHands and needs no prefix.
    /// </summary>
    public PlayersHandData(GameMessageState _messageState, Dictionary<string, List<int>> _playersHands)
    {
        _playarsHands = _playersHands;
        this._messageState = _messageState;
    }

    public GameMessageState messageState
    {
        get { return _messageState; }
        set { _messageState = value; }
    }

    public Dictionary<string, List<int>> playerHands
    {
        get { return _playarsHands; }
        set { _playarsHands = value; }
    }
}

public struct ChatData
{
    GameMessageState _messageState;
    bool _isPrivateChat;
    string _chatMessage, _receiverUserID;

    /// <summary>
    /// Here the caller chooses the message state instead of the constructor fixing it, and the
    /// argument order puts receiverUserID before the message text.
    /// </summary>
    public ChatData(GameMessageState _messageState, bool isPrivateChat, string receiverUserID, string message)
    {
        this._messageState = _messageState;
        _isPrivateChat = isPrivateChat;
        _chatMessage = message;
        _receiverUserID = receiverUserID;
    }

    public GameMessageState messageState
    {
        get { return _messageState; }
        set { _messageState = value; }
    }

    public bool isPrivateChat
    {
        get { return _isPrivateChat; }
        set { _isPrivateChat = value; }
    }

    public string chatMessage
    {
        get { return _chatMessage; }
        set { _chatMessage = value; }
    }

    public string receiverUserID
    {
        get { return _receiverUserID;}
        set { _receiverUserID = value; }
    }
}

public struct GiftData
{
    private GameMessageState _messageState;
    private bool _isPrivateGift;
    private int _giftId;
    private GiftType _giftType;
    private string _recieverId;

    /// <summary>
    /// GameScene gives each gift tab ids 0 to 4, so an id picks out a gift only together with
    /// giftType.
    /// </summary>
    public GiftData(bool isPrivateGift, string receiverUserID, GiftType giftType, int giftID)
    {
        _messageState = GameMessageState.GiftData;
        _giftId = giftID;
        _recieverId = receiverUserID;
        _isPrivateGift = isPrivateGift;
        _giftType = giftType;
    }

    public GameMessageState messageState
    {
        get
        {
            return _messageState;
        }
        set
        {
            _messageState = value;
        }
    }

    public bool isPrivateGift
    {
        get
        {
            return _isPrivateGift;
        }
        set
        {
            _isPrivateGift = value;
        }
    }

    public int giftId
    {
        get
        {
            return _giftId;
        }
        set
        {
            _giftId = value;
        }
    }

    public GiftType giftType
    {
        get
        {
            return _giftType;
        }
        set
        {
            _giftType = value;
        }
    }

    public string recieverId
    {
        get
        {
            return _recieverId;
        }
        set
        {
            _recieverId = value;
        }
    }
}

public struct DealerData
{
    GameMessageState _messageState;
    int _dealerID;
    string _changer;

    /// <summary>
    /// The second argument becomes Changer, and messageState is always ChangeDealer.
    /// </summary>
    public DealerData(int dealerID, string chager)
    {
        _messageState = GameMessageState.ChangeDealer;
        _dealerID = dealerID;
        _changer = chager;
    }

    public GameMessageState messageState
    {
        get { return _messageState; }
        set { _messageState = value; }
    }

    public int dealerID
    {
        get { return _dealerID; }
        set { _dealerID = value; }
    }

    public string Changer
    {
        get { return _changer; }
        set { _changer = value; }
    }
}

public struct ChipsSendData
{
    GameMessageState _messageState;
    /// <summary>
    /// The amount is a float, like the chaal token in MoveData.
    /// </summary>
    float _amount;
    string _sender, _receiver;

    /// <summary>
    /// The arguments run sender, then receiver, then amount; : this() is needed because
    /// messageState is set through its property.
    /// </summary>
    public ChipsSendData(string senderName, string receiver, float amount) : this()
    {
        messageState = GameMessageState.ChipsSendData;
        _amount = amount;
        _sender = senderName;
        _receiver = receiver;
    }


    public GameMessageState messageState
    {
        get { return _messageState; }
        set { _messageState = value; }
    }

    public float amount
    {
        get { return _amount; }
        set { _amount = value; }
    }

    public string sender
    {
        get { return _sender; }
        set { _sender = value; }
    }

    public string receiver
    {
        get { return _receiver; }
        set { _receiver = value; }
    }
}

public struct TipData
{
    GameMessageState _messageState;
    float _tip;
    string _sender;

    /// <summary>
    /// messageState is fixed to TipData, and all three fields are assigned directly.
    /// </summary>
    public TipData(float tip, string sender)
    {
        _messageState = GameMessageState.TipData;
        _tip = tip;
        _sender = sender;
    }

    public GameMessageState messageState
    {
        get { return _messageState; }
        set { _messageState = value; }
    }

    public float Tip
    {
        get { return _tip; }
        set { _tip = value; }
    }

    public string Sender
    {
        get { return _sender; }
        set { _sender = value; }
    }
}

public struct GameResultData
{
    GameMessageState _messageState;
    string _winnerId;
    string _handStatus;
    /// <summary>
    /// The : this() call lets the body assign handStatus through its property once the struct is
    /// zero-filled.
    /// </summary>
    public GameResultData(string winnerId, string handStatus) : this()
    {
        _winnerId = winnerId;
        _messageState = GameMessageState.ResultData;
        this.handStatus = handStatus;
    }

    public GameMessageState messageState
    {
        get { return _messageState; }
        set { _messageState = value; }
    }

    public string winnerId
    {
        get { return _winnerId; }
        set { _winnerId = value; }
    }

    public string handStatus
    {
        get { return _handStatus; }
        set { _handStatus = value; }
    }
}

public struct GameDabboData
{
    private GameMessageState _messageState;
    private string _dabboUserId;
    private bool _canIStartGame;

    /// <summary>
    /// canIStartGame defaults to true, so a caller passing only the user id gets true. The body
    /// assigns through the dabbboUserId and canIStartGame properties, which is why : this() is
    /// needed.
    /// </summary>
    public GameDabboData(string dabboUserId, bool canIStartGame = true) : this()
    {
        messageState = GameMessageState.DabboData;
        dabbboUserId = dabboUserId;
        this.canIStartGame = canIStartGame;
    }

    public GameMessageState messageState
    {
        get
        {
            return _messageState;
        }
        set
        {
            _messageState = value;
        }
    }

    public string dabbboUserId
    {
        get
        {
            return _dabboUserId;
        }
        set
        {
            _dabboUserId = value;
        }
    }

    public bool canIStartGame
    {
        get
        {
            return _canIStartGame;
        }
        set
        {
            _canIStartGame = value;
        }
    }
}

public struct UserStateData
{
    GameMessageState _messageState;
    /// <summary>
    /// Token counts are floats while hand counts are ints.
    /// </summary>
    float _tokenHave, _tokenSpent;
    int _handsPlayed, _handsWon;

    /// <summary>
    /// The arguments run amountHave, tokenSpent, handsWon, hansPlayed, so handsWon comes before
    /// handsPlayed: new UserStateData(100, 20, 3, 10) stores 3 hands won out of 10 played, with 100
    /// tokens held and 20 spent.
    /// </summary>
    public UserStateData(float amountHave, float tokenSpent, int handsWon, int hansPlayed) : this()
    {
        messageState = GameMessageState.UserStateData;
        _tokenSpent = tokenSpent;
        tokenHave = amountHave;
        _handsWon = handsWon;
        _handsPlayed = hansPlayed;
    }

    public GameMessageState messageState
    {
        get { return _messageState; }
        set { _messageState = value; }
    }

    public float tokenHave
    {
        get { return _tokenHave; }
        set { _tokenHave = value; }
    }

    public float tokenSpent
    {
        get { return _tokenSpent; }
        set { _tokenSpent = value; }
    }

    public int handsPlayed
    {
        get { return _handsPlayed; }
        set { _handsPlayed = value; }
    }

    public int handsWon
    {
        get { return _handsWon; }
        set { _handsWon = value; }
    }
}

public struct UserPlayingStateData
{
    string _messageState;
    string _userId;
    bool _playingStatus;

    /// <summary>
    /// This struct and the ones after it carry messageState as a string, set by the constructor to
    /// a fixed literal rather than a GameMessageState value.
    /// </summary>
    public UserPlayingStateData(string userId, bool playingState)
    {
        _messageState = "14";
        _userId = userId;
        _playingStatus = playingState;
    }

    public string messageState
    {
        get
        {
            return _messageState;
        }
        set
        {
            _messageState = value;
        }
    }

    public string userId
    {
        get
        {
            return _userId;
        }
        set
        {
            _userId = value;
        }
    }

    public bool playingStatus
    {
        get
        {
            return _playingStatus;
        }
        set
        {
            _playingStatus = value;
        }
    }
}

public struct GameStandUpData
{
    GameMessageState _messageState;
    string _leavedUserId;
    bool _isOnNextRound;

    /// <summary>
    /// isOnNextRound defaults to false when only the leaving user's id is passed.
    /// </summary>
    public GameStandUpData(string leavedUserId, bool isOnNextRound = false)
    {
        _messageState = GameMessageState.StandUpData;
        _leavedUserId = leavedUserId;
        _isOnNextRound = isOnNextRound;
    }

    public GameMessageState messageState
    {
        get { return _messageState; }
        set { _messageState = value; }
    }

    public string leavedUserId
    {
        get { return _leavedUserId; }
        set { _leavedUserId = value; }
    }

    public bool isOnNextRound
    {
        get { return _isOnNextRound; }
        set { _isOnNextRound = value; }
    }
}

public struct FriendRequestData
{
    GamePrivateMessageState _messageState;
    string _id;
    string _name;  // the friends name.
    string _senderName; // the name of the person who is sending te request.
    string _roomId;
    /// <summary>
    /// The boot amount is an int here, while the chip and token amounts elsewhere in this file are
    /// floats.
    /// </summary>
    int _bootAmount;
    string _photoLink;

    /// <summary>
    /// The : this() call is needed because senderName is assigned through its property; the message
    /// state is always FriendRequest from GamePrivateMessageState.
    /// </summary>
    public FriendRequestData(string id, string name, string senderName, string roomId, int bootAmount, string photoLink) : this()
    {
        _messageState = GamePrivateMessageState.FriendRequest;
        _id = id;
        _name = name;
        this.senderName = senderName;
        _roomId = roomId;
        _bootAmount = bootAmount;
        _photoLink = photoLink;
    }

    public GamePrivateMessageState messageState
    {
        get { return _messageState; }
        set { _messageState = value; }
    }

    public string id
    {
        get { return _id; }
        set { _id = value; }
    }

    public string name
    {
        get { return _name; }
        set { _name = value; }
    }

    public string senderName
    {
        get { return _senderName; }
        set { _senderName = value; }
    }

    public string roomId
    {
        get { return _roomId; }
        set { _roomId = value; }
    }

    public int bootAmount
    {
        get { return _bootAmount; }
        set { _bootAmount = value; }
    }

    public string photoLink
    {
        get { return _photoLink; }
        set { _photoLink = value; }
    }
}

public struct UserDabboData
{
    /// <summary>
    /// These are public fields with no properties, but the constructor still has to set all three,
    /// as any struct constructor without : this() must.
    /// </summary>
    public string messageState;
    public string userId;
    public bool dabboState;

    public UserDabboData(string userId, bool dabboState)
    {
        messageState = "13";
        this.userId = userId;
        this.dabboState = dabboState;
    }
}

public struct SideShowRequestData
{
    public string messageState;
    public string currentUserId, requestUserId, response;
    public int biteValue;
    public float amount;

    /// <summary>
    /// Takes requestUserId before currentUserId, the reverse of the field declaration order; amount
    /// defaults to 0.
    /// </summary>
    public SideShowRequestData(string requestUserId, string currentUserId, string response, int biteValue, float amount = 0)
    {
        messageState = "16";
        this.requestUserId = requestUserId;
        this.currentUserId = currentUserId;
        this.biteValue = biteValue;
        this.response = response;
        this.amount = amount;
    }
}

public struct PotLimitReachedData
{
    public string messageState;

    /// <summary>
    /// The tag defaults to "18" only when this constructor runs; new PotLimitReachedData() with no
    /// arguments uses the struct's zero value instead, which leaves messageState null.
    /// </summary>
    public PotLimitReachedData(string gameMsgState = "18")
    {
        messageState = gameMsgState;
    }
}

public struct GameRunningStateData
{
    public string messageState;
    public string turnUserId;

    /// <summary>
    /// Carries one user id, turnUserId, alongside its fixed tag.
    /// </summary>
    public GameRunningStateData(string turnUserId)
    {
        messageState = "15";
        this.turnUserId = turnUserId;
    }
}

/*
 * Runs one client's side of a multiplayer card table. It keeps the local player in iam and every
 * seated player in joinedPlayers, keyed by user id, and it writes each change to the local player
 * into both so they stay in step. Messages arrive through the delegates subscribed in OnEnable.
 * Move, state, result and dabbo data flow into turn hand-off, chaal bookkeeping, balance changes
 * and UIManager1 seat and control updates. Outgoing moves and results go through
 * NetworkMessageManager, and player data is published through appwarp. Coroutines poll internet
 * reachability and online friends, and SetIdAndUserName must set iam before anything reads iam.id.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public class GameManager : Singleton<GameManager>
{
    public GameObject tablePrefab;
    /// <summary>
    /// Inspector-assigned sprite and text mesh from the tk2d toolkit; this class holds them but
    /// does not drive them itself.
    /// </summary>
    public tk2dSlicedSprite turnGlowSprite;
    public tk2dTextMesh turnState;
    /// <summary>
    /// Both branches that test this flag make the same gameview calls, except SetJoinedPlayersSit
    /// gets an extra true argument and the invite-friend view is filled when it is set.
    /// </summary>
    public bool isNewUIManager;
    public Sprite[] pictureSprites;
    public string userAmount;
    /// <summary>
    /// Fraction of the pot taken as the dealer share in OnGameResultDataReceived, e.g. 0.05 of a
    /// 1000 pot gives 50.
    /// </summary>
    public float thisTableDealerPercentege;
    public int timerMaxValue = 1;
    public string thisUserVirtualRoomID = string.Empty;
    public List<CustomRoom> thisUserVirtualRooms = new List<CustomRoom>();
    /// <summary>
    /// Passed to WebService.UpdateUserHandWon when the local player wins a round.
    /// </summary>
    public string thisUserDBID = string.Empty;

    /// <summary>
    /// Passed to WebService.UpdateDealerAmount together with the dealer share when the local player
    /// wins.
    /// </summary>
    public string thisTableDealerID = string.Empty;
    public string thisTableDealerName = string.Empty;
    /// <summary>
    /// Set in Awake on the Photon master client, or found by tag in FindMasterPhotonView on other
    /// clients; CallHandsGenerated needs it to be set.
    /// </summary>
    private PhotonView masterPhotonView;
    private bool _isPlaceSelectedInTable;
    private PlayerStructure _iam;
    private bool _amIRoomCreator;
    private int _currentUserTurnPos;
    private bool _isIamJoinedInRoom;
    private bool _isIamTakenSeat;
    private bool _isLoginWithFB;
    private bool _isGameRunning;

    /// <summary>
    /// Starts at "10000" and is only changed through the UserAmount setter.
    /// </summary>
    private string _userAmount = "10000";
    private bool _isConnectionRecovering;
    private bool _isConnectionLost;

    /// <summary>
    /// The setter also writes the value straight into the main view's money label, so UIManager1
    /// must exist before this is assigned.
    /// </summary>
    public string UserAmount
    {
        get
        {
            return _userAmount;
        }
        set
        {
            _userAmount = value;

            UIManager1.Instance.mainView.userMoney.text = string.Empty + value;
        }
    }

    /// <summary>
    /// Read-only and fixed at 20; nothing in this class changes it.
    /// </summary>
    private int _playerMoveTime = 20;

    public int playerMoveTime
    {
        get
        {
            return _playerMoveTime;
        }
    }

    /// <summary>
    /// Read-only and fixed at 6.
    /// </summary>
    private int _maxPlayerPerRoom = 6;
    public int maxPlayerPerRoom
    {
        get
        {
            return _maxPlayerPerRoom;
        }
    }

    public bool isPlaceSelectedInTable
    {
        get
        {
            return _isPlaceSelectedInTable;
        }

        set
        {
            _isPlaceSelectedInTable = value;
        }
    }
    private Dictionary<string, List<int>> playersHand = new Dictionary<string, List<int>>();
    private List<string> _connectedPlayersInThisRoom = new List<string>();
    /// <summary>
    /// The setter swaps the whole list, while SetConnectedPlayersInThisRoom refills the existing
    /// list in place.
    /// </summary>
    public List<string> connectedPlayersInThisRoom
    {
        get
        {
            return _connectedPlayersInThisRoom;
        }

        set
        {
            _connectedPlayersInThisRoom = value;
        }
    }
    public PlayerStructure iam
    {
        get
        {
            return _iam;
        }

        set
        {
            _iam = value;
        }
    }

    public bool amIRoomCreator
    {
        get
        {
            return _amIRoomCreator;
        }

        set
        {
            _amIRoomCreator = value;
        }
    }

    /// <summary>
    /// Absolute seat (playerPosition, not local position) of the player whose turn it is; the turn
    /// methods set it after each hand-off.
    /// </summary>
    public int currentUserTurnPos
    {
        get
        {
            return _currentUserTurnPos;
        }

        set
        {
            _currentUserTurnPos = value;
        }
    }

    public bool isIamJoinedInRoom
    {
        get
        {
            return _isIamJoinedInRoom;
        }

        set
        {
            _isIamJoinedInRoom = value;
        }
    }

    public bool isIamTakenSeat
    {
        get
        {
            return _isIamTakenSeat;
        }

        set
        {
            _isIamTakenSeat = value;
        }
    }

    public bool isLoginWithFB
    {
        get
        {
            return _isLoginWithFB;
        }

        set
        {
            _isLoginWithFB = value;
        }
    }

    /// <summary>
    /// Current stake per move, starting at 80. Moves overwrite it, AquireTurn halves or doubles it
    /// on blind/seen changes, and ResetGameManagerFixtures sets it back to the boot amount.
    /// </summary>
    private float _currentChaalAmount = 80;

    public float currentChaalAmount
    {
        get
        {
            return _currentChaalAmount;
        }

        set
        {
            _currentChaalAmount = value;
        }
    }

    /// <summary>
    /// Tracks currentChaalAmount whenever a chaal or blind move arrives.
    /// </summary>
    private float _minimumChaalAmount = 80;

    public float minimumChaalAmount
    {
        get
        {
            return _minimumChaalAmount;
        }

        set
        {
            _minimumChaalAmount = value;
        }
    }

    public bool isGameRunning
    {
        get
        {
            return _isGameRunning;
        }

        set
        {
            _isGameRunning = value;
        }
    }

    /// <summary>
    /// Default of 10; OnGameStateDataReceived passes the threshold carried in the message, not this
    /// property, to the shuffler.
    /// </summary>
    private int _gameStartThreshold = 10;

    public int gameStartThreshold
    {
        get
        {
            return _gameStartThreshold;
        }

        set
        {
            _gameStartThreshold = value;
        }
    }

    private Dictionary<string, PlayerStructure> _joinedPlayers = new Dictionary<string, PlayerStructure>();
    /// <summary>
    /// Exposes the live dictionary, so callers that change entries through it change this manager's
    /// state directly.
    /// </summary>
    public Dictionary<string, PlayerStructure> joinedPlayers
    {
        get
        {
            return _joinedPlayers;
        }
    }

    /// <summary>
    /// When true, OnDisconnectToNetwork does not start a reconnect.
    /// </summary>
    internal bool isManualyDisconnected;
    /// <summary>
    /// Id of the player who sent the latest move; ShowHiddenView is called with it after pack and
    /// timeout moves.
    /// </summary>
    internal string currentTurnUserId;

    public bool isConnectionRecovering
    {
        get
        {
            return _isConnectionRecovering;
        }

        set
        {
            _isConnectionRecovering = value;
        }
    }

    public bool isConnectionLost
    {
        get
        {
            return _isConnectionLost;
        }

        set
        {
            _isConnectionLost = value;
        }
    }

    /// <summary>
    /// Must be assigned before OpenOrCloseRoom is called; that method writes one key into it and
    /// sends the whole dictionary.
    /// </summary>
    public Dictionary<string, object> myRoomProperties;

    /// <summary>
    /// Keeps the screen awake. When already connected as Photon master, it spawns the table prefab
    /// as a scene object with no instantiation data and keeps its PhotonView; other clients get
    /// masterPhotonView from FindMasterPhotonView instead.
    /// </summary>
    private void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (PhotonNetwork.connected && PhotonNetwork.isMasterClient)
        {
            object[] objectParams=new object[]{};
            GameObject benkerObject = PhotonNetwork.InstantiateSceneObject(tablePrefab.name, transform.position, Quaternion.identity, 0,objectParams);
            masterPhotonView = benkerObject.GetComponent<PhotonView>();
        }
    }

    /// <summary>
    /// CheckInternetConnection is started by name, so it can be stopped with StopCoroutine by name;
    /// RequestOnlineUsers is started from its enumerator.
    /// </summary>
    void Start()
    {
        StartCoroutine("CheckInternetConnection");
        StartCoroutine(RequestOnlineUsers());
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable, so a disabled manager gets no
    /// network or game events.
    /// </summary>
    void OnEnable()
    {
        ZoneRequestDelegate.onGetLiveUserInfoDone += OnGetLiveUserInfoDone;
        GameDelegate.onCardShufflingOver += OnCardShufflingOver;
        ConnectionRequestDelegate.onConnectToNetwork += OnConnectToNetwork;
        ConnectionRequestDelegate.onDisconnectToNetwork += OnDisconnectToNetwork;
        GameNetworkMessageDelegate.onGameStateDataReceived += OnGameStateDataReceived;
        GameDelegate.onTimerOver += OnTimerOver;
        GameNetworkMessageDelegate.onGameMoveDataReceived += OnGameMoveDataReceived;
        GameNetworkMessageDelegate.onGameResultDataReceived += OnGameResultDataReceived;
        GameNetworkMessageDelegate.onGameDabboData += OnGameDabboData;
        GameNetworkMessageDelegate.onGameStandUpDataReceived += OnGameStandUpDataReceived;
        GameNetworkMessageDelegate.onUserStateDataReceive += OnUserStateDataReceive;
        GameNetworkMessageDelegate.onUserPlayingStateDataReceive += OnUserPlayingStateDataReceive;
        GameDelegate.onCollectBootAmount += OnCollectBootAmount; 
        GameDelegate.onleaveTheTable += OnLeaveTheTable;
        ZoneRequestDelegate.onGetAllUserDone += OnGetAllUserDone;
        GameNetworkMessageDelegate.onPotLimitReach += OnPotLimitReach;
    }

    void OnDisable()
    {
        ZoneRequestDelegate.onGetLiveUserInfoDone -= OnGetLiveUserInfoDone;
        GameDelegate.onCardShufflingOver -= OnCardShufflingOver;
        ConnectionRequestDelegate.onConnectToNetwork -= OnConnectToNetwork;
        ConnectionRequestDelegate.onDisconnectToNetwork -= OnDisconnectToNetwork;
        GameNetworkMessageDelegate.onGameStateDataReceived -= OnGameStateDataReceived;
        GameDelegate.onTimerOver -= OnTimerOver;
        GameNetworkMessageDelegate.onGameMoveDataReceived -= OnGameMoveDataReceived;
        GameNetworkMessageDelegate.onGameResultDataReceived -= OnGameResultDataReceived;
        GameNetworkMessageDelegate.onGameDabboData -= OnGameDabboData;
        GameNetworkMessageDelegate.onGameStandUpDataReceived -= OnGameStandUpDataReceived;
        GameNetworkMessageDelegate.onUserPlayingStateDataReceive -= OnUserPlayingStateDataReceive;
        GameDelegate.onCollectBootAmount -= OnCollectBootAmount;
        GameDelegate.onleaveTheTable -= OnLeaveTheTable;
        ZoneRequestDelegate.onGetAllUserDone -= OnGetAllUserDone;
        GameNetworkMessageDelegate.onUserStateDataReceive -= OnUserStateDataReceive;
        GameNetworkMessageDelegate.onPotLimitReach -= OnPotLimitReach;
    }

    /// <summary>
    /// Pressing 9 dumps joinedPlayers through Utility.DebugJoinedPlayers.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            Utility.DebugJoinedPlayers(joinedPlayers);
        }
    }

    /// <summary>
    /// Only a pause while seated in a room matters: the player leaves the room locally and in the
    /// UI. Resuming does nothing here.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if(!GameManager.Instance.isIamJoinedInRoom)
            return;

        if (pauseStatus)
        {
            ActionOnPause();
            UIManager1.Instance.ActionOnPause();
        }
    }

    /// <summary>
    /// The picture string is URI-escaped before it is stored, so spaces and similar characters are
    /// percent-encoded. The other constructor arguments are fixed starting values.
    /// </summary>
    public void SetIdAndUserName(string id, string userName, float amount, bool isPlayingAsGuest, string profilePicture)
    {
        profilePicture = System.Uri.EscapeUriString(profilePicture);

        iam = new PlayerStructure(id, userName, -1, 1, amount, isPlayingAsGuest,profilePicture,string.Empty);
    }

    /// <summary>
    /// Always updates iam. The joinedPlayers entry is updated only if the local player is already
    /// in it, so calling this before being seated is allowed.
    /// </summary>
    public void SetMyRoomId(string roomId)
    {
        PlayerStructure structure = iam;
        structure.roomId = roomId;
        iam = structure;
        if (joinedPlayers.ContainsKey(iam.id))
        {
            structure = joinedPlayers[iam.id];
            structure.roomId = roomId;
            joinedPlayers[iam.id] = structure;
        }
    }
    public void SetMyAmount(float amount)
    {
        PlayerStructure structure = iam;
        structure.totalAmountHave = amount;
        iam = structure;
        if (joinedPlayers.ContainsKey(iam.id))
        {
            structure = joinedPlayers[iam.id];
            structure.totalAmountHave = amount;
            joinedPlayers[iam.id] = structure;
        }
    }

    /// <summary>
    /// The amount is cast to int, which truncates, so 12.9 is stored as 12 in both iam and the
    /// dictionary entry.
    /// </summary>
    public void SetMyBootAmount(float amount)
    {
        PlayerStructure structure = iam;
        structure.bootAmount = (int)amount;
        iam = structure;
        if (joinedPlayers.ContainsKey(iam.id))
        {
            structure = joinedPlayers[iam.id];
            structure.bootAmount = (int)amount;
            joinedPlayers[iam.id] = structure;
        }
    }

    /// <summary>
    /// Unlike the SetMy* methods, this changes nothing at all, not even iam, while the local player
    /// is missing from joinedPlayers.
    /// </summary>
    public void UpdateHands(int value)
    {
        if (joinedPlayers.ContainsKey(iam.id))
        {
            PlayerStructure structure = iam;
            structure.handsPlayed = value;
            iam = structure;
            joinedPlayers[iam.id] = structure;
        }
    }

    public void UpdateTokenSpent(float value)
    {
        if (joinedPlayers.ContainsKey(iam.id))
        {
            PlayerStructure structure = iam;
            structure.tokenSpent = value;
            iam = structure;
            joinedPlayers[iam.id] = structure;
        }
    }

    public void UpdateHandsWon(int value)
    {
        if (joinedPlayers.ContainsKey(iam.id))
        {
            PlayerStructure structure = iam;
            structure.handsWon = value;
            iam = structure;
            joinedPlayers[iam.id] = structure;
        }
    }

    /// <summary>
    /// Uses iam for the local id and joinedPlayers for others. An unknown id, such as a player who
    /// has already left, yields 0.
    /// </summary>
    public float GetUserAmount(string userId)
    {
        if (userId.Equals(iam.id))
        {
            return iam.totalAmountHave;
        }
        else
        {
            if (joinedPlayers.ContainsKey(userId))
            {
                return joinedPlayers[userId].totalAmountHave;
            }
        }

        return 0;
    }

    /// <summary>
    /// Changes only iam. The id is stored as its decimal string, e.g. 3 becomes "3".
    /// </summary>
    public void SetGuestProfilePicture(int pictureID)
    {
        PlayerStructure structure = iam;
        structure.profilePictureID = pictureID.ToString();
        iam = structure;
    }

    /// <summary>
    /// Sends the HandsGenerated RPC through the table's PhotonView to every client, including this
    /// one; masterPhotonView must already be set.
    /// </summary>
    public void CallHandsGenerated(byte[] playersHand)
    {
        masterPhotonView.RPC("HandsGenerated", PhotonTargets.All, playersHand);
    }

    /// <summary>
    /// Clears and refills the existing list, so holders of a reference to
    /// connectedPlayersInThisRoom see the new names.
    /// </summary>
    public void SetConnectedPlayersInThisRoom(string[] players)
    {
        connectedPlayersInThisRoom.Clear();
        foreach (var item in players)
        {
            connectedPlayersInThisRoom.Add(item);
        }
    }

    /// <summary>
    /// Works out the seat relative to the local player. If the local player is seated it uses
    /// iam.playerPosition, otherwise iam.playerLocalPosition. The indexer then adds or replaces the
    /// entry, and CheckForMeUpdate copies the data into iam when the id is the local player's.
    /// </summary>
    public void UpdatePlayerCustomData(string id, PlayerStructure player)
    {
        PlayerStructure structure = player;
        if (joinedPlayers.ContainsKey(iam.id))
        {
            structure.playerLocalPosition = Utility.GetOtherPlayerPositionRelativeToMyPosition(iam.playerPosition, structure.playerPosition);
        }
        else
        {
            structure.playerLocalPosition = Utility.GetOtherPlayerPositionRelativeToMyPosition(iam.playerLocalPosition, structure.playerPosition);
        }

        _joinedPlayers[id] = structure;

        CheckForMeUpdate(id, player);
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if the id is already present, so each player must be
    /// added once. The local player's own entry is stored without a computed local position,
    /// because adding it triggers the full recompute below.
    /// </summary>
    public void AddJoinPlayer(string id, PlayerStructure player)
    {

        PlayerStructure structure = player;

        if (!iam.id.Equals(id))
        {
            if (joinedPlayers.ContainsKey(iam.id))
            {
                structure.playerLocalPosition = Utility.GetOtherPlayerPositionRelativeToMyPosition(iam.playerPosition, structure.playerPosition);
            }
            else
            {
                structure.playerLocalPosition = Utility.GetOtherPlayerPositionRelativeToMyPosition(iam.playerLocalPosition, structure.playerPosition);
            }
        }

        _joinedPlayers.Add(id, structure);

        CheckForMeUpdate(id, structure);

        if (!isNewUIManager)
            UIManager1.Instance.gameview.AddPlayerToSeat(structure, structure.playerLocalPosition);
        else
            UIManager1.Instance.gameview.AddPlayerToSeat(structure, structure.playerLocalPosition);

        // Once the local player is seated, every entry's local position is recomputed relative to
        // the local seat. All seat views are then cleared and rebuilt, since positions taken
        // before that point used the unseated reference.
        if (iam.id.Equals(id))
        {
            UpdateAllJoinedPlayerLocalPositionRelativeToMe(ref _joinedPlayers);
            if (!isNewUIManager)
            {
                UIManager1.Instance.gameview.ClearJoinedPlayersView();
                UIManager1.Instance.gameview.SetJoinedPlayersSit(joinedPlayers);
            }
            else
            {
                UIManager1.Instance.gameview.ClearJoinedPlayersView();
                UIManager1.Instance.gameview.SetJoinedPlayersSit(joinedPlayers, true);
                if (isLoginWithFB)
                    UIManager1.Instance.gameview.SetInviteFriendViewToEmptySit();
            }
        }
    }

    /// <summary>
    /// The id must be present, because the indexer throws otherwise. The seat view is removed
    /// first, while the entry still holds its local position. If only one playing player is left
    /// afterwards, the running game is stopped.
    /// </summary>
    public void RemoveJoinedPlayer(string id)
    {
        if (!isNewUIManager)
            UIManager1.Instance.gameview.RemovePlayerFromSit(joinedPlayers[id].playerLocalPosition);
        else
            UIManager1.Instance.gameview.RemovePlayerFromSit(joinedPlayers[id].playerLocalPosition);

        _joinedPlayers.Remove(id);
        TableInfo.Instance.RemoveHand(id);

        if (GetPlayingUserCount() == 1)
        {
            StopGameWhenUserIsAloneInRoom();
        }
    }

    public PlayerStructure GetJoiedPlayer(string id)
    {
        return new PlayerStructure();
    }
    /// <summary>
    /// Returns the first match in dictionary order, or an empty string when no player holds that
    /// seat. With isLocal the seat is compared against playerLocalPosition, otherwise against
    /// playerPosition.
    /// </summary>
    public string GetPlayerIdBasedOnPosition(int pos, bool isLocal = false)
    {
        string id = string.Empty;
        foreach (var item in joinedPlayers)
        {
            if (isLocal)
            {
                if (item.Value.playerLocalPosition.Equals(pos))
                {
                    id = item.Value.id;
                    break;
                }
            }
            else
            {
                if (item.Value.playerPosition.Equals(pos))
                {
                    id = item.Value.id;
                    break;
                }
            }
        }

        return id;
    }
    /// <summary>
    /// An unknown id yields 0, which cannot be told apart from a player really sitting at position
    /// 0.
    /// </summary>
    public int GetPlayerPositionBasedOnId(string id, bool isLocal = false)
    {
        int pos = 0;
        foreach (var item in joinedPlayers)
        {
            if (item.Value.id.Equals(id))
            {
                if (isLocal)
                {
                    pos = item.Value.playerLocalPosition;
                }
                else
                {
                    pos = item.Value.playerPosition;
                }
                break;
            }
        }

        return pos;
    }

    /// <summary>
    /// Only iam is changed; the joinedPlayers entry keeps its old seat until it is next replaced.
    /// </summary>
    public void SetMySitIndex(int sitIndex)
    {
        PlayerStructure structure = iam;
        structure.playerPosition = sitIndex;
        iam = structure;
    }
    public void SetDabboToMe()
    {
        PlayerStructure structure = iam;
        structure.hasDabbo = true;
        iam = structure;
        if (joinedPlayers.ContainsKey(iam.id))
        {
            structure = joinedPlayers[iam.id];
            structure.hasDabbo = true;
            joinedPlayers[iam.id] = structure;
        }
    }
    /// <summary>
    /// Unlike SetDabboToMe, this reads joinedPlayers[iam.id] without checking, so it throws when
    /// the local player is not seated.
    /// </summary>
    public void ResetDabboToMe()
    {
        PlayerStructure structure = iam;
        structure.hasDabbo = false;
        iam = structure;

        structure = joinedPlayers[iam.id];
        structure.hasDabbo = false;
        joinedPlayers[iam.id] = structure;
    }

    /// <summary>
    /// userId must be in joinedPlayers, or the indexer throws. iam is kept in step when the id is
    /// the local player's.
    /// </summary>
    public void SetOrResetUserDabbo(string userId,bool isSet)
    {
        
        PlayerStructure structure = joinedPlayers[userId];
        structure.hasDabbo = isSet;

        joinedPlayers[userId] = structure;

        if (userId.Equals(iam.id))
        {
            structure = iam;
            structure.hasDabbo = isSet;
            iam = structure;
        }
    }

    /// <summary>
    /// Only sends the requests. Each reply comes back through OnGetLiveUserInfoDone, which adds
    /// that player to the table.
    /// </summary>
    public void GetConnectedPlayersDetails()
    {
        foreach (string p in connectedPlayersInThisRoom)
        {
            GetUserDetail(p);
        }
    }

    /// <summary>
    /// Scans the list from Utility.SortJoinedPlayerBasedOnPosition for the first playing player
    /// after currentUserPos, then wraps to the first playing player from the start. With seats 1, 3
    /// and 5 in that order and all playing, current 3 gives 5 and current 5 wraps to 1. It returns
    /// 0 if nobody is playing.
    /// </summary>
    public int GetNextTurnUserPos(int currentUserPos)
    {
        Dictionary<string, PlayerStructure> sortedJoinedPlayers = Utility.SortJoinedPlayerBasedOnPosition(joinedPlayers);
        List<PlayerStructure> playerList = new List<PlayerStructure>(sortedJoinedPlayers.Values);
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].playerPosition > currentUserPos)
            {
                if (playerList[i].isPlaying)
                {
                    return playerList[i].playerPosition;
                }
            }
        }

        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].isPlaying)
            {
                return playerList[i].playerPosition;
            }
        }

        return 0;
    }

    /// <summary>
    /// Mirrors GetNextTurnUserPos by scanning from the end. With seats 1, 3 and 5 in order, current
    /// 3 gives 1 and current 1 wraps to 5; it returns 0 if nobody is playing.
    /// </summary>
    public int GetPrevTurnUserPos(int currentUserPos)
    {
        Dictionary<string, PlayerStructure> sortedJoinedPlayers = Utility.SortJoinedPlayerBasedOnPosition(joinedPlayers);
        List<PlayerStructure> playerList = new List<PlayerStructure>(sortedJoinedPlayers.Values);
        for (int i = playerList.Count - 1; i >= 0; i--)
        {
            if (playerList[i].playerPosition < currentUserPos)
            {
                if (playerList[i].isPlaying)
                {
                    return playerList[i].playerPosition;
                }
            }
        }

        for (int i = playerList.Count - 1; i >= 0; i--)
        {
            if (playerList[i].isPlaying)
            {
                return playerList[i].playerPosition;
            }
        }

        return 0;
    }

    public bool IsAnyUserAquiredDabbo()
    {
        foreach (var item in joinedPlayers)
        {
            if (item.Value.hasDabbo)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Compares absolute seats (playerPosition), not the local positions shown on screen.
    /// </summary>
    public bool IsThisSeatIsAquired(int seatIndex)
    {
        foreach (var item in _joinedPlayers)
        {
            if (item.Value.playerPosition.Equals(seatIndex))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Acts only in a running game with more than two playing, when the seat holding the turn
    /// belongs to the given id (the parameter holds an id despite its name). It then sends a move
    /// for that id that names the next playing seat's user as the next player.
    /// </summary>
    public void CheckForTransferTurnOnDabboUserLeftWhoHasTurn(string userName)
    {
        if (isGameRunning && GetPlayingUserCount() > 2 && GetPlayerIdBasedOnPosition(currentUserTurnPos).Equals(userName))
            NetworkMessageManager.Instance.SendGameMoveData(new MoveData(userName, GetPlayerIdBasedOnPosition(GetNextTurnUserPos(currentUserTurnPos)), 0, false, false, false, false, true));
    }

    /// <summary>
    /// Empties the table, hands and hidden view, marks the local player as not playing and without
    /// the dabbo, and publishes iam as appwarp custom user data so others see the reset.
    /// </summary>
    public void ResetAllGameFixtures()
    {
        joinedPlayers.Clear();
        TableInfo.Instance.ClearAllHands();
        UIManager1.Instance.ClearHiddenView();
        UIManager1.Instance.controlView.HideView();
        PlayerStructure structure = iam;
        structure.hasDabbo = false;
        structure.isPlaying = false;
        iam = structure;
        appwarp.GetInstance().SetCustomUserData(GameManager.Instance.iam.id, Utility.ParsePlayerStructureToJson(GameManager.Instance.iam));
    }
    /// <summary>
    /// Order matters here. ResetDabboToMe and the seat removal both need the local entry to still
    /// exist, and they run before it is removed. Once the entry is gone, UpdatePlayerCustomData
    /// positions the others from iam.playerLocalPosition, and it walks a copy of the keys because
    /// each call writes back into joinedPlayers.
    /// </summary>
    public void StandUpMeFromThisRoom()
    {
        ResetDabboToMe();
        UpdateJoinedPlayerIsPlaying(false, iam.id);
        appwarp.GetInstance().SetCustomUserData(GameManager.Instance.iam.id, Utility.ParsePlayerStructureToJson(GameManager.Instance.iam));
        UIManager1.Instance.gameview.RemovePlayerFromSit(joinedPlayers[iam.id].playerLocalPosition);
        _joinedPlayers.Remove(iam.id);
        foreach (string id in new List<string>(joinedPlayers.Keys)) UpdatePlayerCustomData(id, joinedPlayers[id]);
        TableInfo.Instance.RemoveHand(iam.id);
        UIManager1.Instance.gameview.ClearJoinedPlayersView();
        UIManager1.Instance.gameview.SetJoinedPlayersSit(joinedPlayers, false);
    }

    public void EnableEmptySitOnStandUp()
    {
        UIManager1.Instance.gameview.EmptyJoinedPlayersView();
    }

    /// <summary>
    /// True only when this player's local position is the second-smallest among all seated players.
    /// With local positions 0, 2 and 4, a player at 2 passes. It needs at least two players, and
    /// userName must be a key in joinedPlayers.
    /// </summary>
    public bool CanUpdateDaboo(string userName)
    {
        List<int> localPositions = new List<int>();

        foreach (var item in joinedPlayers)
        {
            localPositions.Add(item.Value.playerLocalPosition);
        }

        localPositions.Sort();
        if (localPositions.Count > 1 && localPositions[1] == joinedPlayers[userName].playerLocalPosition)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when the dabbo holder (or iam when nobody holds it) has the largest local position. An
    /// empty joinedPlayers makes the index -1 and throws.
    /// </summary>
    public bool CanISetDaboo()
    {
        List<int> localPositions = new List<int>();

        foreach (var item in joinedPlayers)
        {
            localPositions.Add(item.Value.playerLocalPosition);
        }

        localPositions.Sort();
        if (localPositions[localPositions.Count - 1] == GetDabooPlayer().playerLocalPosition)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Falls back to iam when no seated player has the dabbo, so callers cannot tell that case
    /// apart from the local player holding it.
    /// </summary>
    public PlayerStructure GetDabooPlayer()
    {
        foreach (var item in joinedPlayers)
        {
            if (item.Value.hasDabbo)
            {
                return item.Value;
            }
        }

        return iam;
    }

    /// <summary>
    /// Copies only id, name, seat, amount, dabbo flag and picture into iam. isPlaying,
    /// playerLocalPosition and the hand and token counters in iam are left as they were.
    /// </summary>
    private void CheckForMeUpdate(string userId, PlayerStructure player)
    {
        if (userId.Equals(iam.id))
        {
            PlayerStructure structure = iam;
            structure.id = player.id;
            structure.name = player.name;
            structure.playerPosition = player.playerPosition;
            structure.totalAmountHave = player.totalAmountHave;
            structure.hasDabbo = player.hasDabbo;
            structure.profilePictureID = player.profilePictureID;

            iam = structure;
        }
    }

    /// <summary>
    /// Starts an asynchronous request; the reply arrives through OnGetLiveUserInfoDone.
    /// </summary>
    private void GetUserDetail(string userName)
    {
        appwarp.GetInstance().GetLiveUserInfo(userName);
    }

    public int GetPlayingUserCount()
    {
        int count = 0;

        foreach (var item in joinedPlayers)
        {
            if (item.Value.isPlaying)
            {
                count++;
            }
        }

        return count;
    }

    public bool GetIsPlaying(string userId)
    {
        if (joinedPlayers.ContainsKey(userId))
            return joinedPlayers[userId].isPlaying;

        return false;
    }

    /// <summary>
    /// Every entry, including the local one, gets a local position computed from
    /// iam.playerPosition. The keys are copied first because the loop writes back into the
    /// dictionary.
    /// </summary>
    private void UpdateAllJoinedPlayerLocalPositionRelativeToMe(ref Dictionary<string, PlayerStructure> players)
    {
        List<string> keys = new List<string>(players.Keys);
        foreach (string item in keys)
        {
            PlayerStructure structure = players[item];
            structure.playerLocalPosition = Utility.GetOtherPlayerPositionRelativeToMyPosition(iam.playerPosition, structure.playerPosition);
            players[item] = structure;
            CheckForMeUpdate(item, structure);
        }
    }

    /// <summary>
    /// An empty userId sets the flag on every seated player and on iam. For a single id, the call
    /// is ignored when it names the local player who has not joined the room. Otherwise the id must
    /// be a key in joinedPlayers, or the indexer throws.
    /// </summary>
    public void UpdateJoinedPlayerIsPlaying(bool isPlaying, string userId = "")
    {
        if (userId.Equals(string.Empty))
        {
            List<string> keys = new List<string>(joinedPlayers.Keys);
            foreach (string item in keys)
            {
                PlayerStructure structure = joinedPlayers[item];
                structure.isPlaying = isPlaying;
                joinedPlayers[item] = structure;

                if (item.Equals(iam.id))
                {
                    structure = iam;
                    structure.isPlaying = isPlaying;
                    iam = structure;
                }
            }
        }
        else
        {

            if (!isIamJoinedInRoom)
            {
                if (userId == iam.id)
                {
                    return;
                }
            }

            PlayerStructure structure = joinedPlayers[userId];
            structure.isPlaying = isPlaying;

            joinedPlayers[userId] = structure;
            if (userId.Equals(iam.id))
            {
                structure = iam;
                structure.isPlaying = isPlaying;
                iam = structure;
            }

        }
    }

    /// <summary>
    /// Returns a changed copy of player without storing it in joinedPlayers, and updates iam as
    /// well when the player is the local one.
    /// </summary>
    private PlayerStructure UpdateJoinedPlayerIsPlaying(PlayerStructure player, bool isPlaying)
    {
        PlayerStructure structure = player;
        structure.isPlaying = isPlaying;

        if (player.id.Equals(iam.id))
        {
            PlayerStructure me = iam;
            me.isPlaying = isPlaying;
            iam = me;
        }

        return structure;
    }

    /// <summary>
    /// Moves the turn to the next playing seat. With exactly two playing, all buttons stay visible;
    /// with more, the show button is hidden. The timer is then restarted for the new player and
    /// currentUserTurnPos moves to that seat.
    /// </summary>
    private void AquireNextTurnPosition()
    {
        int newPosition = GetNextTurnUserPos(currentUserTurnPos);
        PlayerStructure player = joinedPlayers[GetPlayerIdBasedOnPosition(newPosition)];
        UIManager1.Instance.gameview.AddTurnAnimationToSeat(player.playerLocalPosition);
        if (player.id.Equals(iam.id))
        {
            if (GetPlayingUserCount() == 2)
            {
                UIManager1.Instance.controlView.ShowAllButtons();
            }
            else
            {
                UIManager1.Instance.controlView.ShowAllButtons();
                UIManager1.Instance.controlView.SetShowButtonVisibility(false);
            }
            UIManager1.Instance.controlView.ShowView(false);
        }

        UIManager1.Instance.gameview.StopTimer();
        UIManager1.Instance.gameview.StartTimer(player.id);
        currentUserTurnPos = newPosition;
    }

    /// <summary>
    /// Both ids must be seated, because the indexers throw otherwise.
    /// </summary>
    private void AquireTurn(string turnPlayer, string nextTurnPlayer, bool isBlindState = false, bool isChal = false, bool isPackOrTimeEx = false)
    {
        Debug.Log("Bhai Next Turn : " + nextTurnPlayer);
        UIManager1.Instance.gameview.RemoveTurnAnimationToSeat(joinedPlayers[turnPlayer].playerLocalPosition);
        UIManager1.Instance.gameview.AddTurnAnimationToSeat(joinedPlayers[nextTurnPlayer].playerLocalPosition);

        // If the turn lands on the local player who is not playing, a move is sent straight back
        // so the turn passes on.
        if (nextTurnPlayer.Equals(iam.id) && !iam.isPlaying)
            NetworkMessageManager.Instance.SendGameMoveData(new MoveData(iam.id, string.Empty, 0, false, false, false, false, true));
        else if (nextTurnPlayer.Equals(iam.id))
        {
            UIManager1.Instance.controlView.isPreviousUserBlind = isBlindState;

            // Pack and timeout moves leave the chaal alone. Otherwise it is adjusted when blind
            // status differs between the previous player and the local player: 80 becomes 40 if
            // the previous player was seen and the local player is blind, and 80 becomes 160 in
            // the reverse case.
            if (!isPackOrTimeEx)
            {
                if (!isBlindState && UIManager1.Instance.controlView.isBlind)
                {
                    currentChaalAmount = currentChaalAmount / 2f;
                }
                else if (isBlindState && !UIManager1.Instance.controlView.isBlind)
                {
                    currentChaalAmount = currentChaalAmount * 2f;
                }
            }

            // With two playing, the view opens with false; with more, the show button is hidden
            // and isChal is passed on to ShowView.
            if (GetPlayingUserCount() == 2)
            {
                UIManager1.Instance.controlView.ShowAllButtons();
                UIManager1.Instance.controlView.ShowView(false);
            }
            else
            {
                UIManager1.Instance.controlView.ShowAllButtons();
                UIManager1.Instance.controlView.SetShowButtonVisibility(false);
                UIManager1.Instance.controlView.ShowView(isChal);
            }
        }

        UIManager1.Instance.gameview.StopTimer();
        UIManager1.Instance.gameview.StartTimer(joinedPlayers[nextTurnPlayer].id);
        // The seat is looked up from the id, so an id not in joinedPlayers leaves the turn at
        // position 0.
        currentUserTurnPos = GetPlayerPositionBasedOnId(nextTurnPlayer);
    }

    /// <summary>
    /// Starts the first turn of a round for the given id, which must be seated. Unlike AquireTurn
    /// it removes no previous highlight and does not change the chaal.
    /// </summary>
    public void AquireFirstTurnFromServer(string userId)
    {
        PlayerStructure player = joinedPlayers[userId];
        UIManager1.Instance.gameview.AddTurnAnimationToSeat(player.playerLocalPosition);
        if (player.id.Equals(iam.id))
        {
            if (GetPlayingUserCount() == 2)
            {
                UIManager1.Instance.controlView.ShowAllButtons();
            }
            else
            {
                UIManager1.Instance.controlView.ShowAllButtons();
                UIManager1.Instance.controlView.SetShowButtonVisibility(false);
            }

            UIManager1.Instance.controlView.ShowView(false);
        }

        UIManager1.Instance.gameview.StopTimer();
        UIManager1.Instance.gameview.StartTimer(player.id);
        currentUserTurnPos = GetPlayerPositionBasedOnId(userId);
    }

    /// <summary>
    /// Tolerates a turnPlayer who is no longer seated by skipping the removal of their highlight.
    /// The chaal is never adjusted here, and an unseated nextTurnPlayer still throws.
    /// </summary>
    private void AquireDummyTurn(string turnPlayer, string nextTurnPlayer)
    {

        if (joinedPlayers.ContainsKey(turnPlayer))
        {
            UIManager1.Instance.gameview.RemoveTurnAnimationToSeat(joinedPlayers[turnPlayer].playerLocalPosition);
        }
        UIManager1.Instance.gameview.AddTurnAnimationToSeat(joinedPlayers[nextTurnPlayer].playerLocalPosition);
        if (nextTurnPlayer.Equals(iam.id) && !iam.isPlaying)
            NetworkMessageManager.Instance.SendGameMoveData(new MoveData(iam.id, string.Empty, 0, false, false, false, false, true));
        else if (nextTurnPlayer.Equals(iam.id))
        {
            if (GetPlayingUserCount() == 2)
            {
                UIManager1.Instance.controlView.ShowAllButtons();
            }
            else
            {
                UIManager1.Instance.controlView.ShowAllButtons();
                UIManager1.Instance.controlView.SetShowButtonVisibility(false);
            }
            UIManager1.Instance.controlView.ShowView(false);
        }

        UIManager1.Instance.gameview.StopTimer();
        UIManager1.Instance.gameview.StartTimer(joinedPlayers[nextTurnPlayer].id);
        currentUserTurnPos = GetPlayerPositionBasedOnId(nextTurnPlayer);
    }

    /// <summary>
    /// Uses TableInfo.GetWinner. On a tie (more than one entry) it reports the first tied player in
    /// key order who is not the local player. Otherwise it reports the only entry, and an empty
    /// result throws on userKeys[0]. Only one result message is sent either way.
    /// </summary>
    private void CheckForWinner()
    {
        GameResultData gameResultData = new GameResultData();
        Dictionary<string, BiteValue> winners = TableInfo.Instance.GetWinner();
        if (winners.Count > 1)
        {
            List<string> userKeys = new List<string>(winners.Keys);
            for (int i = 0; i < userKeys.Count; i++)
            {
                if (!userKeys[i].Equals(iam.id))
                {
                    BiteValue bite = winners[userKeys[i]];
                    gameResultData = new GameResultData(userKeys[i], bite.biteName);
                    NetworkMessageManager.Instance.SendGameResultData(gameResultData);
                    break;
                }
            }
        }
        else
        {
            List<string> userKeys = new List<string>(winners.Keys);
            BiteValue bite = winners[userKeys[0]];
            gameResultData = new GameResultData(userKeys[0], bite.biteName);
            NetworkMessageManager.Instance.SendGameResultData(gameResultData);
        }

        Debug.Log(gameResultData.winnerId + " : " + gameResultData.handStatus);
    }

    /// <summary>
    /// Ends a running game locally. If the pot is non-zero after casting to int (0.5 casts to 0)
    /// and the local player is still playing, the local player sends a result naming itself as
    /// winner. Controls, buttons and shuffler coroutines are then stopped.
    /// </summary>
    void StopGameWhenUserIsAloneInRoom()
    {
        if (isGameRunning)
        {
            GameManager.Instance.isGameRunning = false;
            UIManager1.Instance.gameview.StopTimer();
            if ((int)TableInfo.Instance.GameAmount != 0)
            {
                if (iam.isPlaying)
                {
                    GameResultData gameResultData = new GameResultData(iam.id, string.Empty);
                    NetworkMessageManager.Instance.SendGameResultData(gameResultData);
                }
            }
            UIManager1.Instance.controlView.HideView();
            UIManager1.Instance.controlView.HideAllButtons();
            CardSuffler.Instance.StopAllGameCoroutines();
        }
    }

    /// <summary>
    /// isOpen true writes the string "true" under "isRoomFull" and false writes "false", then sends
    /// all of myRoomProperties for roomId.
    /// </summary>
    public void OpenOrCloseRoom(string roomId, bool isOpen)
    {
        string roomOpenProp = "true";
        if (!isOpen)
        {
            roomOpenProp = "false";
        }

        myRoomProperties["isRoomFull"] = roomOpenProp;
        appwarp.GetInstance().UpdateRoomProps(roomId, myRoomProperties);
    }

    /// <summary>
    /// Called after each result, so the next round's chaal starts from the table's boot amount.
    /// </summary>
    private void ResetGameManagerFixtures()
    {
        currentChaalAmount = TableInfo.Instance.BootAmount;
        UIManager1.Instance.ClearHiddenView();
    }

    /// <summary>
    /// Only acts when the local player has joined and userId is the local player. A negative amount
    /// adds money: -950 raises the balance by 950, and when isAboutPurchase is false it also lowers
    /// tokenSpent by 950. The label updated is the one on playerSits[0].
    /// </summary>
    public void CheckIsAmountSetToMe(string userId, float amount, bool isAboutPurchase = false)
    {
        if (GameManager.Instance.isIamJoinedInRoom)
        {
            if (userId.Equals(iam.id))
            {
                DataManager.instance.UpdateAmount(-amount);
                if (!isAboutPurchase)
                {
                    GameManager.Instance.UpdateTokenSpent(GameManager.Instance.iam.tokenSpent + amount);
                }
                float totalAmount = GetUserAmount(iam.id);
                totalAmount = totalAmount - amount;
                SetMyAmount(totalAmount);
                UIManager1.Instance.gameview.playerSits[0].GetComponent<PlayerSit>().playerAmount.text = "RS. " + (GameManager.Instance.iam.totalAmountHave).ToString();
            }
        }
    }

    private bool isCheckForPackActionIsTaken = false;

    /// <summary>
    /// With exactly two playing, the player who packs is the only one who sends the result, naming
    /// the next playing seat after the local player's as winner. Both the packer and the local
    /// player are then marked as not playing. With more players, the packer drops out and the turn
    /// passes on if more than one player remains.
    /// </summary>
    public void CheckForPack(MoveData moveData, bool isCalledExternal = false)
    {
        if (isCalledExternal)
        {
            isCheckForPackActionIsTaken = true;
        }
        if (GetPlayingUserCount() == 2)
        {
            UIManager1.Instance.gameview.StopTimer();
            if (moveData.playerId.Equals(iam.id))
            {
                GameResultData gameResultData = new GameResultData(GetPlayerIdBasedOnPosition(GetNextTurnUserPos(iam.playerPosition)), string.Empty);
                NetworkMessageManager.Instance.SendGameResultData(gameResultData);
            }
            UpdateJoinedPlayerIsPlaying(false, moveData.playerId);
            UpdateJoinedPlayerIsPlaying(false, iam.id);
        }
        else
        {
            UpdateJoinedPlayerIsPlaying(false, moveData.playerId);
            if (GetPlayingUserCount() > 1)
            {
                AquireTurn(moveData.playerId, moveData.nextPlayerId, false, false, true);
            }
        }
    }

    /// <summary>
    /// Marks the local player as out of the room and not the creator, hides controls, then
    /// unsubscribes from and leaves appwarp's current room id.
    /// </summary>
    public void ActionOnPause()
    {
        GameManager.Instance.isIamJoinedInRoom = false;
        GameManager.Instance.amIRoomCreator = false;

        UIManager1.Instance.controlView.HideView();
        appwarp.GetInstance().UnSubscribeRoom(appwarp.GetInstance().myCurrentRoomId);
        appwarp.GetInstance().LeaveRoom(appwarp.GetInstance().myCurrentRoomId);
    }

    /// <summary>
    /// Returns a FacebookFriend with all-empty fields when the user is not an app-installed friend
    /// or the list is null; OnGetAllUserDone checks the empty id for this case.
    /// </summary>
    private FacebookFriend GetFriendIfItIS(string user)
    {
        if (FacebookManager.Instance.appInstalledFacebookFriends != null)
            foreach (var item in FacebookManager.Instance.appInstalledFacebookFriends)
            {
                if (user.Equals(item.id))
                {
                    return item;
                }
            }

        return new FacebookFriend(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, string.Empty, string.Empty);
    }

    /// <summary>
    /// Only a friend already known in appInFBFriends and marked offline triggers the online popup
    /// and is flipped to online, so repeated polls do not repeat the message.
    /// </summary>
    private void CheckForOnline(FacebookFriend friend)
    {
        if (FacebookManager.Instance.appInFBFriends.ContainsKey(friend.id))
        {
            if (!FacebookManager.Instance.appInFBFriends[friend.id])
            {
                FacebookManager.Instance.appInFBFriends[friend.id] = true;
                PopupManager.instance.messageList.Add(friend.firstName + " " + friend.lastName + " is online");
                return;
            }
        }
    }

    /// <summary>
    /// Friends marked online but missing from users get an offline popup and are flipped to
    /// offline. The keys are copied first because the loop writes back into the dictionary.
    /// </summary>
    private void CheckForOffline(string[] users)
    {
        List<string> keys = new List<string>(FacebookManager.Instance.appInFBFriends.Keys);
        foreach (var item in keys)
        {
            if (FacebookManager.Instance.appInFBFriends[item] && !isUserInList(users, item))
            {
                PopupManager.instance.messageList.Add(GetName(item) + " is offline");

                FacebookManager.Instance.appInFBFriends[item] = false;
            }
        }
    }

    private bool isUserInList(string[] users, string user)
    {
        foreach (var item in users)
        {
            if (item.Equals(user))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Joins first and last name with two spaces; an unknown id yields an empty string.
    /// </summary>
    private string GetName(string id)
    {
        foreach (var item in FacebookManager.Instance.appInstalledFacebookFriends)
        {
            if (item.id.Equals(id))
            {
                return item.firstName + "  " + item.lastName;
            }
        }

        return string.Empty;
    }

    public string GetNameFromId(string id)
    {
        foreach (var item in joinedPlayers)
        {
            if (item.Value.id.Equals(id))
            {
                return item.Value.name;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Every 10 seconds, for as long as this component runs, it asks appwarp for online users.
    /// isLoginWithFB is checked on each pass, so polling follows later changes to the flag.
    /// </summary>
    IEnumerator RequestOnlineUsers()
    {
        while (true)
        {
            if (isLoginWithFB)
                appwarp.GetInstance().GetOnlineUsers();
            yield return new WaitForSeconds(10);
        }
    }

    #region NetworkDelegates

    /// <summary>
    /// A result of 0 is treated as success. Each listed user who is an app-installed friend is
    /// checked for coming online, then the whole list is used to find friends who went offline.
    /// </summary>
    void OnGetAllUserDone(com.shephertz.app42.gaming.multiplayer.client.events.AllUsersEvent userEvent)
    {
        if (userEvent.getResult() == 0)
        {
            foreach (string item in userEvent.getUserNames())
            {
                FacebookFriend friend = GetFriendIfItIS(item);

                if (!friend.id.Equals(string.Empty))
                {
                    CheckForOnline(friend);
                }
            }
            CheckForOffline(userEvent.getUserNames());
        }
    }

    /// <summary>
    /// Only the dabbo holder, or the local player when nobody holds it, decides the winner, so one
    /// result is sent. Every client stops the timer and reveals the hands.
    /// </summary>
    void OnPotLimitReach()
    {
        Debug.Log("Yeah ------------------ Reach");
        if (GetDabooPlayer().id.Equals(iam.id))
        {
            CheckForWinner();
        }
        UIManager1.Instance.gameview.StopTimer();
        UIManager1.Instance.gameview.CallShowHands();
    }

    /// <summary>
    /// The player is parsed from the custom user data JSON. Once the local player is in the room,
    /// arrivals during a running game are marked not playing and all others playing. Before
    /// joining, only the local player is marked not playing. Receiving the same user twice throws
    /// in AddJoinPlayer.
    /// </summary>
    void OnGetLiveUserInfoDone(com.shephertz.app42.gaming.multiplayer.client.events.LiveUserInfoEvent liveUser)
    {
        PlayerStructure player = Utility.ParseJsonToPlayerStructure(com.shephertz.app42.gaming.multiplayer.client.SimpleJSON.JSONNode.Parse(liveUser.getCustomData().ToString()), liveUser.getCustomData().ToString());

        if (isIamJoinedInRoom)
        {
            if (isGameRunning)
            {
                player = UpdateJoinedPlayerIsPlaying(player, false);
            }
            else
            {
                player = UpdateJoinedPlayerIsPlaying(player, true);
            }
        }
        else
        {
            if (player.id.Equals(iam.id))
            {
                player = UpdateJoinedPlayerIsPlaying(player, false);
            }
            else
            {
                player = UpdateJoinedPlayerIsPlaying(player, true);
            }
        }
        AddJoinPlayer(player.id, player);
        // Fires once the seated count equals the number of connected names, e.g. after the third
        // reply for three connected players.
        if (connectedPlayersInThisRoom.Count.Equals(joinedPlayers.Count))
        {
            GameDelegate.RaiseOnAllJoinedUserLiveInfoDone(true);
        }
    }

    void OnCardShufflingOver()
    {
    }

    /// <summary>
    /// On start, all hands are cleared, every seated player is marked as playing, and the turn
    /// position is set to the dabbo holder's seat. Cards are shuffled only when more than one
    /// player is seated. On stop, everyone is marked as not playing.
    /// </summary>
    void OnGameStateDataReceived(GameStateData gameStateData)
    {
        if (gameStateData.isStart)
        {
            isGameRunning = true;
            TableInfo.Instance.ClearAllHands();
            UpdateJoinedPlayerIsPlaying(true);
            currentUserTurnPos = GetDabooPlayer().playerPosition;
            if (joinedPlayers.Count > 1)
            {
                CardSuffler.Instance.SuffleCard(gameStateData.gameStartThreshold);
            }
        }
        else if (!gameStateData.isStart)
        {
            isGameRunning = false;
            UpdateJoinedPlayerIsPlaying(false);
        }
    }

    /// <summary>
    /// Only the client whose own timer ran out sends the timeout move, naming the next playing seat
    /// after its own as the next player, so each expiry is sent once.
    /// </summary>
    public void OnTimerOver(string userId)
    {
        if (iam.id.Equals(userId))
        {
            MoveData moveData = new MoveData(iam.id, GetPlayerIdBasedOnPosition(GetNextTurnUserPos(iam.playerPosition)),
                    0, false, false, true, false, false, false);
            NetworkMessageManager.Instance.SendGameMoveData(moveData);

            UIManager1.Instance.controlView.HideView();
            UIManager1.Instance.controlView.HideAllButtons();
        }
    }

    /// <summary>
    /// Each branch matches exactly one of the blind, pack, time-expired, show or dummy flags (none
    /// for a plain chaal). A message with two or more of these flags set matches no branch and is
    /// ignored.
    /// </summary>
    public void OnGameMoveDataReceived(MoveData moveData)
    {
        currentTurnUserId = moveData.playerId;
        if (!moveData.isBlind && !moveData.isPack && !moveData.isTimeExpired && !moveData.isShow && !moveData.isDummyMove)
        {
            // A plain chaal with a zero or negative token keeps the current amount and charges
            // nothing, but still hands over the turn with isChal set.
            if (moveData.chaalToken > 0)
            {
                currentChaalAmount = moveData.chaalToken;
                minimumChaalAmount = currentChaalAmount;
                CheckIsAmountSetToMe(moveData.playerId, currentChaalAmount);
            }
            AquireTurn(moveData.playerId, moveData.nextPlayerId, false, true);
        }
        else if (moveData.isBlind && !moveData.isPack && !moveData.isTimeExpired && !moveData.isShow && !moveData.isDummyMove)
        {
            currentChaalAmount = moveData.chaalToken;
            minimumChaalAmount = currentChaalAmount;
            CheckIsAmountSetToMe(moveData.playerId, currentChaalAmount);
            AquireTurn(moveData.playerId, moveData.nextPlayerId, moveData.isBlind);
        }
        else if (!moveData.isBlind && moveData.isPack && !moveData.isTimeExpired && !moveData.isShow && !moveData.isDummyMove)
        {
            CheckForPack(moveData);
            if (isCheckForPackActionIsTaken)
            {
                isCheckForPackActionIsTaken = false;
            }
            UIManager1.Instance.gameview.ShowHiddenView(currentTurnUserId);
        }
        else if (!moveData.isBlind && !moveData.isPack && moveData.isTimeExpired && !moveData.isShow && !moveData.isDummyMove)
        {
            // Follows the same two-player and multi-player steps as CheckForPack, but starts by
            // hiding the control view.
            UIManager1.Instance.controlView.HideView();

            if (GetPlayingUserCount() == 2)
            {
                    UIManager1.Instance.gameview.StopTimer();
                    if (moveData.playerId.Equals(iam.id))
                    {
                        GameResultData gameResultData = new GameResultData(GetPlayerIdBasedOnPosition(GetNextTurnUserPos(iam.playerPosition)), string.Empty);
                        NetworkMessageManager.Instance.SendGameResultData(gameResultData);
                    }
                    UpdateJoinedPlayerIsPlaying(false, moveData.playerId);
                    UpdateJoinedPlayerIsPlaying(false, iam.id);
            }
            else
            {
             UpdateJoinedPlayerIsPlaying(false, moveData.playerId);
                if (GetPlayingUserCount() > 1)
                {
                    AquireTurn(moveData.playerId, moveData.nextPlayerId, false, false, true);
                }
            }

            UIManager1.Instance.gameview.ShowHiddenView(currentTurnUserId);
        }
        else if (!moveData.isBlind && !moveData.isPack && !moveData.isTimeExpired && moveData.isShow && !moveData.isDummyMove)
        {
            // The player asking for the show pays one more current chaal. Every client reveals the
            // hands, and only the asking player computes and sends the winner.
            CheckIsAmountSetToMe(moveData.playerId, currentChaalAmount);
            StartCoroutine("ShowText", joinedPlayers[moveData.playerId].name);
            UIManager1.Instance.gameview.StopTimer();
            UIManager1.Instance.gameview.CallShowHands();
            if (moveData.playerId.Equals(iam.id))
            {
                CheckForWinner();
            }
        }
        else if (!moveData.isBlind && !moveData.isPack && !moveData.isTimeExpired && !moveData.isShow && moveData.isDummyMove)
        {
            AquireDummyTurn(moveData.playerId, moveData.nextPlayerId);
        }
    }

    /// <summary>
    /// Started by name, so it can be stopped by name; the message stays up for 5 seconds.
    /// </summary>
    IEnumerator ShowText(string userName)
    {
        CardSuffler.Instance.roundTextView.ShowView();
        CardSuffler.Instance.roundTextMessage.text = userName + " requested to show cards";
        yield return new WaitForSeconds(5);
        CardSuffler.Instance.roundTextView.HideView();
    }

    /// <summary>
    /// Shows the hand status for 2 seconds when there is one, otherwise waits one frame. It then
    /// shows the winner for 3 seconds and ends on the wait message with the pot label reset.
    /// winnerId must still be seated, or the indexer throws.
    /// </summary>
    IEnumerator ShowWinnerAndCardState(string winnerId, string handStatus)
    {
        CardSuffler.Instance.roundTextView.ShowView();
        if (!handStatus.Equals(string.Empty))
        {
            CardSuffler.Instance.roundTextMessage.text = string.Empty + handStatus;
            yield return new WaitForSeconds(2);
        }
        else
        {
            yield return 0;
        }
        CardSuffler.Instance.roundTextMessage.text = joinedPlayers[winnerId].name + " Has Won The Round";
        yield return new WaitForSeconds(3);

        CardSuffler.Instance.roundTextMessage.text = "Wait Until Next Round Start";
        TableInfo.Instance.gameAmountText.text = "Rs. 0";
    }

    void OnGameResultDataReceived(GameResultData gameResultData)
    {
        isGameRunning = false;
        StartCoroutine(ShowWinnerAndCardState(gameResultData.winnerId, gameResultData.handStatus));

        // Only the winner's client settles the pot. A pot of 1000 at 0.05 gives a dealer share of
        // 50 and a winner share of 950. Passing -950 to CheckIsAmountSetToMe credits the winner,
        // then the dealer share is sent and recorded for thisTableDealerID.
        if (gameResultData.winnerId.Equals(iam.id))
        {
            long dealerShare = Mathf.RoundToInt(TableInfo.Instance.GameAmount * thisTableDealerPercentege);
            long winnerShare = (long)(TableInfo.Instance.GameAmount - dealerShare);
            Debug.Log(thisTableDealerPercentege + ":" + TableInfo.Instance.GameAmount + ":" + TableInfo.Instance.GameAmount * thisTableDealerPercentege + ":" + winnerShare);
            CheckIsAmountSetToMe(gameResultData.winnerId, (float)-winnerShare);
            WebService.Instance.UpdateUserHandWon(thisUserDBID);
            CardSuffler.Instance.SendDealerMoney(dealerShare);
            WebService.Instance.UpdateDealerAmount(thisTableDealerID, dealerShare);
        }

        GameDelegate.RaiseOnUserWinGame(gameResultData.winnerId);

        // Every client broadcasts its own amount, tokens spent, hands won and hands played as JSON
        // over appwarp chat after each result.
        appwarp.GetInstance().SendChat(JsonConvert.SerializeObject(new UserStateData(GameManager.Instance.iam.totalAmountHave, 
            GameManager.Instance.iam.tokenSpent,GameManager.Instance.iam.handsWon,GameManager.Instance.iam.handsPlayed)));

        ResetGameManagerFixtures();

        SetCrounWinner();
    }

    /// <summary>
    /// Picks the seated player with the lowest tokenSpent. A tie keeps whoever came first in
    /// dictionary order, and an empty table raises an empty id.
    /// </summary>
    void SetCrounWinner()
    {
        string crounUserId = string.Empty;
        foreach (var item in joinedPlayers)
        {
            if (crounUserId.Equals(string.Empty))
            {
                crounUserId = item.Key;
            }
            else
            {
                if (item.Value.tokenSpent < joinedPlayers[crounUserId].tokenSpent)
                    crounUserId = item.Key;
            }
        }
        GameDelegate.RaiseOnCrounView(crounUserId);
        
    }
    /// <summary>
    /// Clears the dabbo flag on everyone before setting it on the named user, so at most one player
    /// holds it. The named id must be seated, or SetOrResetUserDabbo throws.
    /// </summary>
    void OnGameDabboData(GameDabboData gameDabboData)
    {
        List<string> keys = new List<string>(_joinedPlayers.Keys);
        foreach (string item in keys)
        {
            SetOrResetUserDabbo(item, false);
        }

        SetOrResetUserDabbo(gameDabboData.dabbboUserId, true);
    }

    void OnGameStandUpDataReceived(GameStandUpData gameStandUpData)
    {
        Debug.Log("Leave : " + gameStandUpData.leavedUserId);
    }

    /// <summary>
    /// Ignores reports about the local player and about ids that are not seated; others have their
    /// amount and counters replaced outright.
    /// </summary>
    void OnUserStateDataReceive(UserStateData userStateData,string userID)
    {
        if (!userID.Equals(iam.id))
        {
            if (joinedPlayers.ContainsKey(userID))
            {
                PlayerStructure player = joinedPlayers[userID];
                player.totalAmountHave = userStateData.tokenHave;
                player.tokenSpent = userStateData.tokenSpent;
                player.handsWon = userStateData.handsWon;
                player.handsPlayed = userStateData.handsPlayed;
                joinedPlayers[userID] = player;
            }
        }
    }

    void OnUserPlayingStateDataReceive(UserPlayingStateData userPlayingStateData)
    {
        UpdateJoinedPlayerIsPlaying(userPlayingStateData.playingStatus, userPlayingStateData.userId);
    }

    /// <summary>
    /// Charges the table's boot amount to the local player; because isAboutPurchase is left false,
    /// it also counts as tokens spent.
    /// </summary>
    public void OnCollectBootAmount()
    {
        CheckIsAmountSetToMe(iam.id, TableInfo.Instance.BootAmount);
    }

    public void OnLeaveTheTable()
    {
        isGameRunning = false;
    }
    #endregion

    #region Network

    /// <summary>
    /// Only hides the progress popup when a recovery is in progress, and clears
    /// isConnectionRecovering so a later ordinary connect does nothing here.
    /// </summary>
    public void OnConnectToNetwork(GameNetworkConnectionState state)
    {
        if (state.Equals(GameNetworkConnectionState.CONNECTED))
        {
            if (isConnectionRecovering)
            {
                Debug.Log("Yes Connected");
                UIManager1.Instance.popupsView.HideProgressPopup();
                isConnectionRecovering = false;
            }
        }
    }

    /// <summary>
    /// Waits 2 seconds, then asks appwarp to connect.
    /// </summary>
    private IEnumerator WaitAndRetry()
    {
        yield return new WaitForSeconds(2);
        appwarp.GetInstance().ConnectToNetwork();
    }

    /// <summary>
    /// Starts the delayed reconnect only when the state passed in equals CONNECTED and
    /// isManualyDisconnected is false.
    /// </summary>
    public void OnDisconnectToNetwork(GameNetworkConnectionState state)
    {
        if (state.Equals(GameNetworkConnectionState.CONNECTED))
        {
            Debug.Log("Yes Disconnected");
            if (!isManualyDisconnected)
            {
                StartCoroutine(ReconnectToNetwork());
            }
        }
    }

    /// <summary>
    /// After a 2 second wait, a non-master client takes the PhotonView from the object tagged
    /// "Table"; this throws if no such object exists yet.
    /// </summary>
    private IEnumerator FindMasterPhotonView()
    {
        yield return new WaitForSeconds(2);
        if (!PhotonNetwork.isMasterClient)
        {
            masterPhotonView = GameObject.FindGameObjectWithTag("Table").GetComponent<PhotonView>();
            Debug.Log(masterPhotonView);
        }
    }

    /// <summary>
    /// Every 2 seconds it checks whether the local player is alone, no game is running and it does
    /// not hold the dabbo; if so it takes the dabbo and publishes iam. Otherwise it starts a fresh
    /// copy of itself by name, so it keeps polling until that state is reached.
    /// </summary>
    private IEnumerator ProcessForCorrectDabbo()
    {
        yield return new WaitForSeconds(2);
        if (!iam.hasDabbo && !isGameRunning && joinedPlayers.Count == 1)
        {
            SetDabboToMe();
            appwarp.GetInstance().SetCustomUserData(GameManager.Instance.iam.id, Utility.ParsePlayerStructureToJson(GameManager.Instance.iam));
        }
        else
        {
            StartCoroutine("ProcessForCorrectDabbo");
        }
    }

    /// <summary>
    /// Checks reachability every second. On loss it shows a waiting popup unless the initial view
    /// is active, and sets both the lost and recovering flags. When LAN or carrier data returns, it
    /// clears the lost flag and disconnects the WarpClient, while recovering stays set until
    /// OnConnectToNetwork reports CONNECTED.
    /// </summary>
    private IEnumerator CheckInternetConnection()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (!isConnectionLost && Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("Ohhhhhh connetion Lost");
                if (!UIManager1.Instance.initialView.gameObject.activeSelf)
                {
                    UIManager1.Instance.popupsView.ShowProgressPopup(Literals.PLEASE_WAIT, "Waiting for connection..");
                }
                isConnectionLost = true;
                isConnectionRecovering = true;
            }
            else if (isConnectionLost)
            {
                if ((Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                {
                    isConnectionLost = false;
                    Debug.Log("Yesssssssssssss Conncetion Done");
                    com.shephertz.app42.gaming.multiplayer.client.WarpClient.GetInstance().Disconnect();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing while the initial view is active; otherwise it waits 15 seconds before asking
    /// appwarp to connect again.
    /// </summary>
    private IEnumerator ReconnectToNetwork()
    {
        if (!UIManager1.Instance.initialView.gameObject.activeSelf)
        {
            Debug.Log("Yes Connecting");

            yield return new WaitForSeconds(15);

            Debug.Log("Yes Connecting WaitOver");

            appwarp.GetInstance().ConnectToNetwork();
        }
    }

    #endregion
}

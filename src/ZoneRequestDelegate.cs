/*
 * Turns the results of zone requests into static events. Room creation arrives as a
 * GameNetworkConnectionState together with the RoomData. User lists, live user info and matched
 * rooms pass the event objects on untouched. Setting custom user data is split into success and
 * failure events. Each Raise method calls its subscribers synchronously and does nothing when none
 * are attached.
 */
using com.shephertz.app42.gaming.multiplayer.client.events;

/// <summary>
/// Zone results of the AppWarp listener: rooms created and matched, users and their data.
/// </summary>
public class ZoneRequestDelegate
{
	public delegate void OnCreateRoomDone(GameNetworkConnectionState state, RoomData roomData);
	public static event OnCreateRoomDone onCreateRoomDone;

	public static void RaiseOnCreateRoomDone(GameNetworkConnectionState state, RoomData roomData)
	{
		if (onCreateRoomDone != null)
		{
			onCreateRoomDone(state, roomData);
		}
	}

	public delegate void OnGetAllUserDone(AllUsersEvent userEvent);
	public static event OnGetAllUserDone onGetAllUserDone;

	public static void RaiseOnGetAllUserDone(AllUsersEvent userEvent)
	{
		if (onGetAllUserDone != null)
		{
			onGetAllUserDone(userEvent);
		}
	}

	public delegate void OnGetLiveUserInfoDone(LiveUserInfoEvent liveUser);
	public static event OnGetLiveUserInfoDone onGetLiveUserInfoDone;

	public static void RaiseOnGetLiveUserInfoDone(LiveUserInfoEvent liveUser)
	{
		if (onGetLiveUserInfoDone != null)
		{
			onGetLiveUserInfoDone(liveUser);
		}
	}

	public delegate void OnGetMatchedRoomsDone(MatchedRoomsEvent matchedRoom);
	public static event OnGetMatchedRoomsDone onGetMatchedRoomsDone;

	public static void RaiseOnGetMatchedRoomsDone(MatchedRoomsEvent matchedRoom)
	{
		if (onGetMatchedRoomsDone != null)
		{
			onGetMatchedRoomsDone(matchedRoom);
		}
	}

	/// <summary>
	/// Success passes the whole LiveUserInfoEvent, so a handler can read back the name and the data
	/// that were stored.
	/// </summary>
	public delegate void OnSetCustomUserDataSuccess(LiveUserInfoEvent liveUserInfo);
	public static event OnSetCustomUserDataSuccess onSetCustomUserDataSuccess;

	public static void RaiseOnSetCustomUserDataSuccess(LiveUserInfoEvent liveUserInfo)
	{
		if (onSetCustomUserDataSuccess != null)
		{
			onSetCustomUserDataSuccess(liveUserInfo);
		}
	}

	/// <summary>
	/// Failure passes nothing, so a handler cannot tell whose data was refused or which request it
	/// answers.
	/// </summary>
	public delegate void OnSetCustomUserDataFail();
	public static event OnSetCustomUserDataFail onSetCustomUserDataFail;

	public static void RaiseOnSetCustomUserDataFail()
	{
		if (onSetCustomUserDataFail != null)
		{
			onSetCustomUserDataFail();
		}
	}
}

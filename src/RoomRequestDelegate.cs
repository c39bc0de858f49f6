/*
 * Splits the results of room requests into static events. Most come in success and failure pairs,
 * so a handler need not check a result code. Leaving and unsubscribing instead pass the whole
 * RoomEvent, and the handler must read its result itself. Every Raise method invokes its event
 * synchronously and does nothing when no handler is attached.
 */
using com.shephertz.app42.gaming.multiplayer.client.events;

/// <summary>
/// Room results of the AppWarp listener: join, subscribe, live info, leave.
/// </summary>
public class RoomRequestDelegate
{
	public delegate void OnJoinRoomSucess(RoomData roomData);
	public static event OnJoinRoomSucess onJoinRoomSucess;

	public static void RaiseOnJoinRoomSucess(RoomData roomData)
	{
		if (onJoinRoomSucess != null)
		{
			onJoinRoomSucess(roomData);
		}
	}

	public delegate void OnJoinRoomFail(RoomData roomData);
	public static event OnJoinRoomFail onJoinRoomFail;

	public static void RaiseOnJoinRoomFail(RoomData roomData)
	{
		if (onJoinRoomFail != null)
		{
			onJoinRoomFail(roomData);
		}
	}

	public delegate void OnSubscrubeRoomSucess(RoomData roomData);
	public static event OnSubscrubeRoomSucess onSubscrubeRoomSucess;

	public static void RaiseOnSubscribeRoomSucess(RoomData roomData)
	{
		if (onSubscrubeRoomSucess != null)
		{
			onSubscrubeRoomSucess(roomData);
		}
	}

	public delegate void OnSubscrubeRoomFail(RoomData roomData);
	public static event OnSubscrubeRoomFail onSubscrubeRoomFail;

	public static void RaiseOnSubscribeRoomFail(RoomData roomData)
	{
		if (onSubscrubeRoomFail != null)
		{
			onSubscrubeRoomFail(roomData);
		}
	}

	public delegate void OnGetLiveRoomInfoSuccess(LiveRoomInfoEvent liveRoomInfoEvent);
	public static event OnGetLiveRoomInfoSuccess onGetLiveRoomInfoSuccess;

	public static void RaiseOnGetLiveRoomInfoSuccess(LiveRoomInfoEvent liveRoomInfoEvent)
	{
		if (onGetLiveRoomInfoSuccess != null)
		{
			onGetLiveRoomInfoSuccess(liveRoomInfoEvent);
		}
	}

	/// <summary>
	/// A failed live-info request carries no data, so when several requests are pending a handler
	/// cannot tell which room's request failed.
	/// </summary>
	public delegate void OnGetLiveRoomInfoFail();
	public static event OnGetLiveRoomInfoFail onGetLiveRoomInfoFail;

	public static void RaiseOnGetLiveRoomInfoFail()
	{
		if (onGetLiveRoomInfoFail != null)
		{
			onGetLiveRoomInfoFail();
		}
	}

	/// <summary>
	/// Leaving has a single event, so success and failure both arrive here and differ only in
	/// eventObj.getResult().
	/// </summary>
	public delegate void OnLeaveRoom(RoomEvent eventObj);
	public static event OnLeaveRoom onleaveRoom;

	public static void RaiseOnLeaveRoom(RoomEvent eventObj)
	{
		if (onleaveRoom != null)
		{
			onleaveRoom(eventObj);
		}
	}

	/// <summary>
	/// Unsubscribing also has a single event, so a handler has to check eventObj.getResult() to
	/// tell success from failure.
	/// </summary>
	public delegate void OnUnSubscribeRoom(RoomEvent eventObj);
	public static event OnUnSubscribeRoom onUnSubscribeRoom;

	public static void RaiseOnUnSubscribeRoom(RoomEvent eventObj)
	{
		if (onUnSubscribeRoom != null)
		{
			onUnSubscribeRoom(eventObj);
		}
	}
}

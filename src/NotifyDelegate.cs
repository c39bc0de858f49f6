/*
 * Forwards chat and room-membership notifications to static events, so any script can subscribe
 * without holding a listener of its own. Each Raise method passes its arguments on unchanged and
 * does nothing when the event has no subscribers. Subscribers run one after another, in the order
 * they subscribed, on whichever thread calls Raise, and one that throws stops the rest from being
 * called.
 */
using com.shephertz.app42.gaming.multiplayer.client.events;

/// <summary>
/// Notifications of the AppWarp listener: chat and the users of a room.
/// </summary>
public class NotifyDelegate
{
	public delegate void OnChatReceived(ChatEvent chatEvent);
	public static event OnChatReceived onChatReceived;

	public static void RaiseOnChatReceived(ChatEvent chatEvent)
	{
		if (onChatReceived != null)
		{
			onChatReceived(chatEvent);
		}
	}

	public delegate void OnPrivateChatReceived(string sender, string message);
	public static event OnPrivateChatReceived onPrivateChatReceived;

	public static void RaisePrivateChatReceived(string sender, string message)
	{
		if (onPrivateChatReceived != null)
		{
			onPrivateChatReceived(sender, message);
		}
	}

	public delegate void OnUserJoinedRoom(RoomData roomData, string username);
	public static event OnUserJoinedRoom onUserJoinedRoom;

	public static void RaiseOnUserJoinedRoom(RoomData roomData, string username)
	{
		if (onUserJoinedRoom != null)
		{
			onUserJoinedRoom(roomData, username);
		}
	}

	public delegate void OnUserLeftRoom(RoomData roomData, string username);
	public static event OnUserLeftRoom onUserLeftRoom;

	public static void RaiseOnUserLeftRoom(RoomData roomData, string username)
	{
		if (onUserLeftRoom != null)
		{
			onUserLeftRoom(roomData, username);
		}
	}

	public delegate void OnMoveCompleted(MoveEvent moveEvent);
	public static event OnMoveCompleted onMoveCompleted;
}

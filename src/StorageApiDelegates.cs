using System.Collections.Generic;

/// <summary>
/// Results of the App42 storage requests of StorageApi.
/// </summary>
public class StorageApiDelegates
{
	public delegate void OnFriendListReceived(List<UserRecord> users);
	public static event OnFriendListReceived onFriendListReceived;

	public static void RaiseOnFriendListReceived(List<UserRecord> users)
	{
		if (onFriendListReceived != null)
		{
			onFriendListReceived(users);
		}
	}
}

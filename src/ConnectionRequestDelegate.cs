/// <summary>
/// Connection results of the AppWarp listener.
/// </summary>
public class ConnectionRequestDelegate
{
	public delegate void OnConnectToNetwork(GameNetworkConnectionState state);
	public static event OnConnectToNetwork onConnectToNetwork;

	/// <summary>
	/// Invokes the event only when someone is subscribed, since invoking a null event would throw;
	/// handlers run in the order they subscribed.
	/// </summary>
	public static void RaiseOnConnectToNetwork(GameNetworkConnectionState state)
	{
		if (onConnectToNetwork != null)
		{
			onConnectToNetwork(state);
		}
	}

	public delegate void OnDisconnectToNetwork(GameNetworkConnectionState state);
	public static event OnDisconnectToNetwork onDisconnectToNetwork;

	/// <summary>
	/// Uses the same guard as connects, so nothing happens when there are no subscribers.
	/// </summary>
	public static void RaiseOnDisconnectToNetwork(GameNetworkConnectionState state)
	{
		if (onDisconnectToNetwork != null)
		{
			onDisconnectToNetwork(state);
		}
	}
}

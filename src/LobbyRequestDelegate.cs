/*
 * Relays the result of joining a lobby through a static event; raising it with no subscriber does
 * nothing, and subscribers stay attached until they remove themselves.
 */
using com.shephertz.app42.gaming.multiplayer.client.events;

/// <summary>
/// Lobby results of the AppWarp listener.
/// </summary>
public class LobbyRequestDelegate
{
	public delegate void OnJoinLobbyDone(GameNetworkConnectionState state, LobbyData lobbyData);
	public static event OnJoinLobbyDone onJoinLobbyDone;

	public static void RaiseOnJoinLobbyDone(GameNetworkConnectionState state, LobbyData lobbyData)
	{
		if (onJoinLobbyDone != null)
		{
			onJoinLobbyDone(state, lobbyData);
		}
	}
}

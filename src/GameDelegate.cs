/// <summary>
/// Events of the game itself: login, the round, the timer, the table.
/// </summary>
public class GameDelegate
{
	/// <summary>
	/// Each event below follows one pattern: a delegate type, a static event, and a Raise method
	/// that calls the event only when it has subscribers.
	/// </summary>
	public delegate void OnAllJoinedUserLiveInfoDone(bool isSuccessed);
	public static event OnAllJoinedUserLiveInfoDone onAllJoinedUserLiveInfoDone;

	public static void RaiseOnAllJoinedUserLiveInfoDone(bool isSuccessed)
	{
		if (onAllJoinedUserLiveInfoDone != null)
		{
			onAllJoinedUserLiveInfoDone(isSuccessed);
		}
	}

	/// <summary>
	/// Because the events are static, a handler stays attached until it unsubscribes, which keeps
	/// its target object reachable and still called.
	/// </summary>
	public delegate void OnCardShufflingOver();
	public static event OnCardShufflingOver onCardShufflingOver;

	public static void RaiseOnCardShufflingOver()
	{
		if (onCardShufflingOver != null)
		{
			onCardShufflingOver();
		}
	}

	public delegate void OnCollectBootAmount();
	public static event OnCollectBootAmount onCollectBootAmount;

	public static void RaiseOnCollectBootAmount()
	{
		if (onCollectBootAmount != null)
		{
			onCollectBootAmount();
		}
	}

	public delegate void OnCrounView(string crounWinnerID);
	public static event OnCrounView onCrounView;

	public static void RaiseOnCrounView(string crounWinnerID)
	{
		if (onCrounView != null)
		{
			onCrounView(crounWinnerID);
		}
	}

	/// <summary>
	/// Errors carry the error type, the connection state at that moment and a message, all in one
	/// call.
	/// </summary>
	public delegate void OnGameError(GameErrorType errorType, GameNetworkConnectionState state, string message);
	public static event OnGameError onGameError;

	public static void RaiseOnGameError(GameErrorType errorType, GameNetworkConnectionState state, string message)
	{
		if (onGameError != null)
		{
			onGameError(errorType, state, message);
		}
	}

	/// <summary>
	/// The flag tells handlers whether the network login came through Facebook.
	/// </summary>
	public delegate void OnLoginToNetwork(bool isLoginWithFB);
	public static event OnLoginToNetwork onLoginToNetwork;

	public static void RaiseOnLoginToNetwork(bool isLoginWithFB)
	{
		if (onLoginToNetwork != null)
		{
			onLoginToNetwork(isLoginWithFB);
		}
	}

	public delegate void OnTimerOver(string userId);
	public static event OnTimerOver onTimerOver;

	public static void RaiseOnTimerOver(string userId)
	{
		if (onTimerOver != null)
		{
			onTimerOver(userId);
		}
	}

	/// <summary>
	/// Passes the winner's id to every handler.
	/// </summary>
	public delegate void OnUserWinGame(string winnerId);
	public static event OnUserWinGame onUserWinGame;

	public static void RaiseOnUserWinGame(string winnerId)
	{
		if (onUserWinGame != null)
		{
			onUserWinGame(winnerId);
		}
	}

	/// <summary>
	/// This event is named onleaveTheTable but is raised through RaiseOnTableLeave.
	/// </summary>
	public delegate void OnLeaveTheTable();
	public static event OnLeaveTheTable onleaveTheTable;

	public static void RaiseOnTableLeave()
	{
		if (onleaveTheTable != null)
		{
			onleaveTheTable();
		}
	}
}

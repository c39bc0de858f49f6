/*
 * Pause menu during a game. Close just hides it. Back to lobby clears the room flags, hides the
 * controls and unsubscribes from the current appwarp room. Stand up also frees the seat and leaves
 * the room.
 */
using UnityEngine;

public class InGamePauseView : BaseView {

	void Start () {
	
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			HideView();
		}
	}
	
	public void OnClose()
	{
		HideView();
	}
	
	public void OnBackToLobby()
	{
		GameManager.Instance.isIamJoinedInRoom = false;
		GameManager.Instance.amIRoomCreator = false;
		UIManager1.Instance.controlView.HideView();
		appwarp.GetInstance().UnSubscribeRoom( appwarp.GetInstance().myCurrentRoomId);
		HideView();
	}
	
	public void OnStandUp()
	{
		// With exactly two joined players, the game view's timer is stopped before the player is
		// removed.
		if(GameManager.Instance.joinedPlayers.Count.Equals(2))
		{
			UIManager1.Instance.gameview.StopTimer();
		}
		GameManager.Instance.isIamJoinedInRoom = false;
		GameManager.Instance.amIRoomCreator = false;
		UIManager1.Instance.controlView.HideView();
		HideView();
		UIManager1.Instance.gameview.StandUpMeFromMySit();
		GameManager.Instance.StandUpMeFromThisRoom();
		GameManager.Instance.EnableEmptySitOnStandUp();
		appwarp.GetInstance().LeaveRoom(appwarp.GetInstance().myCurrentRoomId);
	}
}

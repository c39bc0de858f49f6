using UnityEngine;

/// <summary>
/// One row of the main view's room list; choosing it joins that room.
/// </summary>
public class RoomItem : MonoBehaviour
{
	public tk2dTextMesh roomNameText;
	public tk2dTextMesh dealerNameText;
	public tk2dTextMesh bootAmountText;

	private CustomRoom customRoom;

	public void SetCustomRoom(CustomRoom room)
	{
		customRoom = room;
		roomNameText.text = room.roomName;
		dealerNameText.text = room.dealerName;
		bootAmountText.text = "Boot " + room.bootAmount;
	}

	public void OnRoomSelect()
	{
		UIManager1.Instance.JoinRoomBySelection(customRoom);
	}
}

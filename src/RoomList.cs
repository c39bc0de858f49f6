/*
 * Relays a room button's click through a static event carrying this entry's roomType;
 * NetworkManager subscribes to it and joins a random room.
 */
using UnityEngine;

public class RoomList : MonoBehaviour
{
    #region *** Exposed To Editor ***
    
	public UILabel roomNameLabel;

	public UIButton roomConnectButton;
    
	public string roomType;
    
	#endregion
	
	#region *** Events ***
    
	public delegate void OnRoomConnectButtonClick (string roomType);
    
	public static event OnRoomConnectButtonClick onRoomConnectButtonClick;

	#endregion

	#region ** Local Callbacks ***


	#endregion

	private void OnEnable ()
	{
        // Hooked in OnEnable and removed in OnDisable, so a disabled entry raises nothing.
        UIEventListener.Get (roomConnectButton.gameObject).onClick += OnRoomListButtonClick;
    }
	
	private void OnDisable ()
	{
        UIEventListener.Get (roomConnectButton.gameObject).onClick -= OnRoomListButtonClick;
    }

	private void OnRoomListButtonClick (GameObject cachedGameObject)
	{
        // The null check skips raising when nobody listens.
        if (onRoomConnectButtonClick != null) {
            onRoomConnectButtonClick (roomType);
        }
    }
}

/*
 * Shows a button counting incoming friend requests to join a room, plus a scrollable list with one
 * item per request. Each received request raises the count, clones the template item one step
 * below the last, and grows the scroll area. Accepting a request from the main view joins the room
 * at once. From the game view, it keeps the room id and unsubscribes from the current room;
 * OnLeaveRoom joins the kept room when a successful leave-room event arrives. Network delegate
 * subscriptions exist only between OnEnable and OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendRequestView : BaseView {

	public tk2dUIItem requestButton;
	public tk2dTextMesh requestButtonText;
	public BaseView friendsRequestView;
	public GameObject itemReference;
	public tk2dUIScrollableArea scrollableArea;
	public List<Transform> listItems = new List<Transform>();
	public Transform parentContent;
	/// <summary>
	/// Vertical gap in world units between list items, and the amount the scroll content length
	/// changes for each request.
	/// </summary>
	private float itemHeightOffset = 2.55f;

	internal int _totalRequest;
	public int totalRequest
	{
		get { return _totalRequest;}
		// A rise adds one item height, while a drop or equal value first repacks the list and then
		// subtracts one item height. For example, going from 3 to 2 shrinks the content by 2.55.
		// The label update then shows or hides the button.
		set {

			if(value > _totalRequest)
				scrollableArea.ContentLength += itemHeightOffset;
			else
			{
				RecalculateScrollableContentLength ();
				scrollableArea.ContentLength -= itemHeightOffset;
			}

			_totalRequest = value;
			requestLabelText = _totalRequest.ToString();
		}
	}

	public string requestLabelText
	{
		get { return requestButtonText.text;}
		set 
		{ 
			// A value of "3" shows "3 Request". The value must parse as an integer, or int.Parse
			// throws. At 0 or below, both the button and the request list view are hidden.
			requestButtonText.text = value+" Request";
			
			int val = int.Parse(value);
			
			if(val >= 1)
				requestButton.gameObject.SetActive(true);
			else if(val <= 0)
			{
				requestButton.gameObject.SetActive(false);
				friendsRequestView.HideView();
			}
		}
	}

	/// <summary>
	/// Room picked in OnRequestAccept and held until OnLeaveRoom joins it; null or empty means no
	/// join is pending.
	/// </summary>
	private string requestRoomId;

	// Use this for initialization
	void Start () {
		requestButton.OnDown += OnRequestButtonDown;
	}

	void OnEnable()
	{
		// Each subscription here is removed in OnDisable, so a disabled view receives no requests
		// or room events.
		GameNetworkMessageDelegate.onFriendRequestReceived += OnFriendRequestReceived;
		RoomRequestDelegate.onleaveRoom += OnLeaveRoom;
		RoomRequestDelegate.onUnSubscribeRoom += OnUnSubscribeRoom;
	}

	void OnDisable()
	{
		GameNetworkMessageDelegate.onFriendRequestReceived -= OnFriendRequestReceived;
		RoomRequestDelegate.onleaveRoom -= OnLeaveRoom;
		RoomRequestDelegate.onUnSubscribeRoom -= OnUnSubscribeRoom;
	}

	// Update is called once per frame
	void Update () {
	
	}

	void OnFriendRequestReceived(FriendRequestData friendRequestData)
	{
		// Incrementing first lets the new item use index totalRequest-1: the third request is
		// placed 2 × 2.55 = 5.1 units below the template.
		totalRequest++;

		GameObject go = (GameObject) Instantiate(itemReference,itemReference.transform.position
		                                    -(Vector3.up*((totalRequest-1)*itemHeightOffset)),Quaternion.identity);
		listItems.Add(go.transform);

		// Assigning Transform.parent keeps the world position computed above.
		go.transform.parent = parentContent;
		SetRequestItemFixtures(go.GetComponent<RequestItem>(), friendRequestData);
		// The clone is activated only after its fields are filled.
		go.SetActive(true);
	}

	void SetRequestItemFixtures(RequestItem requestItem, FriendRequestData friendRequestData)
	{
		requestItem.name = friendRequestData.senderName;
		requestItem.bootAmount = friendRequestData.bootAmount.ToString();
		requestItem.roomId = friendRequestData.roomId;
		requestItem.photoLink = friendRequestData.photoLink;
	}

	public void OnModelClick()
	{
		friendsRequestView.HideView();
	}

	public void RemoveItem(tk2dUIItem uiItem)
	{

	}

	public void OnRequestAccept(string roomId) {
		requestRoomId = roomId;
		// If the main view is active, it stores the boot amount, pushes user data and joins now.
		// If the game view is active, it leaves the join to OnLeaveRoom. If neither is active, it
		// only stores the id.
		if(UIManager1.Instance.mainView.gameObject.activeSelf)
		{
			GameManager.Instance.SetMyBootAmount(TableInfo.Instance
			                               .BootAmount);
			appwarp.GetInstance().SetCustomUserData(GameManager.Instance.iam.id,
			                                        Utility.ParsePlayerStructureToJson(
				GameManager.Instance.iam));
			UIManager1.Instance.JoinRoomWithId(requestRoomId);
			requestRoomId = string.Empty;
			friendsRequestView.HideView();
		}
		else if(UIManager1.Instance.gameview.gameObject.activeSelf)
		{
			friendsRequestView.HideView();
			appwarp.GetInstance().UnSubscribeRoom(appwarp.GetInstance().myCurrentRoomId);
			GameManager.Instance.amIRoomCreator = false;
		}
		
	}	

	void OnRequestButtonDown()
	{
		friendsRequestView.ShowView();
	}

	void RecalculateScrollableContentLength()
	{
		int itemNumber = 0;
		Debug.Log("YES");
		for(int i=0;i<listItems.Count;i++)
		{

			// Destroyed items compare equal to null in Unity. They are dropped here, and i--
			// rechecks the entry that shifts into slot i.
			if(listItems[i] == null)
			{
				listItems.RemoveAt(i);
				i--;
			}
		}

		for(int i=0;i<listItems.Count;i++)
		{
			Debug.Log(listItems[i].name);
			// Repacks the survivors by their new index, so the list has no gaps.
			listItems[i].position = itemReference.transform.position
				-(Vector3.up*(i*itemHeightOffset));
		}
	}

	void OnLeaveRoom(com.shephertz.app42.gaming.multiplayer.client.events.RoomEvent eventObj)
	{
		// Joins only on result 0 with a pending room id, then clears the id so a later leave event
		// doesn't join again.
		if (eventObj.getResult ()==0 && requestRoomId != string.Empty && requestRoomId != null) {
			GameManager.Instance.isIamJoinedInRoom = false;
			GameManager.Instance.SetMyBootAmount(TableInfo.Instance.BootAmount);
			appwarp.GetInstance().SetCustomUserData(GameManager.Instance.iam.id,
			                                        Utility.ParsePlayerStructureToJson(
				GameManager.Instance.iam));
			UIManager1.Instance.JoinRoomWithId(requestRoomId);
			requestRoomId = string.Empty;
		}
		else
		{
			
		}

	}

	void OnUnSubscribeRoom(com.shephertz.app42.gaming.multiplayer.client.events.RoomEvent eventObj)
	{
		if (eventObj.getResult () == 0) {
			
		}
		else {
			
		}
	}
}

/*
 * Builds scrollable rows by cloning the recordItem template under content. The rows are stacked
 * downward and tracked in generatedItems so the next load can destroy them. LoadBord ranks score
 * records and looks up each friend's Facebook details. LoadOnlineUserBord lists online friends,
 * then offline friends. Online friends are registered with the InviteUser on this object. Rows
 * share the userImages cache through LeaderBordItem.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderBordView : BaseView {
	
	public tk2dUIScrollableArea			scrolableArea;
	public GameObject					recordItem;
	public Transform					content;
	
	/// <summary>
	/// Profile sprites cached by Facebook id and filled by LeaderBordItem.
	/// </summary>
	internal Dictionary<string, Sprite>	userImages = new Dictionary<string, Sprite>();
	List<GameObject>					generatedItems = new List<GameObject>();

	public override void Update ()
	{
		base.Update ();
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Only the instance registered as UIManager1's leaderView returns to the main view;
			// other instances just hide.
			if(gameObject == UIManager1.Instance.leaderView.gameObject)
			{
				UIManager1.Instance.mainView.ShowView();	
			}
			HideView();
		}
	}
	
	public void LoadBord(Dictionary<string, FacebookFriend> fbFriends, List<UserRecord> records)
	{
		ClearRecords();
		int i = 1;
		// Rows step down 2 units from y = 3: rank 1 sits at 3, rank 2 at 1 and rank 3 at -1.
		float y = 3.0f;
		foreach(UserRecord record in records)
		{
			GameObject item = (GameObject)Instantiate(recordItem);
			item.transform.parent = content;
			item.SetActive(true);
			item.transform.localPosition = new Vector3(0, y, 1);
			generatedItems.Add(item);
			y = y - 2.0f;
			Debug.Log(record.FACEBOOK_ID);
			Debug.Log(fbFriends[record.FACEBOOK_ID]);
			// fbFriends must contain every record's FACEBOOK_ID, or the dictionary indexer throws
			// KeyNotFoundException.
			SetValues(item.GetComponent<LeaderBordItem>(), fbFriends[record.FACEBOOK_ID], i++, record.USER_SCORE);
		}
		CalculateContentLength();
	}
	
	public void LoadOnlineUserBord(List<FacebookFriend> online, List<FacebookFriend> offline)
	{
		ClearRecords();
		int i = 1;
		float y = 3.0f;
		foreach(FacebookFriend friend in online)
		{
			GameObject item = (GameObject)Instantiate(recordItem);
			item.SetActive(true);
			item.transform.parent = content;
			item.transform.localPosition = new Vector3(0, y, 1);
			generatedItems.Add (item);
			y = y - 2.0f;
			SetOnlineViewValues(item.GetComponent<LeaderBordItem>(), friend, i++, true);
		}
		
		foreach(FacebookFriend friend in offline)
		{
			GameObject item = (GameObject)Instantiate(recordItem);
			item.SetActive(true);
			item.transform.parent = content;
			item.transform.localPosition = new Vector3(0, y, 1);
			generatedItems.Add (item);
			y = y - 2.0f;
			SetOnlineViewValues(item.GetComponent<LeaderBordItem>(), friend, i++, false);
		}
		CalculateContentLength();
	}
	
	private void CalculateContentLength()
	{
		// Content length is 2.15 per row, so 10 rows give 21.5, which is slightly more than the
		// 2-unit spacing.
		float len = 2.15f;
		scrolableArea.ContentLength = len * generatedItems.Count;
	}	
	
	private void SetValues(LeaderBordItem item, FacebookFriend friend, int rank, long score)
	{
		// Whether the friend appears in appInFBFriends as true controls the online marker and the
		// chat and info buttons.
		if(FacebookManager.Instance.appInFBFriends[friend.id] == true)
		{
			item.onlineSprite.SetActive(true);
			
			item.btnChat.SetActive(true);
			item.btnInfo.SetActive(true);
		}
		else
		{	
			item.onlineSprite.SetActive(false);
			
			item.btnChat.SetActive(false);
			item.btnInfo.SetActive(false);
		}
		item.userFBID = friend.id;
		item.userAmountText.text = string.Empty + score;
		item.userRank.text = string.Empty + rank;
		item.userNameText.text = friend.firstName + " " + friend.lastName;
		item.ProfilePictureLink = friend.profilePictureLink;
	}
	void SetOnlineViewValues(LeaderBordItem item, FacebookFriend friend, int rank, bool isOnline)
	{
		if(isOnline)
		{
			item.onlineSprite.SetActive(true);
			// Only online rows are added to InviteUser's list, so offline friends cannot be
			// invited. An InviteUser component must be on this object.
			transform.GetComponent<InviteUser>().items.Add(item);	
			item.id = friend.id;
			foreach(KeyValuePair<string, PlayerStructure> kvp in GameManager.Instance.joinedPlayers)
			{
				if(kvp.Key.Equals(friend.id))
				{	
					// A friend who is already among the joined players has their invite toggle
					// hidden.
					item.toggleButton.gameObject.SetActive(false);
				}	
			}	
		}
		else
		{	
			item.onlineSprite.SetActive(false);
			item.toggleButton.gameObject.SetActive(false);
		}
		item.userFBID = friend.id;
		item.userRank.text = string.Empty + rank;
		item.userNameText.text = friend.firstName + " " + friend.lastName;
		item.gameObject.SetActive(true);
		// Set last, because the setter uses the userFBID assigned above.
		item.ProfilePictureLink = friend.profilePictureLink;
	}
	
	private void ClearRecords()
	{
		// Destroys the rows from the previous load before new ones are built.
		foreach(GameObject item in generatedItems)
		{
			Destroy(item);
		}
		generatedItems.Clear();
	}
}

/*
 * Sends room invitations to every listed friend whose toggle is on. LeaderBordView fills the list,
 * and it is emptied each time this view is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class InviteUser : BaseView {
	
	public List<LeaderBordItem>			items = new List<LeaderBordItem>();
	
	void OnEnable()
	{
		items.Clear();
	}
	
	public void OnInvite()
	{
		Debug.Log("Invite");
		string userName = string.Concat(FacebookManager.Instance.user.firstName, " ", FacebookManager.Instance.user.lastName);
		foreach(LeaderBordItem item in items)
		{
			if(item.toggleButton.IsOn)
			{
				// Each invite carries the sender's full Facebook name, the room id, the boot
				// amount cast to int and the sender's picture id.
				NetworkMessageManager.Instance.SendFriendRequest(new FriendRequestData(item.id, item.userNameText.text, userName, GameManager.Instance.iam.roomId, (int)TableInfo.Instance.BootAmount, GameManager.Instance.iam.profilePictureID));		
			}
		}
		HideView();
	}
	
	public void OnClose()
	{
		Debug.Log("Close");
		HideView();
	}
}

using UnityEngine;

/// <summary>
/// One friend request of the request list; its name is the sender's. Accepting it joins the
/// sender's room and takes the row off the list.
/// </summary>
public class RequestItem : MonoBehaviour
{
	public tk2dTextMesh nameText;
	public tk2dTextMesh bootAmountText;

	internal string bootAmount;
	internal string roomId;
	internal string photoLink;

	void Start()
	{
		nameText.text = name;
		bootAmountText.text = "Boot " + bootAmount;
	}

	public void OnRequestAccept()
	{
		TableInfo.Instance.BootAmount = float.Parse(bootAmount);
		TableInfo.Instance.SetTableProperties();
		UIManager1.Instance.friendRequestView.OnRequestAccept(roomId);
		Destroy(gameObject);
		UIManager1.Instance.friendRequestView.totalRequest--;
	}
}

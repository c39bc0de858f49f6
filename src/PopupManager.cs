using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Queued notices, shown one at a time: messageList in the popups view's message popup,
/// longMessageList in the popup info view.
/// </summary>
public class PopupManager : MonoBehaviour
{
	public static PopupManager instance;

	public List<string> messageList = new List<string>();
	public List<string> longMessageList = new List<string>();

	public float messageTime = 3f;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		StartCoroutine(ShowMessages());
		StartCoroutine(ShowLongMessages());
	}

	IEnumerator ShowMessages()
	{
		while (true)
		{
			if (messageList.Count > 0)
			{
				string message = messageList[0];
				messageList.RemoveAt(0);
				UIManager1.Instance.popupsView.ShowMessagePopup(message, false);
				yield return new WaitForSeconds(messageTime);
				UIManager1.Instance.popupsView.HideMessagePopup();
				// The popup closes with an animation; the next message waits for it to end.
				MessagePopup popup = UIManager1.Instance.popupsView.messagePopup;
				while (popup.isVisible && popup.gameObject.activeInHierarchy) yield return null;
			}
			yield return null;
		}
	}

	IEnumerator ShowLongMessages()
	{
		while (true)
		{
			if (longMessageList.Count > 0)
			{
				string message = longMessageList[0];
				longMessageList.RemoveAt(0);
				UIManager1.Instance.popupInfoView.ShowView(message, messageTime);
				yield return new WaitForSeconds(messageTime);
			}
			yield return null;
		}
	}
}

/*
 * Drives the chat panel. On enable it clears the input, rebuilds the template list from
 * DataManager and creates one history row per stored message. On disable it destroys those rows.
 * Picking a template copies its text into the input, and OnPublicChat serializes the input as
 * ChatData JSON, sends it through appwarp's SendChat and hides the panel. History entries pile up
 * through AddChat until FlushChatHistory clears them; the rows built from them are tracked
 * separately in objs so that DeleteHistoryNode removes exactly those rows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;

public class ChatViewControler : BaseView
{
	public List<GameObject> generatedItems = new List<GameObject>();
	public tk2dUIScrollableArea scoralableArea;
	public tk2dTextMesh inputText;
	public tk2dTextMesh emptyInputText;
	public GameObject item;
	public Transform content;
	public AddNewTemplateView templateView;

	public List<ChatHistory> chatHistory = new List<ChatHistory>();
	public GameObject myHistory;
	public GameObject otherHistory;
	public Transform[] chatPositions;
	public Transform chatHistoryParent;
	public tk2dUIScrollableArea chatHistroySArea;
	tk2dUILayout tempItem;

	void Awake()
	{
		// tempItem is the "me" row prefab's layout, read only as a height reference when
		// DisplayChatHistory sizes the scroll content.
		tempItem = myHistory.GetComponent<tk2dUILayout>();
	}
	void OnEnable()
	{
		inputText.text = string.Empty;
		SetTemplates();
		DisplayChatHistory();
	}

	void OnDisable()
	{
		// Destroying the rows here pairs with DisplayChatHistory in OnEnable, so reopening the
		// panel does not stack a second copy of every row.
		DeleteHistoryNode();
	}
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			HideView();
		}
	}

	public void OnNewTemplate()
	{
		templateView.ShowView();
	}
	public void OnTemplateText(string templateText)
	{
		inputText.text = string.Empty;
		// Swaps the placeholder text for the real input so the chosen template text is visible.
		emptyInputText.gameObject.SetActive(false);
		inputText.gameObject.SetActive(true);
		inputText.text = templateText;
	}

	public void OnPublicChat()
	{
		ChatData chatData = new ChatData(GameMessageState.ChatData, false, Singleton<GameManager>.Instance.iam.id, inputText.text);
		string data = JsonConvert.SerializeObject(chatData);
		appwarp.GetInstance().SendChat(data);
		HideView();
	}

	#region Chat History
	public void AddChat(string state, string message, string sender)
	{
		chatHistory.Add(new ChatHistory(state, message, sender));
	}
	public void FlushChatHistory()
	{
		chatHistory.Clear();
	}
	/// <summary>
	/// Holds the rows created by DisplayChatHistory; DeleteHistoryNode walks this list to detach
	/// each row from the layout and destroy it.
	/// </summary>
	List<GameObject> objs = new List<GameObject>();
	public void DisplayChatHistory()
	{
		int index = 0;

		foreach (ChatHistory chat in chatHistory)
		{
			// Entries whose state is "me" use the myHistory prefab, and every other state uses
			// otherHistory; both fill child objects named Heading and Text.
			if (chat.state.Equals("me"))
			{
				// myhistory
				GameObject obj = (GameObject)Instantiate(myHistory);

				tk2dUILayout historyLayout = obj.GetComponent<tk2dUILayout>();
				Debug.Log(historyLayout);

				// index follows the entry's position in chatHistory, so rows keep message order.
				chatHistroySArea.ContentLayoutContainer.AddLayoutAtIndex(historyLayout, tk2dUILayoutItem.FixedSizeLayoutItem(), index);


				objs.Add(obj);

				tk2dTextMesh headingTextMesh = obj.transform.Find("Heading").GetComponent<tk2dTextMesh>();
				headingTextMesh.text = chat.sender;

				tk2dTextMesh textCharMesh = obj.transform.Find("Text").GetComponent<tk2dTextMesh>();
				textCharMesh.text = chat.message;


			}
			else
			{
				GameObject obj = (GameObject)Instantiate(otherHistory);
				tk2dUILayout historyLayout = obj.GetComponent<tk2dUILayout>();
				chatHistroySArea.ContentLayoutContainer.AddLayoutAtIndex(historyLayout, tk2dUILayoutItem.FixedSizeLayoutItem(), index);
				objs.Add(obj);

				tk2dTextMesh headingTextMesh = obj.transform.Find("Heading").GetComponent<tk2dTextMesh>();
				headingTextMesh.text = chat.sender;

				tk2dTextMesh textCharMesh = obj.transform.Find("Text").GetComponent<tk2dTextMesh>();
				textCharMesh.text = chat.message;

			}

			index++;

		}

		// Content length is row height times row count plus a 0.3 gap between rows; e.g. 3 rows of
		// height 2 give 2*3 + 0.3*2 = 6.6. The height comes from the "me" prefab for both row
		// kinds.
		float contentLength = (tempItem.GetMaxBounds() - tempItem.GetMinBounds()).y * (float)index + 0.3f * ((float)index - 1);

		chatHistroySArea.ContentLength = contentLength;

		// Scrolls to the end so the newest message is in view.
		chatHistroySArea.SetScrollPercentWithoutEvent(1f);
	}
	public void DeleteHistoryNode()
	{
		foreach (GameObject o in objs)
		{
			chatHistroySArea.ContentLayoutContainer.RemoveLayout(o.GetComponent<tk2dUILayout>());
			Destroy(o);
		}
		objs.Clear();
	}
	#endregion Chat History

	#region Chat Templates
	public void SetTemplates()
	{
		// Old template items are destroyed before rebuilding, so repeated OnEnable calls do not
		// pile them up.
		foreach (GameObject obj in generatedItems)
		{
			Destroy(obj);
		}

		generatedItems.Clear();

		List<int> ids = new List<int>();
		// ids is filled alongside the returned list, and ids[i] belongs to templates[i].
		List<string> templates = DataManager.instance.GetAllTemplates(ref ids);

		// Allows 1.5 units of scroll length per template, while items are placed 1.25 apart below.
		scoralableArea.ContentLength = templates.Count * 1.5f;

		Vector3 newpos = Vector3.zero;

		for (int i = 0; i < templates.Count; i++)
		{
			GameObject obj = (GameObject)Instantiate(item, Vector3.zero, Quaternion.identity);
			obj.transform.parent = content;


			obj.transform.localPosition = newpos;
			newpos.y -= 1.25f;

			// The first seven templates get no delete button.
			if (i < 7)
				obj.GetComponent<ChatItem>().deleteButton.SetActive(false);

			obj.GetComponent<ChatItem>().templateID = ids[i];
			obj.GetComponent<ChatItem>().templateText.text = string.Empty + templates[i];


			obj.SetActive(true);

			generatedItems.Add(obj);
		}
	}
	#endregion Chat Templates
}

/*
 * Drives the room's chat panel: a scrollable list of saved text templates, a chat input box and a
 * scrollable chat history. SetTemplates rebuilds the template rows from DataManager. Choosing a
 * template copies its text into the input, and OnPublicChat serializes that text and broadcasts it
 * through appwarp. History rows are created on enable and removed on disable, and objs holds the
 * instances between those two calls so each opening starts from an empty container. AddChat and
 * FlushChatHistory only append to and clear chatHistory.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class controles all the request and responses from the Server into Room View also all the view that are part of Room view.
/// </summary>
public class RoomControler : BaseView 
{
	public tk2dUIScrollableArea scoralableArea; // Reference into main chat options scroll.

	public tk2dTextMesh inputText; // Reference into main chat textbox
	public tk2dTextMesh emptyInputText; // Reference into main chat text box empty content

	public GameObject item; // Reference into main chat option item

	/// <summary>
	/// Holds the template rows created by the last SetTemplates call, so the next call can destroy
	/// them before rebuilding.
	/// </summary>
	public List<GameObject> generatedItems = new List<GameObject>(); // Gneerated item from pre saved templates

	public Transform content; // Reference into main chat option content transform

	public AddNewTemplateView templateView; // Reference into new template add view

	public GameObject myHistory; // History item for current user
	public GameObject otherHistory; // History item for other users

	public Transform[] chatPositions; // Position of chat positiones 

	public Transform chatHistoryParent; // Transform reference of the main chat history displaying parent

	public tk2dUIScrollableArea chatHistroySArea; // reference into chat history scroll

	public List<ChatHistory> chatHistory = new List<ChatHistory>(); // List to store all the history item

	/// <summary>
	/// History row instances added by DisplayChatHistory; DeleteHistoryNode relies on this list to
	/// find and remove them.
	/// </summary>
	private List<GameObject> objs = new List<GameObject>(); 

	private tk2dUILayout tempItem; // temp layout item

	private void Awake()
	{
		// This layout is measured later to size the history scroll area, so myHistory must carry a
		// tk2dUILayout.
		tempItem = myHistory.GetComponent<tk2dUILayout>();
	}

    void OnEnable()
    {
		DisplayChatHistory();
    }
	
	void OnDisable()
	{
		// Without this cleanup, every re-enable would add another five rows on top of the previous
		// ones.
		DeleteHistoryNode();
	}
	
	private void Update()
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
		// The placeholder is hidden and the real input shown, so the chosen template replaces the
		// empty-state display.
		emptyInputText.gameObject.SetActive(false);
		inputText.gameObject.SetActive(true);
		inputText.text = templateText;
	}

	public void OnPublicChat()
	{
		// The false flag and the sender's own id mark a public message; UserInfoView.OnSendChat
		// builds the same ChatData with true and the target user's id.
		ChatData chatData = new ChatData(GameMessageState.ChatData, false, Singleton<GameManager>.Instance.iam.id, inputText.text);
		string chatJson = Newtonsoft.Json.JsonConvert.SerializeObject(chatData);
		appwarp.GetInstance().SendChat(chatJson);
		HideView();
	}

	#region Chat History Display
	public void AddChat(string state, string message, string sender)
	{
		chatHistory.Add(new ChatHistory(state, message, sender));
	}

	public void FlushChatHistory()
	{
		chatHistory.Clear();
	}

	public void DisplayChatHistory()
	{
		int j = 0;
		// Five rows are always cloned from myHistory and inserted at indices 0 to 4 of the scroll
		// container.
		for (int i = 0; i < 5; i++)
		{
			GameObject historyRow = (GameObject)Instantiate(myHistory);
			tk2dUILayout rowLayout = historyRow.GetComponent<tk2dUILayout>();
			Debug.Log(rowLayout);
			chatHistroySArea.ContentLayoutContainer.AddLayoutAtIndex(rowLayout, tk2dUILayoutItem.FixedSizeLayoutItem(), i);
			objs.Add(historyRow);
			j++;
		}

		// Content length is the total row height plus a gap of 1.8 × 0.1 = 0.18 between
		// neighbours; for five rows of height h it is 0.18 × 4 + 5h = 0.72 + 5h.
		float length = ((1.8f * 0.1f) * (j - 1)) + ((tempItem.GetMaxBounds() - tempItem.GetMinBounds()).y * j);
		chatHistroySArea.ContentLength = length;
		// Jumps to the end of the list without raising the scroll event.
		chatHistroySArea.SetScrollPercentWithoutEvent(1);
	}

	public void DeleteHistoryNode()
	{
		foreach (GameObject historyRow in objs)
		{
			chatHistroySArea.ContentLayoutContainer.RemoveLayout(historyRow.GetComponent<tk2dUILayout>());
			Destroy(historyRow);
		}
		objs.Clear();
	}

	#endregion
	public void SetTemplates()
	{
		foreach (GameObject obj in generatedItems)
		{
			Destroy(obj);
		}
		// Clearing after destroying keeps generatedItems from holding references to destroyed
		// objects.
		generatedItems.Clear();

		List<int> templatesIds = new List<int>();

		// GetAllTemplates returns the texts and fills templatesIds through ref. The loop reads
		// both lists with the same i, so they must line up.
		List<string> textFromTemplates = DataManager.instance.GetAllTemplates(ref templatesIds);

		// The scroll length allows 1.5 units per template, while rows step down 1.25 from the
		// origin; eight templates give a length of 12, with the last row at y = -8.75.
		scoralableArea.ContentLength = textFromTemplates.Count * 1.5f;
		Vector3 nextPosition = Vector3.zero;
		for (int i = 0; i < textFromTemplates.Count; i++)
		{
			GameObject templateItem = (GameObject)Instantiate(item, Vector3.zero, Quaternion.identity);
			templateItem.transform.parent = content;
			templateItem.transform.localPosition = nextPosition;
			nextPosition.y -= 1.25f;
			// Rows at indices 0 to 6 have their delete button hidden; later rows keep the button
			// state of the item template.
			if (i < 7)
			{
				templateItem.GetComponent<ChatItem>().deleteButton.SetActive(false);
			}
			templateItem.GetComponent<ChatItem>().templateID = templatesIds[i];
			templateItem.GetComponent<ChatItem>().templateText.text = string.Empty + textFromTemplates[i];
			templateItem.SetActive(true);
			generatedItems.Add(templateItem);
		}
	}
}

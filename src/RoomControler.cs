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

	public List<GameObject> generatedItems = new List<GameObject>(); // Gneerated item from pre saved templates

	public Transform content; // Reference into main chat option content transform

	public AddNewTemplateView templateView; // Reference into new template add view

	public GameObject myHistory; // History item for current user
	public GameObject otherHistory; // History item for other users

	public Transform[] chatPositions; // Position of chat positiones 

	public Transform chatHistoryParent; // Transform reference of the main chat history displaying parent

	public tk2dUIScrollableArea chatHistroySArea; // reference into chat history scroll

	public List<ChatHistory> chatHistory = new List<ChatHistory>(); // List to store all the history item

	private List<GameObject> objs = new List<GameObject>(); 

	private tk2dUILayout tempItem; // temp layout item

	private void Awake()
	{
		tempItem = myHistory.GetComponent<tk2dUILayout>();
	}

    void OnEnable()
    {
		DisplayChatHistory();
    }
	
	void OnDisable()
	{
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
		emptyInputText.gameObject.SetActive(false);
		inputText.gameObject.SetActive(true);
		inputText.text = templateText;
	}

	public void OnPublicChat()
	{
		ChatData chatData = new ChatData(GameMessageState.ChatData, false, Singleton<GameManager>.Instance.iam.id, inputText.text.ToString());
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
		Vector3 temp = chatPositions[0].position;
		for (int i = 0; i < 5; i++)
		{
			temp = chatPositions[0].position - (Vector3.up * 1.8f * (float)(j));
			GameObject tem = (GameObject)Instantiate(myHistory);
			tk2dUILayout temLayout = tem.GetComponent<tk2dUILayout>();
			Debug.Log(temLayout);
			chatHistroySArea.ContentLayoutContainer.AddLayoutAtIndex(temLayout, tk2dUILayoutItem.FixedSizeLayoutItem(), i);
			objs.Add(tem);
			j++;
		}

		float length = ((1.8f * 0.1f) * (j - 1)) + ((tempItem.GetMaxBounds() - tempItem.GetMinBounds()).y * j);
		chatHistroySArea.ContentLength = length;
		chatHistroySArea.SetScrollPercentWithoutEvent(1);
	}

	public void DeleteHistoryNode()
	{
		foreach (GameObject item in objs)
		{
			chatHistroySArea.ContentLayoutContainer.RemoveLayout(item.GetComponent<tk2dUILayout>());
			Destroy(item);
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
		generatedItems.Clear();

		List<int> templatesIds = new List<int>();

		List<string> textFromTemplates = DataManager.instance.GetAllTemplates(ref templatesIds);

		scoralableArea.ContentLength = textFromTemplates.Count * 1.5f;
		Vector3 temAdjust = Vector3.zero;
		for (int i = 0; i < textFromTemplates.Count; i++)
		{
			GameObject temObj = (GameObject)Instantiate(item, Vector3.zero, Quaternion.identity);
			temObj.transform.parent = content;
			temObj.transform.localPosition = temAdjust;
			temAdjust.y -= 1.25f;
			if (i < 7)
			{
				temObj.GetComponent<ChatItem>().deleteButton.SetActive(false);
			}
			temObj.GetComponent<ChatItem>().templateID = templatesIds[i];
			temObj.GetComponent<ChatItem>().templateText.text = string.Empty + textFromTemplates[i];
			temObj.SetActive(true);
			generatedItems.Add(temObj);
		}
	}
}

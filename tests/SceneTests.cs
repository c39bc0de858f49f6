/*
 * Builds small object trees by hand for the chat view and the template view, then loads them into
 * the engine with a fresh preferences file. It runs one frame and checks what the scripts did.
 * Parallel runs are turned off for the whole assembly because tests share process-wide state, such
 * as environment variables and the static Engine.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game's scripts run on the engine stand-in as Unity runs them.</summary>
public class SceneTests
{
	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Fills every reference the chat view's scripts use. The item is deactivated so it serves as
	/// the template for the generated items, which the test expects to find under content.
	/// </summary>
	static ChatViewControler ChatView(Transform parent)
	{
		ChatViewControler chat = Add<ChatViewControler>("chatView", parent);
		chat.scoralableArea = Add<tk2dUIScrollableArea>("templates", chat.transform);
		chat.inputText = Add<tk2dTextMesh>("input", chat.transform);
		chat.emptyInputText = Add<tk2dTextMesh>("emptyInput", chat.transform);
		chat.content = new GameObject("content").transform;
		chat.content.parent = chat.transform;
		ChatItem item = Add<ChatItem>("item", chat.transform);
		item.deleteButton = new GameObject("delete");
		item.deleteButton.transform.parent = item.transform;
		item.templateText = Add<tk2dTextMesh>("text", item.transform);
		item.gameObject.SetActive(false);
		chat.item = item.gameObject;
		chat.myHistory = Add<tk2dUILayout>("myHistory").gameObject;
		chat.otherHistory = Add<tk2dUILayout>("otherHistory").gameObject;
		chat.chatHistroySArea = Add<tk2dUIScrollableArea>("history", chat.transform);
		chat.chatHistroySArea.ContentLayoutContainer = Add<tk2dUILayoutContainer>("rows", chat.chatHistroySArea.transform);
		return chat;
	}

	static void UsePrefs()
	{
		// A new file name per test means DataManager starts with nothing stored and writes its
		// defaults. It also keeps tests from seeing each other's preferences.
		string path = Path.Combine(Path.GetTempPath(), "teenpatti-scene-" + System.Guid.NewGuid() + ".json");
		System.Environment.SetEnvironmentVariable("TEENPATTI_PREFS", path);
	}

	[Fact]
	public void DataManagerStoresTheDefaultTemplatesThatTheChatViewLists()
	{
		UsePrefs();
		DataManager data = Add<DataManager>("DataManager");
		ChatViewControler chat = ChatView(null);
		Engine.LoadScene(data.gameObject, chat.gameObject);
		// One frame lets DataManager store the defaults and the chat view build its items before
		// anything is read.
		Engine.Frame();

		List<string> texts = chat.generatedItems.ConvertAll(o => o.GetComponent<ChatItem>().templateText.text);
		Assert.Equal(new[] { "Hi All", "Well Played", "JackPotTeenPati Is Good Game", "Happy New Year", "Play Blind", "Please Play Fast", "The Fun Is Here" }, texts);
		Assert.All(chat.generatedItems, o => Assert.False(o.GetComponent<ChatItem>().deleteButton.activeSelf));
		Assert.All(chat.generatedItems, o => Assert.Same(chat.content, o.transform.parent));
		// The seven listed templates and the stored TemplateLength must agree.
		Assert.Equal(7, PlayerPrefs.GetInt("TemplateLength"));
	}

	[Fact]
	public void AViewShownAndHiddenRunsItsOnEnableAndOnDisable()
	{
		UsePrefs();
		DataManager data = Add<DataManager>("DataManager");
		ChatViewControler chat = ChatView(null);
		AddNewTemplateView template = Add<AddNewTemplateView>("templateView");
		template.inputText = Add<tk2dTextMesh>("input", template.transform);
		template.controler = chat;
		// Starting inactive means ShowView is what first makes the template view active.
		template.gameObject.SetActive(false);
		Engine.LoadScene(data.gameObject, chat.gameObject, template.gameObject);
		Engine.Frame();
		// Text left in the input shows that showing the view clears it.
		template.inputText.text = "left over";

		template.ShowView();
		Assert.Equal(string.Empty, template.inputText.text);
		// While the template view is up, the chat view is disabled. Hiding the template view
		// enables the chat view again and deactivates the template view.
		Assert.False(chat.enabled);

		template.HideView();
		Assert.True(chat.enabled);
		Assert.False(template.gameObject.activeSelf);
	}
}

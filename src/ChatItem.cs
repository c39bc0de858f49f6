using UnityEngine;

/// <summary>
/// One chat template of a chat view's list: using it fills that view's chat input, deleting it
/// removes the template and lists the others again.
/// </summary>
public class ChatItem : MonoBehaviour
{
	public GameObject deleteButton;
	public int templateID;
	public tk2dTextMesh templateText;
	public GameObject chatView;

	public void OnTemplate()
	{
		chatView.SendMessage("OnTemplateText", templateText.text);
	}

	public void OnDelete()
	{
		DataManager.instance.DeleteTemplate(templateID);
		chatView.SendMessage("SetTemplates");
	}
}

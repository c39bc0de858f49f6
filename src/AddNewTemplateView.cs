/*
 * Dialog for adding a chat template: while open it clears the input and disables the chat
 * controller, and a non-empty entry is saved, the controller's templates refreshed and the dialog
 * hidden.
 */
using UnityEngine;

public class AddNewTemplateView : BaseView {

	public tk2dTextMesh inputText;
	public ChatViewControler controler;
	private void Update(){
		if (Input.GetKeyDown (KeyCode.Escape)) {
			HideView();
		}
	}
	void OnEnable(){
		inputText.text = string.Empty;
		controler.enabled = false;
	}

	void OnDisable(){
		controler.enabled = true;
	}
	public void OnAddTemplate ()
	{
		// An empty input does nothing and leaves the dialog open; Escape, Cancel or the collider
		// close it without saving.
		if (!inputText.text.Equals (string.Empty)) {
			DataManager.instance.AddNewTemplate(inputText.text);
			controler.SetTemplates();
			HideView ();
		}
	}

	public void OnCancel ()
	{
		HideView ();
	}	

	public void OnCollider ()
	{
		HideView ();
	}
}

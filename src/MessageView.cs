/*
 * Container view for a Message popup. ShowMessage opens the container first and then the popup.
 * The container hides itself when the popup raises onMessageClose, which it listens to only while
 * enabled.
 */
using UnityEngine;

public class MessageView : BaseView {

	public Message messagePopup;

	void Start () {
		 	
	}

	void OnEnable(){
		Message.onMessageClose += OnMessageClose;
	}

	void OnDisable(){
		Message.onMessageClose -= OnMessageClose;
	}

	void Update () {

	}

	public void ShowMessage(string heading,string message){
		ShowView ();
		messagePopup.ShowView (heading,message);
	}

	public void HideMessage(){
		messagePopup.HideView ();
	}

	void OnMessageClose(){
		HideView ();
	}
}

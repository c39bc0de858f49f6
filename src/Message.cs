/*
 * Animated popup with a heading and a message. Showing it plays the PROGRESS_POPUP clip forward,
 * and hiding plays it backward. After the clip's length it deactivates the view, raises the static
 * onMessageClose event and clears both labels.
 */
using UnityEngine;
using System.Collections;

public class Message : BaseView {

	public tk2dTextMesh headingLabel;

	public tk2dTextMesh messageLabel;

	public Animation thisAnimation;

	public delegate void OnMessageClose();

	public static event OnMessageClose onMessageClose;

	void Start () {

	}

	void Update () {

	}

	public void ShowView(string heading,string message){
		// Cancels any pending HidePopup, so a hide started earlier cannot close this newly shown
		// message.
		StopAllCoroutines ();
		thisAnimation.Stop ();
		thisAnimation [Literals.PROGRESS_POPUP].speed = 1;
		thisAnimation [Literals.PROGRESS_POPUP].time = 0;
		thisAnimation.Play (Literals.PROGRESS_POPUP);
		headingLabel.text = heading;
		messageLabel.text = message;
		base.ShowView ();
	}

	public override void HideView(){
		thisAnimation.Stop ();
		thisAnimation [Literals.PROGRESS_POPUP].speed = -1;
		thisAnimation [Literals.PROGRESS_POPUP].time = thisAnimation [Literals.PROGRESS_POPUP].length;
		thisAnimation.Play (Literals.PROGRESS_POPUP);

		// The delayed close is started only on an active object, because Unity cannot start a
		// coroutine on an inactive one.
		if (gameObject.active)
			StartCoroutine (HidePopup (thisAnimation [Literals.PROGRESS_POPUP].length));
	}

	IEnumerator HidePopup(float time){
		yield return new WaitForSeconds (time);

		base.HideView ();
		if (onMessageClose != null) {
			onMessageClose ();
		}
		headingLabel.text = string.Empty;
		messageLabel.text = string.Empty;
	}

	public void OnClose(){		
		// Waits the clip length and then closes, without playing the reverse animation.
		if ( gameObject.activeSelf )
			StartCoroutine (HidePopup (thisAnimation [Literals.PROGRESS_POPUP].length));
	}
}

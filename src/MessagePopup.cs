/*
 * Single-label version of the same animated popup. Its isVisible flag turns true as soon as
 * ShowView runs and turns false only when the delayed hide finishes.
 */
using UnityEngine;
using System.Collections;

public class MessagePopup : BaseView {	

	public tk2dTextMesh messageLabel;

	public Animation thisAnimation;

	private bool _isVisible;

	public bool isVisible{
		get{return _isVisible;}
		set{_isVisible = value;}
	}
		 
	void Start () {

	}

	void Update () {

	}

	public void ShowView(string message){
		// Stopping coroutines keeps an earlier hide from clearing isVisible and the label after
		// this show.
		StopAllCoroutines ();
		isVisible = true;
		thisAnimation.Stop ();
		thisAnimation [Literals.PROGRESS_POPUP].speed = 1;
		thisAnimation [Literals.PROGRESS_POPUP].time = 0;
		thisAnimation.Play (Literals.PROGRESS_POPUP);
		messageLabel.text = message;
		base.ShowView ();
	}

	public override void HideView(){
		thisAnimation.Stop ();
		thisAnimation [Literals.PROGRESS_POPUP].speed = -1;
		thisAnimation [Literals.PROGRESS_POPUP].time = thisAnimation [Literals.PROGRESS_POPUP].length;
		thisAnimation.Play (Literals.PROGRESS_POPUP);

		if (gameObject.active)
			StartCoroutine (HidePopup (thisAnimation [Literals.PROGRESS_POPUP].length));
	}

	IEnumerator HidePopup(float time){
		yield return new WaitForSeconds (time);
		// Cleared only after the reverse clip has had its full length to play.
		isVisible = false;
		base.HideView ();
		messageLabel.text = string.Empty;		
	} 
}

/*
 * Popup that sets a heading and a message and animates in with PROGRESS_POPUP. HideView plays the
 * clip backward and, after its length has passed, deactivates the view, raises the static
 * onPopupClose event and clears both labels.
 */
using UnityEngine;
using System.Collections;

public class ErrorPopupView : BaseView
{
	public tk2dTextMesh headingLabel;
	public tk2dTextMesh messageLabel;

	public Animation thisAnimation;

	public delegate void OnPopupClose();
	/// <summary>
	/// Static, so subscribers hear any popup of this type close.
	/// </summary>
	public static event OnPopupClose onPopupClose;

	void Start()
	{
	}

	void Update()
	{
	}
	public void ShowView(string heading, string message)
	{
		thisAnimation.Stop();
		thisAnimation[Literals.PROGRESS_POPUP].speed = 1f;
		thisAnimation[Literals.PROGRESS_POPUP].time = 0f;
		thisAnimation.Play(Literals.PROGRESS_POPUP);

		headingLabel.text = heading;
		messageLabel.text = message;

		base.ShowView();
	}

	public override void HideView()
	{
		thisAnimation.Stop();

		thisAnimation[Literals.PROGRESS_POPUP].speed = -1f;
		thisAnimation[Literals.PROGRESS_POPUP].time = thisAnimation[Literals.PROGRESS_POPUP].length;
		thisAnimation.Play(Literals.PROGRESS_POPUP);
		// The delayed deactivation, the event and the label clearing run only if the object is
		// active when hiding begins.
		if(gameObject.active)
		StartCoroutine(HidePopup(thisAnimation[Literals.PROGRESS_POPUP].length));
	}

	IEnumerator HidePopup(float time)
	{
		yield return new WaitForSeconds(time);
		base.HideView();
		if (onPopupClose != null)
		{
			onPopupClose();
		}

		headingLabel.text = string.Empty;
		messageLabel.text = string.Empty;
	}


}

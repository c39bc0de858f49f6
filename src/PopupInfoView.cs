/*
 * Shows a text message and, when given a positive time, hides it again after that many seconds.
 * The timer coroutine is started by name so that HideView can stop it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupInfoView : BaseView
{
    public tk2dTextMesh messageLabel;
    public Animator thisAnimator;
    private bool isPopupHideProcessStarting = false;

    public void ShowView(string message, float time = 0)
    {
        messageLabel.text = message;
        base.ShowView();
        if (time > 0)
        {
            StartCoroutine("_ProcessHidePopupInfo", time);
        }
    }

    public void HideView()
    {
        if (isPopupHideProcessStarting)
        {
            // Stopping by the same name matches the string-based StartCoroutine, so a manual hide
            // cancels the pending timer.
            StopCoroutine("_ProcessHidePopupInfo");
        }
        base.HideView();
        messageLabel.text = string.Empty;
    }

    IEnumerator _ProcessHidePopupInfo(float time)
    {
        isPopupHideProcessStarting = true;
        yield return new WaitForSeconds(time);
        isPopupHideProcessStarting = false;
        HideView();
    }
	
	public void OnPopupHideAnimationOver()
	{
		base.HideView();
	}
}

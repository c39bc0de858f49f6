/*
 * Animated popup with a heading and a message. It plays the PROGRESS_POPUP clip forward to open
 * and backward to close, then deactivates after the clip length and raises the static onPopupClose
 * event.
 */
using UnityEngine;
using System.Collections;

public class Popup : BaseView
{
    public tk2dTextMesh headingLabel;
    public tk2dTextMesh messageLabel;
    public Animation thisAnimation;

    private bool _isVisible = false;

    public delegate void OnPopupClose();
    public static event OnPopupClose onPopupClose;



    private void Start()
    {
    }

    private void Update()
    {
    }

    public bool isVisible
    {
        get
        {
            return _isVisible;
        }
        set
        {
            _isVisible = value;
        }
    }

    public void ShowView(string heading,string message)
    {
        // Stops any pending HidePopup, so a close still in progress cannot hide this new popup.
        StopAllCoroutines();
        isVisible = true;
        thisAnimation.Stop();
        thisAnimation[Literals.PROGRESS_POPUP].speed = 1;
        thisAnimation[Literals.PROGRESS_POPUP].time = 0;
        thisAnimation.Play(Literals.PROGRESS_POPUP);
        headingLabel.text = heading;
        messageLabel.text = message;
        base.ShowView();
    }

    public override void HideView()
    {
        thisAnimation.Stop();
        thisAnimation[Literals.PROGRESS_POPUP].speed = -1;
        // Negative speed started from the clip's end plays the opening animation backwards.
        thisAnimation[Literals.PROGRESS_POPUP].time = thisAnimation[Literals.PROGRESS_POPUP].length;
        thisAnimation.Play(Literals.PROGRESS_POPUP);

        // The delayed hide starts only while the object is active, because Unity does not run
        // coroutines on inactive objects.
        if(gameObject.active)
        {
            StartCoroutine(HidePopup(thisAnimation[Literals.PROGRESS_POPUP].length));
        }
    }

    IEnumerator HidePopup(float time)
    {
        yield return new WaitForSeconds(time);
        isVisible = false;
        base.HideView();
        if (onPopupClose != null)
        {
            onPopupClose();
        }
        headingLabel.text = string.Empty;
        messageLabel.text = string.Empty;
    }
}

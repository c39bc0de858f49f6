using UnityEngine;
using System.Collections;

public class PopupsView : BaseView
{
	public Popup progressPopup;
    public MessagePopup messagePopup;

    private void Start()
    {
    }

    private void OnEnable()
    {
        Popup.onPopupClose += OnPopupClose;
    }

    private void OnDisable()
    {
        Popup.onPopupClose -= OnPopupClose;
    }

    private void Update()
    {
    }

    public void ShowProgressPopup(string heading,string message)
    {
		progressPopup.ShowView(heading,message);
    }

    public void HideProgressPopup()
    {
    	progressPopup.HideView();
    }

    public void ShowMessagePopup(string message, bool isAutoClose = true)
    {
        messagePopup.ShowView(message);
        StopCoroutine("AutoCloseMessagePopup");

        if (isAutoClose)
        {
            // Each call starts its own 3-second timer; a later message stops the earlier timer, so
            // the timer closes only the message it was started for.
            StartCoroutine("AutoCloseMessagePopup");
        }
    }

    public void HideMessagePopup()
    {
        messagePopup.HideView();
    }

    private void OnPopupClose()
    {
    }

    IEnumerator AutoCloseMessagePopup()
    {
        yield return new WaitForSeconds(3f);
        HideMessagePopup();
    }
}

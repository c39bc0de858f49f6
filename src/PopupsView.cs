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

        if (isAutoClose)
        {
            // Each call starts its own 3-second timer; an earlier timer can close a message that
            // was shown later.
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

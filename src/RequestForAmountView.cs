/*
 * Lets the player pick an amount of money with a slider and send it to WebService as a request,
 * then reports the server's answer in a message view. The slider sets both the on-screen text and
 * the field, but the text is what gets parsed and sent. The view closes and the room view returns
 * as soon as the request is sent. The callback later hides the progress popup and shows the
 * result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RequestForAmountView : BaseView 
{
	public tk2dUIProgressBar progressBar;
	public tk2dTextMesh requestAmountText;

	private int requestedAmount;

	private void OnEnable()
	{
		progressBar.Value = 0;
		// Resetting the slider first makes every opening start at the lower bound, so the text
		// reads 10.
		requestedAmount = Mathf.RoundToInt(Mathf.Lerp(10, 50000, progressBar.Value));
		requestAmountText.text = requestedAmount.ToString();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			HideView();
			
		}
	}

	public void OnSlide()
	{
		// Maps the slider's 0..1 value linearly onto 10..50000 and rounds it; for example, 0.5
		// gives 10 + 49990 × 0.5 = 25005.
		requestedAmount = Mathf.RoundToInt(Mathf.Lerp(10, 50000, progressBar.Value));
		requestAmountText.text = requestedAmount.ToString();
	}

	public void OnRequestAmount()
	{
		// This local hides the field of the same name. The amount sent is whatever the text shows,
		// and if the text fails to parse, nothing is sent and the view stays open.
		int requestedAmount = 0;
		if (Int32.TryParse(requestAmountText.text, out requestedAmount))
		{
			Singleton<UIManager1>.Instance.popupsView.ShowProgressPopup("Requesting amount... ", "Please be patient");
			Singleton<WebService>.Instance.RequestForUserMoney(Singleton<GameManager>.Instance.thisUserDBID, requestedAmount.ToString(), OnRequestAmout);
			// Closing here means the room view is back before the server replies; only the
			// progress popup covers the wait.
			HideView();
            Singleton<UIManager1>.Instance.mainView.ToggleRoomView(true);
		}

	}

	public void OnCancle()
	{
		HideView();
		Singleton<UIManager1>.Instance.mainView.ToggleRoomView(true);
	}

	private void OnRequestAmout(WebService.CallbackStatus status, string response)
	{
		Singleton<UIManager1>.Instance.popupsView.HideProgressPopup();
		Debug.Log(response);
		if (status == WebService.CallbackStatus.Success)
		{
			Dictionary<string, object> json = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
			// Only the exact text "Done." counts as success, and any other msg on a successful
			// call is reported as insufficient dealer funds. The response must carry a msg key.
			if (json["msg"].ToString() == "Done.")
			{
				Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Request sent successfully.");
			}
			else
			{
				Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Insufficient dealer fund please try lower amout request.");
			}
		}
		else
		{
			Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Something went wrong please try again.");
		}
	}
}

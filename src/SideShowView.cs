/*
 * Presents an incoming side-show request and sends the local player's answer back over the appwarp
 * chat channel. ShowMessage stores the sender, the main user and the sender's bite value, and
 * compares that value with the local player's hand in TableInfo before showing the view. OnAccept
 * and OnDecline read that stored state, so ShowMessage must run first. Accepting either reports a
 * result or marks the local player as no longer playing, depending on that comparison.
 */
using UnityEngine;
/// <summary>
/// This class controle the Side show view which gives animations and message for the side show request.
/// </summary>
public class SideShowView : BaseView 
{
	public tk2dTextMesh messageText; // text mesh reference for displaying data.

	internal string senderUserId; // userId of the plater which requeted to show cards.
	internal string mainUserId; // userId of the main player.
	internal int senderBiteValue; // bitevalue of the sender.
	internal bool isMyBiteBigger; // check for bites

	private void Start() 
	{
		
	}
	
	private void OnEnable()
	{
	}
	
	private void OnDisable()
	{
	}
	
	private void Update()
	{
		
	}
	
	public void ShowMessage(string requestedUser, string userId, string mainUserId, int biteValue)
	{
		// Set all the viriable for further use.
		senderUserId = userId;
		this.mainUserId = mainUserId;
		senderBiteValue = biteValue;
		// A sender value lower than the local hand's sets isMyBiteBigger, and equal values give
		// false; for example, sender 3 against local 7 gives true, and 7 against 7 gives false.
		// The local player's id must be a key in generatedHands.
		if (senderBiteValue < Singleton<TableInfo>.Instance.generatedHands[Singleton<GameManager>.Instance.iam.id].biteValue)
		{
			isMyBiteBigger = true;
		}
		else
		{
			isMyBiteBigger = false;
		}
		messageText.text = requestedUser + " requested side show";
		ShowView();
	}
	
	public void HideMessage()
	{
		// Hide this view.
		HideView();
		// flush all the viriables.
		messageText.text = string.Empty;
		
	}
	
	/// <summary>
    /// Called when the user ccepts the request.
    /// </summary>
	private void OnAccept()
	{
		//Check whether the sender has the hand with smaller bite value, if yes then send pack cards request else don't.
		SideShowRequestData requestData;
		// When isMyBiteBigger holds, the acceptance carries 1 and nothing local changes. Otherwise
		// it carries 0, the local player is marked as not playing, and the updated player
		// structure is pushed as appwarp custom user data before the reply is sent.
		if ( isMyBiteBigger)
		{
			requestData = new SideShowRequestData(senderUserId, mainUserId, "true", 1, 0f);
		}
		else
		{
			requestData = new SideShowRequestData(senderUserId, mainUserId, "true", 0, 0f);
			Singleton<GameManager>.Instance.UpdateJoinedPlayerIsPlaying(false, Singleton<GameManager>.Instance.iam.id);
			appwarp.GetInstance().SetCustomUserData(Singleton<GameManager>.Instance.iam.id, Utility.ParsePlayerStructureToJson(Singleton<GameManager>.Instance.iam));
		}
		appwarp.GetInstance().SendChat(Newtonsoft.Json.JsonConvert.SerializeObject(requestData));
		HideView();
	}
	
	/// <summary>
    /// Called when the user declines the side show request.
    /// </summary>
	public void OnDecline()
	{
		// A decline always carries "false" and 0, whatever the bite comparison gave.
		SideShowRequestData requestData = new SideShowRequestData(senderUserId, mainUserId, "false", 0, 0f);
		appwarp.GetInstance().SendChat(Newtonsoft.Json.JsonConvert.SerializeObject(requestData));
		HideView();
	}
}

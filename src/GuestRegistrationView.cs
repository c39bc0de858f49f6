/*
 * Runs the guest sign-in screen. The player picks an avatar by a one-based pictureID and enters a
 * name; a password is also entered for the web-service path. OnLogin signs in locally at once.
 * OnWSLogIn sends the name and password to WebService, and OnLogInComplete handles the reply. Both
 * paths store the name and picture in DataManager, pass them to GameManager with the stored token
 * amount, fill the main view's labels and raise RaiseOnLoginToNetwork(false).
 */
using UnityEngine;
using System.Collections.Generic;

public class GuestRegistrationView : BaseView {
	
	public tk2dUITextInput 					textInput;
	public tk2dUITextInput 					passwordInput;
	
	public SpriteRenderer					selectedSpriterenderer;
	
	
	/// <summary>
	/// One-based: sprite index = pictureID - 1.
	/// </summary>
	public int								pictureID = 1;
	
	public override void OnEnable ()
	{
		base.OnEnable ();
		string[] users = new string[]{"A", "Alpha", "Bravo", "Charlie", "Delta", "Echo", "Foxtrot", "Golf", "Hotel", "India", "DD", "EE", "ASD"};	
		
		int picNo = Random.Range(0, users.Length);

		pictureID = DataManager.instance.ProfilePictureID;		
		// Restores the saved avatar. The clamp keeps the index inside the sprite array: with 10
		// sprites, pictureID 0 gives index 0 and pictureID 15 gives index 9.
		selectedSpriterenderer.sprite = GameManager.Instance.pictureSprites[Mathf.Clamp(pictureID -1 , 0, GameManager.Instance.pictureSprites.Length-1)];
	}
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape goes back to the initial view before this view hides.
			UIManager1.Instance.initialView.ShowView();
			HideView();
		}
	}
	
	public void OnLogin()
	{
		GameManager.Instance.isLoginWithFB = false;
		DataManager.instance.ProfileName = textInput.Text;
		DataManager.instance.ProfilePictureID =pictureID;
		
		// The profile name is passed in two argument positions, and the picture ID is passed as
		// text.
		GameManager.Instance.SetIdAndUserName(DataManager.instance.ProfileName, DataManager.instance.ProfileName, DataManager.instance.UserTokens, true, pictureID.ToString());
		GameManager.Instance.SetMyAmount(DataManager.instance.UserTokens);
		
		UIManager1.Instance.mainView.userMoney.text = GameManager.Instance.iam.totalAmountHave.ToString();
		UIManager1.Instance.mainView.userName.text = GameManager.Instance.iam.name.ToString();
		UIManager1.Instance.mainView.userFbId.text = GameManager.Instance.iam.id.ToString();
		// This lookup is not clamped: profilePictureID must parse to an integer from 1 to the
		// sprite count.
		UIManager1.Instance.mainView.userImgSpriteRenderer.sprite = GameManager.Instance.pictureSprites[int.Parse(GameManager.Instance.iam.profilePictureID) - 1];
        GameDelegate.RaiseOnLoginToNetwork(false);
	}
	
	public void OnWSLogIn()
	{
		
		WebService.Instance.LogIn(textInput.Text, passwordInput.Text, OnLogInComplete);
		// The popup opens after the request starts; OnLogInComplete hides it first, whatever the
		// outcome.
		UIManager1.Instance.popupsView.ShowProgressPopup("Logging in... ", "Please be patient");
	}
	
	/// <summary>
	/// Each OnCartoonCharcterN handler sets pictureID to N and previews it; the clamp keeps the
	/// index valid if there are fewer than N sprites.
	/// </summary>
	public void OnCartoonCharcter1()
	{
		pictureID = 1;	
		selectedSpriterenderer.sprite = GameManager.Instance.pictureSprites[Mathf.Clamp(pictureID - 1 , 0, GameManager.Instance.pictureSprites.Length -1)];
	}
	public void OnCartoonCharcter2()
	{
		pictureID = 2;
	
		selectedSpriterenderer.sprite = GameManager.Instance.pictureSprites[Mathf.Clamp(pictureID - 1 , 0, GameManager.Instance.pictureSprites.Length -1)];
	}
	public void OnCartoonCharcter3()
	{
		pictureID = 3;
	
		selectedSpriterenderer.sprite = GameManager.Instance.pictureSprites[Mathf.Clamp(pictureID - 1 , 0, GameManager.Instance.pictureSprites.Length -1)];
	}
	public void OnCartoonCharcter4()
	{
		pictureID = 4;
	
		selectedSpriterenderer.sprite = GameManager.Instance.pictureSprites[Mathf.Clamp(pictureID - 1 , 0, GameManager.Instance.pictureSprites.Length -1)];
	}
	public void OnCartoonCharcter5()
	{
		pictureID = 5;
	
		selectedSpriterenderer.sprite = GameManager.Instance.pictureSprites[Mathf.Clamp(pictureID - 1 , 0, GameManager.Instance.pictureSprites.Length -1)];
	}
	public void OnCartoonCharcter6()
	{
		pictureID = 6;
		selectedSpriterenderer.sprite = GameManager.Instance.pictureSprites[Mathf.Clamp(pictureID - 1 , 0, GameManager.Instance.pictureSprites.Length -1)];
	}
	public void OnCartoonCharcter7()
	{
		pictureID = 7;
		selectedSpriterenderer.sprite = GameManager.Instance.pictureSprites[Mathf.Clamp(pictureID - 1 , 0, GameManager.Instance.pictureSprites.Length -1)];
	}
	public void OnCartoonCharcter8()
	{
		pictureID = 8;
		selectedSpriterenderer.sprite = GameManager.Instance.pictureSprites[Mathf.Clamp(pictureID - 1 , 0, GameManager.Instance.pictureSprites.Length -1)];
	}
	public void OnCartoonCharcter9()
	{
		pictureID = 9;
		selectedSpriterenderer.sprite = GameManager.Instance.pictureSprites[Mathf.Clamp(pictureID - 1 , 0, GameManager.Instance.pictureSprites.Length -1)];
	}
	public void OnCartoonCharcter10()
	{
		pictureID = 10;
		selectedSpriterenderer.sprite = GameManager.Instance.pictureSprites[Mathf.Clamp(pictureID - 1 , 0, GameManager.Instance.pictureSprites.Length -1)];
	}
	void OnLogInComplete(WebService.CallbackStatus status, string response)
	{
		UIManager1.Instance.popupsView.HideProgressPopup();
		if(status == WebService.CallbackStatus.Success)
		{
			// The reply must be a JSON object with "result" and, on success, a "msg" object
			// holding "Name".
			Dictionary<string, object> data = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
			// The result is compared as the text "true".
			if(data["result"].ToString() == "true")
			{
				Dictionary<string, object> msg = data["msg"] as Dictionary<string, object> ;
				
				GameManager.Instance.isLoginWithFB = false;
				DataManager.instance.ProfileName = msg["Name"].ToString();
				// The picture comes from the local selection, not from the reply.
				DataManager.instance.ProfilePictureID =pictureID;
		
				GameManager.Instance.SetIdAndUserName(DataManager.instance.ProfileName, DataManager.instance.ProfileName, DataManager.instance.UserTokens, true, pictureID.ToString());
				GameManager.Instance.SetMyAmount(DataManager.instance.UserTokens);
				
				UIManager1.Instance.mainView.userMoney.text = GameManager.Instance.iam.totalAmountHave.ToString();
				UIManager1.Instance.mainView.userName.text = GameManager.Instance.iam.name.ToString();
				UIManager1.Instance.mainView.userFbId.text = GameManager.Instance.iam.id.ToString();
				UIManager1.Instance.mainView.userImgSpriteRenderer.sprite = GameManager.Instance.pictureSprites[int.Parse(GameManager.Instance.iam.profilePictureID) - 1];
		
				GameDelegate.RaiseOnLoginToNetwork(false);
				
			}
			else
			{
				UIManager1.Instance.messageView.ShowMessage("TeenPatti", "Invalid UserName or Password");
			}
			
		}
		else
		{
			
			// Any status other than Success is reported as a connection problem.
			UIManager1.Instance.messageView.ShowMessage("TeenPatti", "Please check your internet connection");
		}
	}	
}

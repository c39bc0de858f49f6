/*
 * Handles both the log-in and registration screens and switches between them by activating one of
 * two GameObjects. Log-in sends the typed credentials to WebService. On success it loads the
 * user's rooms, profile and money into GameManager and DataManager, updates the main view and
 * raises the login event. Registration first runs ValidateForm, which stops at the first bad field
 * with a single message, then posts a URL-encoded form. Each request shows a progress popup that
 * its callback hides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SignInRegistrationView : BaseView 
{
	public GameObject signInGO;
	public GameObject registerGO;
	
	public tk2dUITextInput textInput;
	public tk2dUITextInput passwordInput;
	public SpriteRenderer selectedSpriterenderer;

	public tk2dUITextInput registerName;
	public tk2dUITextInput registerUserName;
	public tk2dUITextInput registerEmail;
	public tk2dUITextInput registerPassword;
	public tk2dUIToggleButtonGroup genderButtonGroup;
	public tk2dUITextInput registerDD;
	public tk2dUITextInput registerMM;
	public tk2dUITextInput registerYYYY;

	/// <summary>
	/// Reset to 1 on every enable and passed as the profile picture id at log-in.
	/// </summary>
	public int pictureID =  1;

	public override void OnEnable()
	{
		base.OnEnable();
		pictureID = 1;
		// Index pictureID - 1 is clamped into the sprite array, so id 1 shows the first sprite, id
		// 0 also shows the first, and any id past the end shows the last.
		selectedSpriterenderer.sprite = Singleton<GameManager>.Instance.pictureSprites[Mathf.Clamp(pictureID - 1, 0, Singleton<GameManager>.Instance.pictureSprites.Length - 1)];

	}

	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Singleton<UIManager1>.Instance.initialView.ShowView();
			HideView();
		}
	}

	public void OnWSLogIn()
	{
		Singleton<WebService>.Instance.LogIn(textInput.Text, passwordInput.Text, OnLogInComplete);
		Singleton<UIManager1>.Instance.popupsView.ShowProgressPopup("Logging in... ", "Please be patient");
	}

	public void OnWSRegister()
	{
		if (ValidateForm())
		{
			string name = registerName.Text;
			string userName = registerUserName.Text;
			string email = registerEmail.Text;
			string password = registerPassword.Text;
			// Index 0 of the gender group means male; any other index becomes female.
			string genderStr = (genderButtonGroup.SelectedIndex == 0) ? "male" : "female";
			// Parts are joined as typed, with no padding, so day 5, month 3 and year 1990 give
			// "5.3.1990".
			string dob = registerDD.Text + "." + registerMM.Text + "." + registerYYYY.Text;
			
			string registerStr = "user_name=" + WWW.EscapeURL(userName) + "&password=" + WWW.EscapeURL(password) + "&name=" + WWW.EscapeURL(name) + "&email=" + WWW.EscapeURL(email) + "&dob=" + WWW.EscapeURL(dob) + "&gender=" + genderStr + "&role=User";

			Singleton<WebService>.Instance.Register(registerStr, OnRegisterUser);
			Singleton<UIManager1>.Instance.popupsView.ShowProgressPopup("Registering... ", "Please be patient");
		}
	}

	public void OnBackToRegister()
	{
		signInGO.SetActive(false);
		registerGO.SetActive(true);
	}

	public void OnBackToSignIn()
	{
		registerGO.SetActive(false);
		signInGO.SetActive(true);
	}

	/// <summary>
	/// Fields are checked in the order name, user name, email, password, day, month, year. A value
	/// equal to its placeholder label counts as empty.
	/// </summary>
	private bool ValidateForm()
	{
		if (registerName.Text == "Name" || registerName.Text == string.Empty)
		{
			// Set remote message view
			Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Invalid name");
			return false;
		}
		
		if (registerUserName.Text == "UserName" || registerUserName.Text == string.Empty)
		{
			// Set remote message view
			Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Invalid user name");
			return false;
		}
		
		// The email must also match the pattern in IsValidEmail.
		if (registerEmail.Text == "Email" || registerEmail.Text == string.Empty || !IsValidEmail(registerEmail.Text))
		{
			// Set remote message view
			Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Invalid email");
			return false;
		}
		
		if (registerPassword.Text == "Password" || registerPassword.Text == string.Empty)
		{
			// Set remote message view
			Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Please enter password");
			return false;
		}
		
		if (registerDD.Text == "DD" || registerDD.Text == string.Empty)
		{
			// Set remote message view
			Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Invalid date");
			return false;
		}

		try
		{
			// int.Parse throws FormatException for non-digits and OverflowException beyond the int
			// range; both are caught below and reported as an invalid date.
			int d = int.Parse(registerDD.Text);
			// The day range is 1 to 31 for every month, so a combination such as 31.2 still
			// passes.
			if (d < 1 || d > 31)
			{
				// Set remote message view
				Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Invalid date");
				return false;
			}
		}
		catch (Exception e) when (e is FormatException || e is OverflowException)
		{
			// Set remote message view
			Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Invalid date");
				return false;
		}
		
		if (registerMM.Text == "MM" || registerMM.Text == string.Empty)
		{
			// Set remote message view
			Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Invalid month");
			return false;
		}

		try
		{
			int m = int.Parse(registerMM.Text);
			if (m < 1 || m > 12)
			{
				// Set remote message view
				Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Invalid month");
				return false;
			}
		}
		catch (Exception e) when (e is FormatException || e is OverflowException)
		{
			// Set remote message view
			Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Invalid month");
				return false;
		}
		
		if (registerYYYY.Text == "YYYY" || registerYYYY.Text == string.Empty)
		{
			// Set remote message view
			Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Invalid year");
			return false;
		}

		try
		{
			// The year must lie between 1900 and the fixed upper bound in this condition.
			int y = int.Parse(registerYYYY.Text);
			if (y < 1900 || y > 2015)
			{
				// Set remote message view
				Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Invalid year");
				return false;
			}
		}
		catch (Exception e) when (e is FormatException || e is OverflowException)
		{
			// Set remote message view
			Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Invalid year");
			return false;
		}
		return true;
	}

	private bool IsValidEmail(string email)
	{
		// The pattern rejects a leading dot, a dot just before the @ and two dots in a row in the
		// local part, which may also be a quoted string. It requires a domain with at least one
		// dot that ends in letters.
		string MatchEmailPattern =
			@"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|"
			+ @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)"
			+ @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";
		// No RegexOptions are passed, so matching is case-sensitive. An uppercase letter in the
		// local part, or at the start or end of the domain, fails to match.
		System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(MatchEmailPattern);
		return rx.IsMatch(email);
	}

	#region Web service callback 
	private void OnLogInComplete(WebService.CallbackStatus status, string response)
	{
		Singleton<UIManager1>.Instance.popupsView.HideProgressPopup();
		if (status == WebService.CallbackStatus.Success)
		{
			Dictionary<string, object> json = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
			if (json["result"].ToString() == "true")
			{
				Dictionary<string, object> dataDict = json["msg"] as Dictionary<string, object>;
				List<object> rooms = dataDict["room"] as List<object>;
				// The room list is cleared before refilling, so a repeated log-in does not
				// duplicate rooms.
				Singleton<GameManager>.Instance.thisUserVirtualRooms.Clear();

				foreach (object room in rooms)
				{
					Dictionary<string, object> roomData = room as Dictionary<string, object>;
					CustomRoom customRoom = new CustomRoom();
					// Each room entry must carry all seven keys read here, and every value is
					// stored as a string.
					customRoom.dealerId = roomData["dealer_id"].ToString();
					customRoom.dealerName = roomData["dealer_name"].ToString();
					customRoom.dealerPercentage = roomData["DealerPercentage"].ToString();
					customRoom.dealerMoney = roomData["DealerMoney"].ToString();
					customRoom.roomName = roomData["room_name"].ToString();
					customRoom.roomId = roomData["room_id"].ToString();
					customRoom.bootAmount = roomData["boot_amount"].ToString();
					Singleton<GameManager>.Instance.thisUserVirtualRooms.Add(customRoom);
				}
				Singleton<GameManager>.Instance.isLoginWithFB = false;
				DataManager.instance.ProfileName = dataDict["Name"].ToString();
				DataManager.instance.ProfilePictureID = 1;
				Singleton<GameManager>.Instance.thisUserDBID = dataDict["user_id"].ToString();
				// The first room's dealer becomes the table dealer; with no rooms, the previous
				// thisTableDealerID is left unchanged.
				if (Singleton<GameManager>.Instance.thisUserVirtualRooms.Count > 0)
				{
					Singleton<GameManager>.Instance.thisTableDealerID = Singleton<GameManager>.Instance.thisUserVirtualRooms[0].dealerId;
				}
				// The profile name is passed for both of the first two arguments, together with
				// pictureID, which OnEnable set to 1.
				Singleton<GameManager>.Instance.SetIdAndUserName(DataManager.instance.ProfileName, DataManager.instance.ProfileName, DataManager.instance.UserTokens, true, pictureID.ToString());
				// TotalMoney goes through float.Parse. The main view's money, name, id and picture
				// are then read back from iam rather than from the response.
				Singleton<GameManager>.Instance.SetMyAmount(float.Parse(dataDict["TotalMoney"].ToString()));
				Singleton<UIManager1>.Instance.mainView.userMoney.text = Singleton<GameManager>.Instance.iam.totalAmountHave.ToString();
				Singleton<UIManager1>.Instance.mainView.userName.text = Singleton<GameManager>.Instance.iam.name.ToString();
				Singleton<UIManager1>.Instance.mainView.userFbId.text = Singleton<GameManager>.Instance.iam.id.ToString();
				// profilePictureID is a 1-based string, so "1" selects pictureSprites[0].
				Singleton<UIManager1>.Instance.mainView.userImgSpriteRenderer.sprite = Singleton<GameManager>.Instance.pictureSprites[int.Parse(Singleton<GameManager>.Instance.iam.profilePictureID) - 1];
				// Raised only after GameManager and the main view are filled in.
				GameDelegate.RaiseOnLoginToNetwork(false);
			}
			else
			{
				// login failed
				Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Invalid UserName or Password");
			}
		}
		else
		{
			// show someting went wrong
			Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "Please check your internet connection");
		}
	}

	private void OnRegisterUser(WebService.CallbackStatus status, string response)
	{
		Singleton<UIManager1>.Instance.popupsView.HideProgressPopup();
		// {"result":true,"msg":1}
		if (status == WebService.CallbackStatus.Success)
		{
			Debug.Log(response);
			Dictionary<string, object> json = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
			// result is read as a JSON boolean, and when it is false the server's msg text is
			// shown as is. A non-success status only hides the popup.
			if ((bool)json["result"])
				Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", "New user registered successfully please active your acount to log in.");
			else
				Singleton<UIManager1>.Instance.messageView.ShowMessage("TeenPatti", json["msg"].ToString());
		}
	}
	#endregion
}

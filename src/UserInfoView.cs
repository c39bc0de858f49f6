/*
 * Shows another player's profile from GameManager.joinedPlayers and lets the user tip that player
 * chips or send a private chat message. ShowView fills the fields and records viewUserID, which
 * the chip and chat actions then use as the recipient. The tip amount lives only in the
 * chipsAmount text: the plus, minus and slider handlers rewrite it, and OnSendChips parses it back
 * when sending.
 */
using System;
using UnityEngine;

public class UserInfoView : BaseView 
{
	public SpriteRenderer userImageSprite;
	public tk2dTextMesh userName;
	public tk2dTextMesh levelText;
	public tk2dTextMesh chipsUserHaveText;
	public tk2dTextMesh chipsText;
	public tk2dTextMesh chipsWonText;
	public tk2dTextMesh handsWonText;
	public tk2dTextMesh chipsAmount;

	public tk2dUIProgressBar amountProgressBar;

	public string viewUserID;

	public GameObject buttons;

	public BaseView chatView;

	public tk2dUITextInput chatText;

	public GameObject plusButton;
	public GameObject minusButton;

	public override void Update()
	{
		base.Update();
		// GetKey is true on every frame the key is held, not only the first, so HideView runs
		// repeatedly while Escape stays down.
		if (Input.GetKey(KeyCode.Escape))
		{
			HideView();
		}
	}

	private void OnEnable()
	{
		
	}

	public void OnPlusTip()
	{
		// Doubles the current tip, clamped between 10 and 90% of the local player's total; with a
		// total of 1000, a tip of 800 becomes 900 rather than 1600.
		long val = (long)Mathf.Clamp(float.Parse(chipsAmount.text) * 2, 10, Singleton<GameManager>.Instance.iam.totalAmountHave * 0.9f);
		chipsAmount.text = string.Empty + val;
	}

	public void OnMinusTip()
	{
		// Halving uses the same bounds, so the result never drops below 10 when the total allows
		// it.
		long val = (long)Mathf.Clamp(float.Parse(chipsAmount.text) / 2, 10, Singleton<GameManager>.Instance.iam.totalAmountHave * 0.9f);
		chipsAmount.text = string.Empty + val;
	}

	public void OnTipValueChange()
	{
		long val = long.Parse(chipsAmount.text);
		// At exactly 20480 only minus is offered, and at exactly 10 only plus; every other value
		// shows both buttons.
		if (val == 20480)
		{
			plusButton.SetActive(false);
			minusButton.SetActive(true);
		}
		else if (val == 10)
		{
			plusButton.SetActive(true);
			minusButton.SetActive(false);
		}
		else
		{
			plusButton.SetActive(true);
			minusButton.SetActive(true);
		}
	}

	public void OnScrollAmountSlider()
	{
		// The slider spans 0 to 80% of the local player's total, truncated to whole chips; with a
		// total of 5000, a slider value of 0.5 gives 2000.
		chipsAmount.text = string.Empty + (long)(Singleton<GameManager>.Instance.iam.totalAmountHave * 0.8f * amountProgressBar.Value);
	}


	public void ShowView(string userID)
	{
		chatView.HideView();
		PlayerStructure player = Singleton<GameManager>.Instance.joinedPlayers[userID];
		viewUserID = userID;
		userName.text = player.name;
		levelText.text = string.Empty + player.level;
		chipsUserHaveText.text = string.Empty + player.totalAmountHave;
		// A positive tokenSpent is shown as a loss and zero or a negative value as a win, always
		// as a whole absolute number.
		if (player.tokenSpent > 0f)
		{
			chipsWonText.text = string.Empty + (long)(Mathf.Abs(player.tokenSpent));
			chipsText.text = "Chips Loss :";
		}
		else
		{
			chipsWonText.text = string.Empty + (long)(Mathf.Abs(player.tokenSpent));
			chipsText.text = "Chips Won :";
		}
		handsWonText.text = string.Empty+ player.handsWon + "/" + player.handsPlayed;

		// The action buttons are hidden when the user views their own profile.
		if (userID.Equals(Singleton<GameManager>.Instance.iam.id))
		{
			buttons.SetActive(false);
		}
		else
		{
			buttons.SetActive(true);
		}

		// A cached image comes first. Otherwise guests get the sprite at their 1-based picture id,
		// and everyone else gets the first sprite.
		if (Singleton<UIManager1>.Instance.cashedUserImages.ContainsKey(userID))
		{
			userImageSprite.sprite = Singleton<UIManager1>.Instance.cashedUserImages[userID];

		}
		else if (Singleton<GameManager>.Instance.joinedPlayers[userID].isPlayingAsGuest)
		{
			userImageSprite.sprite = Singleton<GameManager>.Instance.pictureSprites[int.Parse(Singleton<GameManager>.Instance.joinedPlayers[userID].profilePictureID) - 1];
		}
		else
		{
			userImageSprite.sprite = Singleton<GameManager>.Instance.pictureSprites[0];
		}
		base.ShowView();
	}

	public void OnBlock()
	{
		
	}

	public void OnMessage()
	{
		chatText.Text = string.Empty;
		chatView.ShowView();
	}

	public void OnSendChips()
	{
		// GameManager is told about the local player's amount first, storage is then updated for
		// the recipient, and ChipsSendData is then sent over the appwarp chat channel. The text
		// must be a whole number for long.Parse to succeed.
		Singleton<GameManager>.Instance.CheckIsAmountSetToMe(Singleton<GameManager>.Instance.iam.id, float.Parse(chipsAmount.text), false);
		Singleton<StorageApi>.Instance.UpdateAmount(viewUserID, long.Parse(chipsAmount.text));
		ChipsSendData chipsInfo = new ChipsSendData(Singleton<GameManager>.Instance.iam.name, viewUserID, float.Parse(chipsAmount.text));
		string jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(chipsInfo);
		appwarp.GetInstance().SendChat(jsonStr);
		HideView();
	}

	public void OnSendChat()
	{
		// true marks a private message addressed to viewUserID, and the typed text is trimmed
		// before sending.
		ChatData chatData = new ChatData(GameMessageState.ChatData, true, viewUserID, chatText.Text.Trim());
		string chatJson = Newtonsoft.Json.JsonConvert.SerializeObject(chatData);
		appwarp.GetInstance().SendChat(chatJson);
		HideView();
	}

	public void OnCancelChat()
	{
		chatView.HideView();
	}

	public void OnEmtyCollider()
	{
		chatView.HideView();
	}
}

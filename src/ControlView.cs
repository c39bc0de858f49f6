/*
 * Runs the local player's betting panel. It slides in and out with the CONTROL_PANEL animation,
 * decides which of the blind, chaal, plus/minus, pack, side-show and show buttons are usable, and
 * turns clicks into MoveData or side-show requests sent over the network.
 * InitializeButtonDelegates must run before OnEnable, because OnEnable subscribes to the
 * tk2dUIItem fields it fills. State kept between turns (isBlind, blindCounter,
 * isPreviousUserHasChaled) steers SetControlFixtures and OnSee. A game-state message with isStart
 * resets the blind state for a new round, and the chaal amount itself lives on GameManager.
 */
using UnityEngine;
using System.Collections;

public class ControlView : BaseView
{
	public Animation buttonAnimation;

	public GameObject blindButton;
	public GameObject chalButton;
	public GameObject plusChalButton;
	public GameObject minusChalButton;
	public GameObject packButton;
	public GameObject slideShowButton;
	public GameObject showButton;

	public tk2dTextMesh challAmountText;

	/// <summary>
	/// When false, an unavailable button stays visible with its Deactive overlay shown; when true,
	/// the button object itself is hidden. Plus and minus chaal use the overlay in both modes.
	/// </summary>
	public bool isNewControlView;

	tk2dUIItem blindButtonItem;
	tk2dUIItem chalButtonItem;
	tk2dUIItem plusChalButtonItem;
	tk2dUIItem minusChalButtonItem;
	tk2dUIItem packButtonItem;
	tk2dUIItem slideShowButtonItem;
	tk2dUIItem showButtonItem;

	/// <summary>
	/// Child objects named Deactive, looked up in InitializeButtonDelegates.
	/// </summary>
	GameObject blindDeactive;
	GameObject chalDeactive;
	GameObject plusChalDeactive;
	GameObject minusChalDeactive;
	GameObject packDeactive;
	GameObject slideDeactive;
	GameObject showDeactive;

	/// <summary>
	/// Counts the blinds this player has played this round; OnGameStateDataReceived resets it when
	/// a round starts.
	/// </summary>
	internal int blindCounter = 0;

	internal bool isBlind = true;
	internal bool isPreviousUserBlind = false;

	/// <summary>
	/// Set while the reverse animation plays, so repeated HideView calls do not restart it;
	/// MonitorHiddenState clears it.
	/// </summary>
	bool isHiding = false;
	bool isPreviousUserHasChaled = false;

	public override void OnEnable()
	{
		base.OnEnable();
		blindButtonItem.OnClick += OnBlind;
		chalButtonItem.OnClick += OnChal;
		plusChalButtonItem.OnClick += OnPlusChal;
		minusChalButtonItem.OnClick += OnMinusChal;
		packButtonItem.OnClick += OnPackHand;
		slideShowButtonItem.OnClick += OnSlideShowHand;
		showButtonItem.OnClick += OnShowHand;

		GameNetworkMessageDelegate.onGameStateDataReceived += OnGameStateDataReceived;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		blindButtonItem.OnClick -= OnBlind;
		chalButtonItem.OnClick -= OnChal;
		plusChalButtonItem.OnClick -= OnPlusChal;
		minusChalButtonItem.OnClick -= OnMinusChal;
		packButtonItem.OnClick -= OnPackHand;
		slideShowButtonItem.OnClick -= OnSlideShowHand;
		showButtonItem.OnClick -= OnShowHand;

		GameNetworkMessageDelegate.onGameStateDataReceived -= OnGameStateDataReceived;
	}

	/// <summary>
	/// Plays the panel animation forward from the start, shows the minimum chaal, vibrates, then
	/// sets the buttons from isChal before showing the base view. Unless SetControlFixtures returns
	/// early, SetChaalAmount then replaces the label with the current chaal.
	/// </summary>
	public void ShowView(bool isChal = false)
	{
		buttonAnimation.Stop();
		buttonAnimation[Literals.CONTROL_PANEL].speed = 1f;
		buttonAnimation[Literals.CONTROL_PANEL].time = 0f;
		buttonAnimation.Play(Literals.CONTROL_PANEL);
		challAmountText.text = "Rs. " + Singleton<GameManager>.Instance.minimumChaalAmount.ToString();

		Singleton<GameSettings>.Instance.Vibrate();

		SetControlFixtures(isChal);

		base.ShowView();
	}

	public override void HideView()
	{
		if (!isHiding)
		{
			if (gameObject.activeSelf)
			{
				buttonAnimation.Stop();
				// Playing at speed -1 from the clip's end runs the slide-in backwards.
				buttonAnimation[Literals.CONTROL_PANEL].speed = -1f;
				buttonAnimation[Literals.CONTROL_PANEL].time = buttonAnimation[Literals.CONTROL_PANEL].length;
				buttonAnimation.Play(Literals.CONTROL_PANEL);

				isHiding = true;
				StartCoroutine(MonitorHiddenState());
			}
		}
	}

	public void InitializeButtonDelegates()
	{



		// Must run before OnEnable, whose click subscriptions use these items.
		blindButtonItem = blindButton.GetComponent<tk2dUIItem>();
		chalButtonItem = chalButton.GetComponent<tk2dUIItem>();
		plusChalButtonItem = plusChalButton.GetComponent<tk2dUIItem>();
		minusChalButtonItem = minusChalButton.GetComponent<tk2dUIItem>();
		packButtonItem = packButton.GetComponent<tk2dUIItem>();

		slideShowButtonItem = slideShowButton.GetComponent<tk2dUIItem>();

		showButtonItem = showButton.GetComponent<tk2dUIItem>();

		blindDeactive = blindButton.transform.Find("Deactive").gameObject;
		chalDeactive = chalButton.transform.Find("Deactive").gameObject;
		plusChalDeactive = plusChalButton.transform.Find("Deactive").gameObject;
		minusChalDeactive = minusChalButton.transform.Find("Deactive").gameObject;
		packDeactive = packButton.transform.Find("Deactive").gameObject;
		slideDeactive = slideShowButton.transform.Find("Deactive").gameObject;
		showDeactive = showButton.transform.Find("Deactive").gameObject;
	}

	public void SetBliendButtonVisibility(bool visible)
	{
		if (!isNewControlView)
		{
			blindDeactive.SetActive(!visible);
		}
		else
		{
			blindButton.SetActive(visible);
		}
	}
	public void SetChalButtonVisibility(bool visible)
	{
		if (!isNewControlView)
		{
			chalDeactive.SetActive(!visible);
		}
		else
		{
			chalButton.SetActive(visible);
		}
	}
	public void SetPlusChalButtonVisibility(bool visible)
	{
		plusChalDeactive.SetActive(!visible);
	}
	public void SetMinusChalButtonVisibility(bool visible)
	{
		minusChalDeactive.SetActive(!visible);
	}
	public void SetPackButtonVisibility(bool visible)
	{
		if (!isNewControlView)
		{
			packDeactive.SetActive(!visible);
		}
		else
		{
			packButton.SetActive(visible);
		}
	}
	public void SetSlideShowButtonVisibility(bool visible)
	{
		if (!isNewControlView)
		{
			slideDeactive.SetActive(!visible);
		}
		else
		{
			slideShowButton.SetActive(visible);
		}
	}
	public void SetShowButtonVisibility(bool visible)
	{
		if (!isNewControlView)
		{
			showDeactive.SetActive(!visible);
		}
		else
		{
			showButton.SetActive(visible);
		}
	}

	public void ShowAllButtons()
	{
		SetShowButtonVisibility(true);
		// Side show is kept off even when every other button is enabled.
		SetSlideShowButtonVisibility(false);
		SetPackButtonVisibility(true);
		SetMinusChalButtonVisibility(true);
		SetPlusChalButtonVisibility(true);
		SetChalButtonVisibility(true);
		SetBliendButtonVisibility(true);
	}

	public void HideAllButtons()
	{
		SetShowButtonVisibility(false);
		SetSlideShowButtonVisibility(false);
		SetPackButtonVisibility(false);
		SetMinusChalButtonVisibility(false);
		SetPlusChalButtonVisibility(false);
		SetChalButtonVisibility(false);
		SetBliendButtonVisibility(false);
	}

	private void SetControlFixtures(bool isChal = false)
	{
		// Records whether the previous player made a chaal; a side show is offered only then, here
		// or later in OnSee.
		isPreviousUserHasChaled = isChal;
		SetMinusChalButtonVisibility(false);
		// If the current chaal exceeds the player's money, the panel closes, an error is shown and
		// the player is sent back to the lobby; no buttons are set.
		if (Singleton<GameManager>.Instance.currentChaalAmount > Singleton<GameManager>.Instance.iam.totalAmountHave)
		{
			HideView();
			Singleton<UIManager1>.Instance.messageView.ShowMessage("Error", "Not have enough amount");
			Singleton<UIManager1>.Instance.inGamePauseView.OnBackToLobby();
			return;
		}
		SetSlideShowButtonVisibility(false);
		// A blind player may raise while the chaal is below BlindAmountLimit, and a seen player
		// while it is below MaxChal; e.g. chaal 40 with a limit of 80 enables plus, and 80
		// disables it.
		if (isBlind)
		{
			if (Singleton<GameManager>.Instance.currentChaalAmount < Singleton<TableInfo>.Instance.BlindAmountLimit)
			{
				SetPlusChalButtonVisibility(true);
			}
			else
			{
				SetPlusChalButtonVisibility(false);
			}
			SetBliendButtonVisibility(true);
			SetChalButtonVisibility(false);
		}
		else
		{

			if (Singleton<GameManager>.Instance.currentChaalAmount < Singleton<TableInfo>.Instance.MaxChal)
			{
				SetPlusChalButtonVisibility(true);
			}
			else
			{
				SetPlusChalButtonVisibility(false);
			}
			SetChalButtonVisibility(true);

			SetBliendButtonVisibility(false);
			if (isChal) SetSlideShowButtonVisibility(true);
		}

		SetShowButtonVisibility(false);
		// Once blindCounter reaches MaxBlindLimit while still blind, playerSits[0].OnSee is
		// called.
		if (blindCounter >= Singleton<TableInfo>.Instance.MaxBlindLimit && isBlind)
		{
			Singleton<UIManager1>.Instance.gameview.playerSits[0].OnSee();
		}
		// Show is offered only when exactly two players are playing.
		if (Singleton<GameManager>.Instance.GetPlayingUserCount().Equals(2))
		{
			SetShowButtonVisibility(true);
		}
		SetChaalAmount(Singleton<GameManager>.Instance.currentChaalAmount);
	}

	private void SetChaalAmount(float chaalAmount)
	{
		// Clamped to 1..MaxChal; e.g. with MaxChal 100, doubling 80 gives 100 and halving 1 stays
		// 1.
		Singleton<GameManager>.Instance.currentChaalAmount = Mathf.Clamp(chaalAmount, 1f, Singleton<TableInfo>.Instance.MaxChal);
		challAmountText.text = "Rs." + Singleton<GameManager>.Instance.currentChaalAmount.ToString();

	}

	/// <summary>
	/// Waits until the reversed animation reaches time 0, then allows the next hide.
	/// </summary>
	private IEnumerator MonitorHiddenState()
	{
		while (buttonAnimation[Literals.CONTROL_PANEL].time != 0) yield return null;
		isHiding = false;
	}

	#region Control Button Delegates
	public void OnShowHand()
	{
		HideView();
		// Same target and amount as a chaal, with the seventh flag set.
		MoveData showHand = new MoveData(Singleton<GameManager>.Instance.iam.id, Singleton<GameManager>.Instance.GetPlayerIdBasedOnPosition(Singleton<GameManager>.Instance.GetNextTurnUserPos(Singleton<GameManager>.Instance.iam.playerPosition), false), Singleton<GameManager>.Instance.currentChaalAmount, false, false, false, true, false, false);
		Singleton<NetworkMessageManager>.Instance.SendGameMoveData(showHand);
	}

	public void OnSlideShowHand()
	{
		HideView();

		// A side show sends a request, with this player's hand value and stake, to the previous
		// player; the answer makes this player pack or chaal 0, which passes the turn on.

		string prevPId = Singleton<GameManager>.Instance.GetPlayerIdBasedOnPosition(Singleton<GameManager>.Instance.GetPrevTurnUserPos(Singleton<GameManager>.Instance.iam.playerPosition), false);


		SideShowRequestData sideShow = new SideShowRequestData(prevPId,
							   Singleton<GameManager>.Instance.iam.id,
							   string.Empty,
							   Singleton<TableInfo>.Instance.generatedHands[Singleton<GameManager>.Instance.iam.id].biteValue,
							   Singleton<GameManager>.Instance.currentChaalAmount);

		appwarp.GetInstance().SendChat(Newtonsoft.Json.JsonConvert.SerializeObject(sideShow));
	}

	public void OnPlusChal()
	{
		// Doubles the stake once; after that only minus is offered until it halves back.
		SetChaalAmount(Singleton<GameManager>.Instance.currentChaalAmount * 2f);
		SetPlusChalButtonVisibility(false);
		SetMinusChalButtonVisibility(true);
	}

	public void OnMinusChal()
	{
		SetChaalAmount(Singleton<GameManager>.Instance.currentChaalAmount / 2f);
		SetMinusChalButtonVisibility(false);
		SetPlusChalButtonVisibility(true);
	}
	public void OnChal()
	{
		HideView();

		MoveData chal = new MoveData(Singleton<GameManager>.Instance.iam.id, Singleton<GameManager>.Instance.GetPlayerIdBasedOnPosition(Singleton<GameManager>.Instance.GetNextTurnUserPos(Singleton<GameManager>.Instance.iam.playerPosition), false), Singleton<GameManager>.Instance.currentChaalAmount, false, false, false, false, false, false);
		Singleton<NetworkMessageManager>.Instance.SendGameMoveData(chal);
	}


	public void OnChal(int amount)
	{
		HideView();

		// Sends the given amount rather than currentChaalAmount, with no clamping.
		MoveData chal = new MoveData(Singleton<GameManager>.Instance.iam.id, Singleton<GameManager>.Instance.GetPlayerIdBasedOnPosition(Singleton<GameManager>.Instance.GetNextTurnUserPos(Singleton<GameManager>.Instance.iam.playerPosition), false), amount, false, false, false, false, false, false);
		Singleton<NetworkMessageManager>.Instance.SendGameMoveData(chal);
	}

	public void OnPackHand()
	{
		HideView();
		// A pack sends amount 0 with the fifth flag set.
		MoveData pack = new MoveData(Singleton<GameManager>.Instance.iam.id, Singleton<GameManager>.Instance.GetPlayerIdBasedOnPosition(Singleton<GameManager>.Instance.GetNextTurnUserPos(Singleton<GameManager>.Instance.iam.playerPosition), false), 0, false, true, false, false, false, false);
		Singleton<NetworkMessageManager>.Instance.SendGameMoveData(pack);
	}

	public void OnBlind()
	{
		// Counted before sending; SetControlFixtures compares it with MaxBlindLimit.
		blindCounter++;
		HideView();
		MoveData blind = new MoveData(Singleton<GameManager>.Instance.iam.id, Singleton<GameManager>.Instance.GetPlayerIdBasedOnPosition(Singleton<GameManager>.Instance.GetNextTurnUserPos(Singleton<GameManager>.Instance.iam.playerPosition), false), Singleton<GameManager>.Instance.currentChaalAmount, true, false, false, false, false, false);
		Singleton<NetworkMessageManager>.Instance.SendGameMoveData(blind);
	}

	public void OnStandUp()
	{

	}

	public void OnExit()
	{

	}

	public void OnSee()
	{
		// Seeing switches the player from blind to chaal and doubles the stake; e.g. 20 becomes
		// 40, clamped to MaxChal.
		isBlind = false;
		SetBliendButtonVisibility(false);
		if (isPreviousUserHasChaled)
		{
			SetSlideShowButtonVisibility(true);
		}
		SetChalButtonVisibility(true);
		SetChaalAmount(Singleton<GameManager>.Instance.currentChaalAmount * 2f);
	}
	#endregion Control Button Delegates

	void OnGameStateDataReceived(GameStateData gameStateData)
	{
		// A new round puts the player back into blind with no blinds counted.
		if (gameStateData.isStart)
		{
			isBlind = true;
			isPreviousUserBlind = false;
			blindCounter = 0;
		}

	}
}

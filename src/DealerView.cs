/*
 * Dealer panel that shows the current dealer's sprite, name, tips and how long it has dealt, and
 * lets the player tip or open the dealer list. Tipping has two stages: OnFirstTip swaps to the tip
 * controls starting at 10, plus and minus double or halve the label within 10..20480, and
 * OnSecondTip charges the amount, broadcasts TipData and reports it to the web service. The amount
 * is read back from tipText each time.
 */
using UnityEngine;
using Newtonsoft.Json;

public class DealerView : BaseView
{
	public SpriteRenderer dealerSpriteRenderer;
	public tk2dTextMesh dealerNameText;

	public GameObject tipsAndChangeDealer;
	public GameObject tipsAndSlider;

	public tk2dTextMesh tipAmountText;
	public tk2dTextMesh dealerTime;

	public DealerPurchaseView dealerPurchaseView;

	public BaseView dealersView;

	public GameObject dealerInfo;

	public tk2dUIProgressBar sliderValue;

	public tk2dUIScrollbar tipScroll;

	public tk2dTextMesh tipText;
	public GameObject plusButton;
	public GameObject minusButton;

	float tip;

	void OnEnable()
	{
		base.OnEnable();
		tip = 2f;
		tipScroll.Value = 0;
	}

	void Update()
	{
		base.Update();
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			HideView();
		}
	}

	public void OnPlusTip()
	{
		// E.g. 10 doubles to 20, and 20480 stays 20480.
		int value = Mathf.Clamp(int.Parse(tipText.text) * 2, 10, 20480);
		tipText.text = string.Empty + value;
		OnTipValueChange();

	}
	public void OnMinusTip()
	{
		// Integer halving: 30 gives 15, while 15 gives 7, which is raised to 10.
		int value = Mathf.Clamp(int.Parse(tipText.text) / 2, 10, 20480);
		tipText.text = string.Empty + value;
		OnTipValueChange();
	}

	public void OnTipValueChange()
	{
		int value = int.Parse(tipText.text);

		// The buttons change only at exactly 20480 or 10; any other value enables both.
		if (value == 20480)
		{
			plusButton.SetActive(false);
			minusButton.SetActive(true);
		}
		else if (value == 10)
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

	public void OnFirstTip()
	{
		tipsAndChangeDealer.SetActive(false);
		tipText.text = "10";
		OnTipValueChange();
		tipsAndSlider.SetActive(true);
	}

	public void OnSecondTip()
	{
		float amount = float.Parse(tipText.text);
		Singleton<GameManager>.Instance.CheckIsAmountSetToMe(Singleton<GameManager>.Instance.iam.id, amount, true);
		TipData tipData = new TipData(amount, Singleton<GameManager>.Instance.iam.name);
		string data = JsonConvert.SerializeObject(tipData);
		appwarp.GetInstance().SendChat(data);

		HideView();
		Singleton<UIManager1>.Instance.dealerView.HideView();
		Singleton<WebService>.Instance.UpdateDealerAmount(Singleton<GameManager>.Instance.thisTableDealerID, (System.Int64)amount, null);
	}
	public void OnTipCancel()
	{
		tipsAndChangeDealer.SetActive(true);
		tipsAndSlider.SetActive(false);
	}

	public void OnTipSlider()
	{
		// Maps the slider's 0..1 onto 2 up to 80% of the player's money, truncated to a whole
		// number; e.g. with 1000 and 0.5, 2 + (800 - 2) * 0.5 = 401.
		tip = (System.Int64)Mathf.Lerp(2f, Singleton<GameManager>.Instance.iam.totalAmountHave * 0.8f, sliderValue.Value);
		tipText.text = string.Empty + tip;
	}

	public void OnChangeDealer()
	{
		dealerInfo.SetActive(false);
		dealersView.ShowView();
	}

	public void OnEmptyCollider()
	{
		HideView();
	}

	public void ShowView()
	{
		base.ShowView();

		dealerInfo.SetActive(true);
		tipsAndChangeDealer.SetActive(true);
		tipsAndSlider.SetActive(false);
		// Resets the sub-panels so each opening starts on the dealer info.
		dealersView.HideView();
		dealerPurchaseView.HideView();

		dealerSpriteRenderer.sprite = Singleton<CardSuffler>.Instance.girls[Singleton<CardSuffler>.Instance.dealergirlID];

		dealerNameText.text = string.Empty + Singleton<CardSuffler>.Instance.girls[Singleton<CardSuffler>.Instance.dealergirlID].name;

		tipAmountText.text = string.Empty + Singleton<CardSuffler>.Instance.dealerTips;
		dealerTime.text = GetDealerTimeText(Time.time - Singleton<CardSuffler>.Instance.dealingStartTime);
	}

	private string GetDealerTimeText(float seconds)
	{
		// Uses the largest whole unit: 7300 s gives 2 Hours, 125 s gives 2 Minutes, and 59.6 s
		// rounds to 60 Seconds.
		if ((long)(seconds / 60 / 60) > 0) return "Dealing Since " + (long)(seconds / 60 / 60) + " Hours Ago";
		if ((long)(seconds / 60) > 0) return "Dealing Since " + (long)(seconds / 60) + " Minutes Ago";
		return "Dealing Since " + (Mathf.Round(seconds)) + " Seconds Ago";
	}
}

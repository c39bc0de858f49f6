/*
 * Confirms buying a dealer. ShowView stores the id and fills the sprite, price and name.
 * OnPurchase charges the shown price, broadcasts a DealerData message through SendChat and closes
 * both this view and the dealer view.
 */
using UnityEngine;
using Newtonsoft.Json;

public class DealerPurchaseView : BaseView
{
	public tk2dTextMesh nameText;
	public tk2dTextMesh priceText;
	public SpriteRenderer girlSpriteRender;

	int girlID;

	public void OnPurchase()
	{
		// The price is parsed back from its label, so the label must hold a plain number.
		Singleton<GameManager>.Instance.CheckIsAmountSetToMe(Singleton<GameManager>.Instance.iam.id, float.Parse(priceText.text), true);
		DealerData dealer = new DealerData(girlID, Singleton<GameManager>.Instance.iam.name);
		string data = JsonConvert.SerializeObject(dealer);
		appwarp.GetInstance().SendChat(data);


		HideView();
		Singleton<UIManager1>.Instance.dealerView.HideView();
	}

	public void OnCancel()
	{
		HideView();
	}

	public void OnEmptyCollider()
	{
		HideView();
	}

	public void ShowView(int girlID, int price, string name)
	{
		base.ShowView();
		this.girlID = girlID;

		girlSpriteRender.sprite = Singleton<CardSuffler>.Instance.girls[girlID];

		priceText.text = string.Empty + price;
		nameText.text = string.Empty + name;
	}
}

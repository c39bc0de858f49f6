/*
 * One selectable dealer entry. On Awake it labels itself with its sprite's name and its price, and
 * takes its id by parsing the object's name as an integer, so that name must be digits only. A
 * click opens the purchase view with these values.
 */
using UnityEngine;

public class DealerConfig : BaseView
{
	public int price;
	public tk2dTextMesh textName;
	public tk2dTextMesh textPrice;
	public int girlId;
	public tk2dUIItem uiItem;

	void Awake()
	{
		textName.text = string.Empty + transform.GetComponent<SpriteRenderer>().sprite.name;
		girlId = int.Parse(transform.name);
		textPrice.text = string.Empty + price;

	}

	void OnEnable()
	{
		uiItem.OnClick += OnDealer;
	}

	void OnDisable()
	{
		uiItem.OnClick -= OnDealer;
	}

	public void OnDealer()
	{
		Debug.Log(textName.text);
		Singleton<UIManager1>.Instance.dealerView.dealerPurchaseView.ShowView(girlId,price,textName.text);
	}
}

using UnityEngine;

/// <summary>
/// One gift button of a gift tab: choosing it shows that gift in the gift view, ready to buy.
/// </summary>
public class GiftItem : MonoBehaviour
{
	public GiftType giftType;
	public int giftPrice;
	public string giftName;
	public int giftID;

	public void OnGiftClick()
	{
		UIManager1.Instance.giftView.OnGiftClick(giftType, giftPrice, giftName, giftID);
	}
}

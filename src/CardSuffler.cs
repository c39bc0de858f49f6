using UnityEngine;

public class CardSuffler : Singleton<CardSuffler>
{
	public BaseView roundTextView;
	public tk2dTextMesh roundTextMessage;
	public Sprite[] girls;
	public int dealergirlID;
	public float dealerTips;
	public float dealingStartTime;

	public void SuffleCard(int threshold) { throw new System.NotImplementedException(); }
	public void StopAllGameCoroutines() { throw new System.NotImplementedException(); }
	public void SendTip(string sender, float tip, Transform from) { throw new System.NotImplementedException(); }
	public void SendDealerMoney(long amount) { throw new System.NotImplementedException(); }
	public void StartWinnerAmountAnimation(Transform winner) { throw new System.NotImplementedException(); }
}

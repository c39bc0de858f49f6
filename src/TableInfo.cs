using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The table of the current room: its boot and limits, the pot, and the hands dealt this round.
/// </summary>
public class TableInfo : Singleton<TableInfo>
{
	public tk2dTextMesh gameAmountText;
	public float BootAmount;
	public float GameAmount;
	public float MaxChal;
	public float BlindAmountLimit;
	public int MaxBlindLimit;
	public Dictionary<string, BiteValue> generatedHands = new Dictionary<string, BiteValue>();

	bool isPotLimitReached;

	/// <summary>
	/// The limits follow the boot: a seen stake up to the largest chaal, a blind stake up to half of
	/// it (a blind pays half), and at most four blinds before the cards must be seen.
	/// </summary>
	public void SetTableProperties()
	{
		MaxChal = Utility.GetMaxChaalAmount(BootAmount);
		BlindAmountLimit = MaxChal / 2f;
		MaxBlindLimit = 4;
	}

	/// <summary>
	/// Every client adds each stake it sees; the dabbo holder's client tells the table, once a round,
	/// that the pot has reached the table's limit.
	/// </summary>
	public void IncrementGameAmount(float amount)
	{
		GameAmount += amount;
		gameAmountText.text = "Rs. " + GameAmount;
		if (!isPotLimitReached && GameAmount >= Utility.GetPotLimit(BootAmount))
		{
			isPotLimitReached = true;
			if (GameManager.Instance.iam.hasDabbo)
			{
				NetworkMessageManager.Instance.SendPotLimitReachData(new PotLimitReachedData("18"));
			}
		}
	}

	public void RemoveHand(string userId)
	{
		if (generatedHands.ContainsKey(userId))
		{
			Destroy(generatedHands[userId].gameObject);
			generatedHands.Remove(userId);
		}
	}

	/// <summary>
	/// Clears the table for a new round, or on leaving it: the hands, the pot and its limit notice.
	/// </summary>
	public void ClearAllHands()
	{
		foreach (BiteValue hand in generatedHands.Values)
		{
			Destroy(hand.gameObject);
		}
		generatedHands.Clear();
		GameAmount = 0;
		gameAmountText.text = "Rs. 0";
		isPotLimitReached = false;
	}

	/// <summary>
	/// The players still playing whose hands rank highest: more than one on a tie.
	/// </summary>
	public Dictionary<string, BiteValue> GetWinner()
	{
		int best = int.MinValue;
		foreach (KeyValuePair<string, BiteValue> hand in generatedHands)
		{
			if (GameManager.Instance.GetIsPlaying(hand.Key) && hand.Value.biteValue > best)
			{
				best = hand.Value.biteValue;
			}
		}

		Dictionary<string, BiteValue> winners = new Dictionary<string, BiteValue>();
		foreach (KeyValuePair<string, BiteValue> hand in generatedHands)
		{
			if (GameManager.Instance.GetIsPlaying(hand.Key) && hand.Value.biteValue == best)
			{
				winners.Add(hand.Key, hand.Value);
			}
		}
		return winners;
	}
}

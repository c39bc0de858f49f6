using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The rank of a dealt hand of three cards, a card being suit * 13 + rank (rank 0 is a two, 12 an
/// ace). biteValue orders any two hands, higher wins and equal ties; biteName is the hand's kind.
/// </summary>
public class BiteValue : MonoBehaviour
{
	public int biteValue;
	public string biteName;

	static readonly string[] kinds = { "High Card", "Pair", "Colour", "Sequence", "Pure Sequence", "Trail" };

	/// <summary>
	/// Trail, pure sequence, sequence, colour, pair, high card; sequences run A-K-Q, A-2-3, K-Q-J
	/// down to 4-3-2, and hands of one kind are compared by their cards (a pair first by the pair).
	/// </summary>
	public void SetCards(List<int> cards)
	{
		List<int> ranks = cards.ConvertAll(c => c % 13);
		ranks.Sort();
		ranks.Reverse();
		bool colour = cards[0] / 13 == cards[1] / 13 && cards[1] / 13 == cards[2] / 13;
		int highCards = ranks[0] * 169 + ranks[1] * 13 + ranks[2];
		int sequence = -1;
		if (ranks[0] == 12 && ranks[1] == 1 && ranks[2] == 0)
		{
			sequence = 12;
		}
		else if (ranks[0] - 1 == ranks[1] && ranks[1] - 1 == ranks[2])
		{
			sequence = ranks[0] == 12 ? 13 : ranks[0];
		}

		int kind, key;
		if (ranks[0] == ranks[2]) { kind = 5; key = ranks[0]; }
		else if (sequence >= 0) { kind = colour ? 4 : 3; key = sequence; }
		else if (colour) { kind = 2; key = highCards; }
		else if (ranks[0] == ranks[1] || ranks[1] == ranks[2]) { kind = 1; key = ranks[1] * 13 + (ranks[0] == ranks[1] ? ranks[2] : ranks[0]); }
		else { kind = 0; key = highCards; }

		biteValue = kind * 2197 + key;
		biteName = kinds[kind];
	}
}

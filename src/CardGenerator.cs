using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Deals from one shuffled deck and builds the hand objects. A card is suit * 13 + rank (suits
/// clubs, diamonds, hearts, spades; rank 0 is a two, 12 an ace), so cardSprites holds the 52 faces
/// in that order: 2C..AC, 2D..AD, 2H..AH, 2S..AS.
/// </summary>
public class CardGenerator : MonoBehaviour
{
	public static CardGenerator instance;

	public Sprite[] cardSprites;

	static readonly string ranks = "23456789TJQKA";
	static readonly string suits = "CDHS";

	void Awake()
	{
		instance = this;
	}

	static string CardName(int card)
	{
		return string.Empty + ranks[card % 13] + suits[card / 13];
	}

	/// <summary>
	/// Three distinct cards for each id, from one deck shuffled afresh.
	/// </summary>
	public Dictionary<string, List<int>> GetHands(List<string> ids)
	{
		List<int> deck = new List<int>();
		for (int i = 0; i < 52; i++)
		{
			deck.Add(i);
		}
		for (int i = deck.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			int card = deck[i];
			deck[i] = deck[j];
			deck[j] = card;
		}

		Dictionary<string, List<int>> hands = new Dictionary<string, List<int>>();
		for (int i = 0; i < ids.Count; i++)
		{
			hands[ids[i]] = deck.GetRange(i * 3, 3);
		}
		return hands;
	}

	/// <summary>
	/// The hand of userId at a place on the table: a BiteValue ranking the cards, with one child per
	/// card showing its face (the seat then lays the children on its card places).
	/// </summary>
	public GameObject GetBite(List<int> cards, Vector3 at, string userId)
	{
		GameObject bite = new GameObject("Hand " + userId);
		bite.transform.position = at;
		foreach (int card in cards)
		{
			GameObject face = new GameObject(CardName(card));
			face.transform.parent = bite.transform;
			face.transform.localPosition = Vector3.zero;
			face.AddComponent<SpriteRenderer>().sprite = cardSprites[card];
		}
		bite.AddComponent<BiteValue>().SetCards(cards);
		return bite;
	}
}

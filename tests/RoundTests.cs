/*
 * Checks the round logic directly on components. Hand strength and names are checked through
 * BiteValue, dealing and card faces through CardGenerator, limits, pot text and winners through
 * TableInfo and GameManager, and seat mapping through Utility. Hands are written as rank-then-suit
 * pairs and turned into the 0–51 card numbers the game uses. Each component is put into a scene
 * with Engine.LoadScene before it is used.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The round's rules: hand ranking, dealing, the table's limits and winner, seat positions.</summary>
public class RoundTests
{
	// "AS" is the ace of spades, "TD" the ten of diamonds: card = suit * 13 + rank.
	static List<int> Cards(string hand)
	{
		// Worked example: AS gives 3 * 13 + 12 = 51, TD gives 1 * 13 + 8 = 21, and 2C gives 0.
		return hand.Split(' ').Select(c => "CDHS".IndexOf(c[1]) * 13 + "23456789TJQKA".IndexOf(c[0])).ToList();
	}

	static BiteValue Hand(string hand)
	{
		// Each hand gets its own GameObject, so BiteValue components never share state. The test
		// reads biteName and biteValue only after SetCards.
		BiteValue bite = new GameObject(hand).AddComponent<BiteValue>();
		bite.SetCards(Cards(hand));
		return bite;
	}

	[Fact]
	public void EachKindBeatsTheNextAndHandsOfAKindCompareByTheirCards()
	{
		// Strongest first; the weakest hand of a kind beats the strongest of the next kind.
		string[] descending = {
			"AS AD AH", "2S 2D 2H",
			"AS KS QS", "3H 2H AH", "KC QC JC", "4D 3D 2D",
			"AS KD QC", "3H 2S AD", "KC QD JH", "4S 3D 2C",
			"AH KH JH", "AH KH 9H", "5C 3C 2C",
			"AS AD KC", "KS KD 5C", "KH KC 4D", "2S 2D 3C",
			"AS KD JC", "AS 9D 5C", "AH 9C 4D", "5S 3D 2C" };
		string[] names = { "Trail", "Trail", "Pure Sequence", "Pure Sequence", "Pure Sequence", "Pure Sequence",
			"Sequence", "Sequence", "Sequence", "Sequence", "Colour", "Colour", "Colour",
			"Pair", "Pair", "Pair", "Pair", "High Card", "High Card", "High Card", "High Card" };
		for (int i = 0; i < descending.Length; i++)
		{
			Assert.Equal(names[i], Hand(descending[i]).biteName);
			// Neighbour comparisons chain into a strict order over all 21 hands. Because "3H 2H
			// AH" sits between A-K-Q and K-Q-J, ace-two-three must rank as the second-highest run.
			if (i > 0) Assert.True(Hand(descending[i - 1]).biteValue > Hand(descending[i]).biteValue, descending[i - 1] + " > " + descending[i]);
		}

		// Equal cards in other suits tie, whatever the order they were dealt in.
		Assert.Equal(Hand("AS KD 9C").biteValue, Hand("9D KC AH").biteValue);
		Assert.Equal(Hand("QS QD 7C").biteValue, Hand("7H QC QH").biteValue);
		Assert.Equal(Hand("5S 6D 7C").biteValue, Hand("7S 5H 6H").biteValue);
	}

	[Fact]
	public void EachPlayerGetsThreeDistinctCardsFromOneDeckAndAHandShowsItsFaces()
	{
		CardGenerator generator = new GameObject("CardGenerator").AddComponent<CardGenerator>();
		// Fifty-two sprites named by index let the check below tell which card face each child
		// shows.
		generator.cardSprites = Enumerable.Range(0, 52).Select(i => new Sprite { name = "card" + i }).ToArray();
		Engine.LoadScene(generator.gameObject);

		List<string> ids = new List<string> { "a", "b", "c", "d", "e", "f" };
		Dictionary<string, List<int>> hands = CardGenerator.instance.GetHands(ids);
		// Keys must come back in the order the ids were given, not just as the same set.
		Assert.Equal(ids, hands.Keys);
		Assert.All(hands.Values, h => Assert.Equal(3, h.Count));
		List<int> dealt = hands.Values.SelectMany(h => h).ToList();
		// Eighteen distinct values across six hands show that no card was dealt twice.
		Assert.Equal(18, dealt.Distinct().Count());
		Assert.All(dealt, c => Assert.InRange(c, 0, 51));

		GameObject bite = generator.GetBite(Cards("AS KS QS"), new Vector3(1, 2, 0), "a");
		Assert.Equal(new Vector3(1, 2, 0), bite.transform.position);
		Assert.Equal("Pure Sequence", bite.GetComponent<BiteValue>().biteName);
		// By the Cards formula, AS, KS and QS are 51, 50 and 49, so the children show the faces in
		// the order the cards were passed.
		Assert.Equal(new[] { "card51", "card50", "card49" }, Enumerable.Range(0, bite.transform.childCount)
			.Select(i => bite.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite.name));
	}

	static GameManager Table(out TableInfo table)
	{
		GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
		table = new GameObject("TableInfo").AddComponent<TableInfo>();
		// The pot text is read after IncrementGameAmount and ClearAllHands, so the table gets a
		// text mesh as its child.
		table.gameAmountText = new GameObject("pot").AddComponent<tk2dTextMesh>();
		table.gameAmountText.transform.parent = table.transform;
		Engine.LoadScene(game.gameObject, table.gameObject);
		return game;
	}

	[Fact]
	public void TheLimitsFollowTheBootAndTheWinnersArePlayingUsersWithTheBestHand()
	{
		GameManager game = Table(out TableInfo table);
		table.BootAmount = 100;
		table.SetTableProperties();
		// With a boot of 100, the expected chaal limit is 128 times the boot, the blind limit 64
		// times and the pot limit 1024 times, with at most four blinds.
		Assert.Equal(12800f, table.MaxChal);
		Assert.Equal(6400f, table.BlindAmountLimit);
		Assert.Equal(4, table.MaxBlindLimit);
		Assert.Equal(102400f, Utility.GetPotLimit(100));
		table.IncrementGameAmount(100);
		table.IncrementGameAmount(200);
		Assert.Equal("Rs. 300", table.gameAmountText.text);

		string[] users = { "a", "b", "c", "d" };
		string[] hands = { "KS KD 5C", "KH KC 5D", "QS QD AC", "AS AD AH" };
		for (int i = 0; i < users.Length; i++)
		{
			game.joinedPlayers[users[i]] = new PlayerStructure(users[i], users[i], i + 1, i + 1, 1000, true, "1") { isPlaying = users[i] != "d" };
			table.generatedHands[users[i]] = Hand(hands[i]);
		}
		// Player d holds a trail but isn't playing, so it is skipped. Players a and b tie with
		// kings and a five, which beat c's queens with an ace.
		Assert.Equal(new[] { "a", "b" }, table.GetWinner().Keys);

		game.UpdateJoinedPlayerIsPlaying(false, "b");
		// Once b stops playing, a alone holds the best playing hand.
		Assert.Equal(new[] { "a" }, table.GetWinner().Keys);

		table.RemoveHand("a");
		// With a's hand removed and b and d not playing, c is the only playing user left with a
		// hand.
		Assert.Equal(new[] { "c" }, table.GetWinner().Keys);

		table.ClearAllHands();
		Assert.Empty(table.generatedHands);
		Assert.Equal(0f, table.GameAmount);
		Assert.Equal("Rs. 0", table.gameAmountText.text);
	}

	/// <summary>
	/// Every case fits (other - mine) mod 6 + 1. For example, mine 3 and other 1 gives -2 mod 6 =
	/// 4, shown in seat 5. The local seat itself always maps to 1.
	/// </summary>
	[Theory]
	[InlineData(3, 3, 1)]
	[InlineData(3, 5, 3)]
	[InlineData(3, 1, 5)]
	[InlineData(6, 1, 2)]
	[InlineData(1, 6, 6)]
	public void OtherSeatsKeepTheirOrderRoundTheTableFromTheLocalPlayersSeat(int mine, int other, int shown)
	{
		Table(out _);
		Assert.Equal(shown, Utility.GetOtherPlayerPositionRelativeToMyPosition(mine, other));
	}
}

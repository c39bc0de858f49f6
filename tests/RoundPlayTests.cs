using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>A round and the dealer, played by clients signed in to the stand-in servers.</summary>
public class RoundPlayTests
{
	// The turn marker of the local seat; each move is clicked right after it shows (the turn lasts 20 s).
	const string MyTurn = "waitfor 60 [mainUserTurnAnimationView]";
	const string NextRound = "waitfor 40 Next Round Starts In";

	static long Service(string list, string name, string field)
	{
		Servers.Start();
		for (int i = 0; ; i++)
		{
			try { return (long)JObject.Parse(File.ReadAllText(Servers.DataFile))[list].First(o => (string)o[list == "users" ? "user_name" : "dealer_name"] == name)[field]; }
			catch (Exception) when (i < 20) { Thread.Sleep(100); }
		}
	}

	/// <summary>Waits until the service's data file holds the value.</summary>
	static void ServiceHas(long value, string list, string name, string field)
	{
		for (int i = 0; i < 100 && Service(list, name, field) != value; i++) Thread.Sleep(100);
		Assert.Equal(value, Service(list, name, field));
	}

	/// <summary>The hand a screen shows for the player, ranked.</summary>
	static BiteValue Hand(string screen, string player)
	{
		Match m = Regex.Match(screen, "Hand " + player + ":\n  (..) .*\n  (..) .*\n  (..) ");
		Assert.True(m.Success, screen);
		BiteValue hand = new GameObject(player).AddComponent<BiteValue>();
		hand.SetCards(Enumerable.Range(1, 3).Select(i => "CDHS".IndexOf(m.Groups[i].Value[1]) * 13 + "23456789TJQKA".IndexOf(m.Groups[i].Value[0])).ToList());
		return hand;
	}

	static string Seat(string screen, int seat)
	{
		int from = screen.IndexOf("[seat" + seat + "]");
		int to = screen.IndexOf("[seat" + (seat + 1) + "]");
		return screen.Substring(from, (to < 0 ? screen.Length : to) - from);
	}

	[Fact]
	public void TwoPlayersBetBlindAndSeenAndTheShowPaysTheBetterHandThePotLessTheDealersShare()
	{
		long dealer = Service("dealers", "Ravi", "DealerMoney");
		long ashaWon = Service("users", "asha", "hands_won"), vikramWon = Service("users", "vikram", "hands_won");
		Client[] two = Seated.TwoAtTable();
		using (Client asha = two[0])
		using (Client vikram = two[1])
		{
			// Asha starts blind: the boot doubled, halved and doubled again (one doubling a turn).
			asha.Do(MyTurn, "click plusChalButton", "click minusChalButton", "click plusChalButton");
			Assert.True(asha.Prints("found: [mainUserTurnAnimationView]", 60), asha.Output);
			string screen = asha.Screen();
			Assert.Contains("blindButton (button)\n  chalButton (button, greyed)\n  plusChalButton (button, greyed)\n  minusChalButton (button)", screen);
			Assert.Contains("challAmountText: Rs.200", screen);
			asha.Do("click blindButton");

			// Vikram sees his cards, which doubles a blind stake, and makes a chaal.
			vikram.Do(MyTurn, "click seeButton");
			Assert.True(vikram.Prints("found: [mainUserTurnAnimationView]", 30), vikram.Output);
			screen = vikram.Screen();
			Assert.Contains("blindButton (button, greyed)\n  chalButton (button)", screen);
			Assert.Contains("challAmountText: Rs.400", screen);
			Assert.Contains("otherPlayerName: Blind...", screen);
			BiteValue vikrams = Hand(screen, "Vikram");
			vikram.Do("click chalButton");

			// Asha sees and asks for the show: the better hand wins (a tie goes to the other player).
			asha.Do("waitfor 30 otherPlayerName: Chaal...", "click seeButton");
			Assert.True(asha.Prints("found: otherPlayerName: Chaal...", 30), asha.Output);
			BiteValue ashas = Hand(asha.Screen(), "Asha");
			bool ashaWins = ashas.biteValue > vikrams.biteValue;
			string winner = ashaWins ? "Asha" : "Vikram";
			asha.Do("click showButton", "waitfor 10 roundTextMessage: " + (ashaWins ? ashas : vikrams).biteName, "waitfor 10 " + winner + " Has Won The Round");
			Assert.True(asha.Prints("found: roundTextMessage: ", 10), asha.Output);
			Assert.True(asha.Prints("found: " + winner + " Has Won The Round", 10), asha.Output);

			// Pot 100 + 100 boot, 200 blind, 400 chaal, 400 show: the dealer's 10% goes to the dealer.
			Client loser = ashaWins ? vikram : asha;
			loser.Do("waitfor 10 " + winner + " gave the dealer Rs. 120", "wait 1", "click seat" + (ashaWins ? 5 : 3) + " OnUserInfo", "waitfor 5 handsWonText: 1/1");
			Assert.True(loser.Prints("found: handsWonText: 1/1", 20), loser.Output);
			screen = loser.Screen();
			Assert.Contains("userName: " + winner, screen);
			Assert.Contains("[otherCrounView]", Seat(screen, ashaWins ? 5 : 3));
			long chips = long.Parse(Regex.Match(screen, "chipsUserHaveText: (\\d+)").Groups[1].Value);
			ServiceHas(chips, "users", winner.ToLower(), "TotalMoney");
			ServiceHas(dealer + 120, "dealers", "Ravi", "DealerMoney");
			ServiceHas(ashaWon + (ashaWins ? 1 : 0), "users", "asha", "hands_won");
			ServiceHas(vikramWon + (ashaWins ? 0 : 1), "users", "vikram", "hands_won");

			asha.Do(NextRound);
			Assert.True(asha.Prints("found: Next Round Starts In", 40), asha.Output);
		}
	}

	[Fact]
	public void AThirdPlayerJoinsARunningRoundThenPlaysOneWithSideShowsAndAPack()
	{
		Client[] two = Seated.TwoAtTable();
		using (Client asha = two[0])
		using (Client vikram = two[1])
		using (Client arjun = Seated.SignIn("arjun", "arjun123"))
		{
			asha.Do(MyTurn, "click blindButton", "waitfor 20 playerName: Blind...");
			Assert.True(asha.Prints("found: playerName: Blind...", 60), asha.Output);

			// Arjun sits down while it is Vikram's turn: the dabbo holder tells him whose turn it is and
			// the pot (boots and Asha's blind). Named by the server after Vikram's blind, he passes the
			// turn on, as he is not playing; Asha's blind follows.
			arjun.Do("click roomItem(Clone) OnRoomSelect", "waitfor 20 otherPlayerName: Asha", "click gameview OnFive", "waitfor 20 [userTurnAnimationView]");
			Assert.True(arjun.Prints("found: [userTurnAnimationView]", 40), arjun.Output);
			string screen = Seat(arjun.Screen(), 5);
			Assert.Contains("otherPlayerName: Vikram...", screen);
			Assert.Contains("[userTurnAnimationView]", screen);
			arjun.Do("waitfor 20 gameAmountText: Rs. 300");
			asha.Do("waitfor 20 otherPlayerName: Arjun", MyTurn, "click blindButton");
			Assert.True(arjun.Prints("found: gameAmountText: Rs. 300", 30), arjun.Output);
			Assert.True(asha.Prints("found: otherPlayerName: Arjun", 30), asha.Output);
			vikram.Do("waitfor 20 otherPlayerName: Arjun", MyTurn, "click blindButton");
			Assert.True(asha.Prints("found: [mainUserTurnAnimationView]", 30), asha.Output);
			arjun.Do("waitfor 20 gameAmountText: Rs. 500");
			Assert.True(arjun.Prints("found: gameAmountText: Rs. 500", 30), arjun.Output);

			// Vikram lets his time run out: Asha, the other one playing, wins.
			arjun.Do("waitfor 40 Asha Has Won The Round");
			Assert.True(arjun.Prints("found: Asha Has Won The Round", 40), arjun.Output);
			screen = arjun.Screen();
			Assert.Contains("otherPlayerName: Time Exp", Seat(screen, 5));
			Assert.DoesNotContain("[controlView]", screen);

			// The next round deals to three. Arjun sees and asks Vikram, before him, for a side show
			// after Vikram's chaal; Vikram declines, Arjun's stake stays in the pot and the turn goes on.
			asha.Do(NextRound, MyTurn, "click blindButton");
			vikram.Do(NextRound, MyTurn, "click seeButton", "click chalButton", "waitfor 40 [sideShowView]");
			arjun.Do(NextRound, MyTurn, "click seeButton", "click slideShowButton");
			Assert.True(vikram.Prints("found: [sideShowView]", 90), vikram.Output);
			Assert.Contains("messageText: Arjun requested side show", vikram.Screen());
			vikram.Do("click sideShowView OnDecline");
			asha.Do(MyTurn, "waitfor 5 gameAmountText: Rs. 800");
			Assert.True(asha.Prints("found: gameAmountText: Rs. 800", 30), asha.Output);

			// Asha sees and makes a chaal; Vikram asks her for a side show, she accepts: the lower hand packs.
			asha.Do("click seeButton", "click chalButton", "waitfor 40 [sideShowView]");
			vikram.Do(MyTurn, "click slideShowButton");
			Assert.True(asha.Prints("found: [sideShowView]", 40), asha.Output);
			asha.Do("click sideShowView OnAccept", "waitfor 10 Hand Vikram:");
			Assert.True(asha.Prints("found: Hand Vikram:", 10), asha.Output);
			screen = asha.Screen();
			bool ashaWins = Hand(screen, "Asha").biteValue > Hand(screen, "Vikram").biteValue;

			// Arjun packs: the one left playing wins, not the next in the server's turn order.
			arjun.Do(MyTurn, "click packButton", "waitfor 20 Has Won The Round");
			Assert.True(arjun.Prints("found: Has Won The Round", 40), arjun.Output);
			screen = arjun.Screen();
			Assert.Contains((ashaWins ? "Asha" : "Vikram") + " Has Won The Round", screen);
			Assert.Contains("otherPlayerName: Pack...", Seat(screen, ashaWins ? 5 : 3));
			Assert.Contains("playerAmount: RS. 49700", screen);
		}
	}

	[Fact]
	public void ATipGoesToTheDealerAndTheServiceAndABoughtDealerShowsOnEveryClient()
	{
		long dealer = Service("dealers", "Ravi", "DealerMoney");
		using (Client asha = Seated.SignIn("asha", "asha123").Do("click roomItem(Clone) OnRoomSelect", "waitfor 20 playerName: Asha"))
		{
			Assert.True(asha.Prints("found: playerName: Asha", 30), asha.Output);
			long chips = Service("users", "asha", "TotalMoney");
			// Vikram watches the table without sitting, so no round runs.
			using (Client vikram = Seated.SignIn("vikram", "vikram123").Do("click roomItem(Clone) OnRoomSelect", "waitfor 20 otherPlayerName: Asha"))
			{
				Assert.True(vikram.Prints("found: otherPlayerName: Asha", 30), vikram.Output);
				Assert.Contains("dealerImage (Priya)", vikram.Screen());

				asha.Do("click dealerImage", "click dealerView OnFirstTip", "slide dealerView/sliderValue 0", "click dealerView OnTipSlider",
					"click dealerView OnPlusTip", "click dealerView OnPlusTip", "click dealerView OnMinusTip", "click dealerView OnPlusTip");
				Assert.Contains("tipText: 20", asha.Screen());
				asha.Do("click dealerView OnSecondTip", "waitfor 10 Asha gave the dealer Rs. 20", "click dealerImage", "waitfor 5 tipAmountText: 20");
				Assert.True(asha.Prints("found: tipAmountText: 20", 10), asha.Output);
				vikram.Do("waitfor 10 Asha gave the dealer Rs. 20", "click dealerImage", "waitfor 5 tipAmountText: 20");
				Assert.True(vikram.Prints("found: tipAmountText: 20", 20), vikram.Output);
				ServiceHas(dealer + 20, "dealers", "Ravi", "DealerMoney");
				ServiceHas(chips - 20, "users", "asha", "TotalMoney");

				asha.Do("click dealerView OnChangeDealer", "click dealersView/1", "waitfor 5 priceText: 1000", "click dealerPurchaseView OnPurchase");
				Assert.True(asha.Prints("found: priceText: 1000", 10), asha.Output);
				vikram.Do("waitfor 20 Asha changed the dealer to Anjali");
				Assert.True(vikram.Prints("found: Asha changed the dealer to Anjali", 30), vikram.Output);
				Assert.Contains("dealerImage (Anjali)", vikram.Screen());
				Assert.Contains("dealerImage (Anjali)", asha.Screen());
				ServiceHas(chips - 1020, "users", "asha", "TotalMoney");
			}
		}
	}

	[Fact]
	public void APotThatReachesTheTableLimitEndsTheRoundWithAShowOfTheHands()
	{
		Client[] two = Seated.TwoAtTable();
		using (Client asha = two[0])
		using (Client vikram = two[1])
		{
			// The stakes that take Silver's pot to its limit (boot 100 x 1024), added as a seat's chaal adds them.
			asha.Do(MyTurn, "call TableInfo IncrementGameAmount 102200");
			Assert.True(asha.Prints("found: [mainUserTurnAnimationView]", 60), asha.Output);
			vikram.Do("waitfor 20 Has Won The Round");
			Assert.True(vikram.Prints("found: Has Won The Round", 30), vikram.Output);
			string screen = vikram.Screen();
			Assert.Contains("Hand Asha:", screen);
			Assert.Contains("Hand Vikram:", screen);
			Assert.DoesNotContain("[timer]", screen);
		}
	}
}

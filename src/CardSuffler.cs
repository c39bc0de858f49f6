using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using com.shephertz.app42.gaming.multiplayer.client.events;

/// <summary>
/// The round and the dealer. The dabbo holder starts a round (GameStateData) when none runs and two
/// or more are seated, again after each result; SuffleCard then runs on every client: a count down,
/// the boot, the dabbo holder's deal (PlayersHandData) and its StartGame, which makes the server name
/// the first turn. The dealer: girls are the dealer sprites, named; dealergirlID picks the current one.
/// </summary>
public class CardSuffler : Singleton<CardSuffler>
{
	public BaseView roundTextView;
	public tk2dTextMesh roundTextMessage;
	public Sprite[] girls;
	public int dealergirlID;
	public float dealerTips;
	public float dealingStartTime;

	public SpriteRenderer dealerImage;
	public GameObject moneyPrefab;

	// The winner and the hands stay on show this long after a result (GameManager.ShowWinnerAndCardState).
	const float resultTime = 5f;
	float nextRoundTime;
	bool isDealing;

	void OnEnable()
	{
		GameNetworkMessageDelegate.onChangeDealer += OnChangeDealer;
		GameNetworkMessageDelegate.onGameResultDataReceived += OnGameResultDataReceived;
		NotifyDelegate.onUserJoinedRoom += OnUserJoinedRoom;
		GameDelegate.onleaveTheTable += StopAllGameCoroutines;
	}

	void OnDisable()
	{
		GameNetworkMessageDelegate.onChangeDealer -= OnChangeDealer;
		GameNetworkMessageDelegate.onGameResultDataReceived -= OnGameResultDataReceived;
		NotifyDelegate.onUserJoinedRoom -= OnUserJoinedRoom;
		GameDelegate.onleaveTheTable -= StopAllGameCoroutines;
	}

	void Update()
	{
		GameManager game = GameManager.Instance;
		if (game.isIamJoinedInRoom && game.iam.hasDabbo && !game.isGameRunning && game.joinedPlayers.Count >= 2 && Time.time >= nextRoundTime)
		{
			// Sent again if it has not come back by then.
			nextRoundTime = Time.time + resultTime;
			NetworkMessageManager.Instance.SendGameStateData(new GameStateData(true, game.gameStartThreshold));
		}
	}

	public void SuffleCard(int threshold)
	{
		StopCoroutine("Suffle");
		StartCoroutine("Suffle", threshold);
	}

	IEnumerator Suffle(int threshold)
	{
		GameManager game = GameManager.Instance;
		isDealing = true;
		game.currentChaalAmount = TableInfo.Instance.BootAmount;
		game.minimumChaalAmount = TableInfo.Instance.BootAmount;
		roundTextView.ShowView();
		for (int i = threshold; i > 0; i--)
		{
			roundTextMessage.text = "Next Round Starts In " + i;
			yield return new WaitForSeconds(1);
		}

		roundTextMessage.text = "Collecting Boot Amount";
		GameDelegate.RaiseOnCollectBootAmount();
		yield return new WaitForSeconds(1);

		roundTextMessage.text = "Dealing Cards";
		if (game.iam.hasDabbo)
		{
			List<string> players = new List<string>();
			foreach (KeyValuePair<string, PlayerStructure> player in game.joinedPlayers)
			{
				if (player.Value.isPlaying)
				{
					players.Add(player.Key);
				}
			}
			PlayersHandData hands = new PlayersHandData(GameMessageState.PlayersHandData, CardGenerator.instance.GetHands(players));
			appwarp.GetInstance().SendChat(JsonConvert.SerializeObject(hands));
		}
		yield return new WaitForSeconds(1);

		roundTextView.HideView();
		isDealing = false;
		GameDelegate.RaiseOnCardShufflingOver();
		if (game.iam.hasDabbo)
		{
			// A round can end without a result (players leaving), so the server's last game is
			// stopped before this one starts.
			appwarp.GetInstance().StopGame();
			appwarp.GetInstance().StartGame();
		}
	}

	public void StopAllGameCoroutines()
	{
		StopCoroutine("Suffle");
		isDealing = false;
		roundTextView.HideView();
	}

	void OnGameResultDataReceived(GameResultData gameResultData)
	{
		nextRoundTime = Time.time + resultTime;
	}

	/// <summary>
	/// A player joining a running round learns from the dabbo holder whose turn it is (none while
	/// the cards are dealt).
	/// </summary>
	void OnUserJoinedRoom(RoomData roomData, string username)
	{
		GameManager game = GameManager.Instance;
		if (game.isGameRunning && game.iam.hasDabbo && !username.Equals(game.iam.id))
		{
			string turnUserId = isDealing ? string.Empty : game.GetPlayerIdBasedOnPosition(game.currentUserTurnPos);
			appwarp.GetInstance().SendChat(JsonConvert.SerializeObject(new GameRunningStateData(turnUserId)));
		}
	}

	/// <summary>
	/// A tip (or the winner's share for the dealer) reaches the dealer from the giver's seat.
	/// </summary>
	public void SendTip(string sender, float tip, Transform from)
	{
		dealerTips += tip;
		PopupManager.instance.longMessageList.Add(sender + " gave the dealer Rs. " + tip);
		StartCoroutine(MoveMoney(from.position, transform.position));
	}

	/// <summary>
	/// The winner's client sends the dealer's share of the pot to the table, as a tip from the winner.
	/// </summary>
	public void SendDealerMoney(long amount)
	{
		if (amount > 0)
		{
			appwarp.GetInstance().SendChat(JsonConvert.SerializeObject(new TipData(amount, GameManager.Instance.iam.name)));
		}
	}

	public void StartWinnerAmountAnimation(Transform winner)
	{
		StartCoroutine(MoveMoney(TableInfo.Instance.gameAmountText.transform.position, winner.position));
	}

	IEnumerator MoveMoney(Vector3 from, Vector3 to)
	{
		GameObject money = (GameObject)Instantiate(moneyPrefab, from, Quaternion.identity);
		money.SetActive(true);
		for (float i = 0f; i < 1f; i += Time.deltaTime)
		{
			money.transform.position = Vector3.Lerp(from, to, i);
			yield return null;
		}
		Destroy(money);
	}

	void OnChangeDealer(DealerData dealerData)
	{
		dealergirlID = dealerData.dealerID;
		dealerTips = 0;
		dealingStartTime = Time.time;
		dealerImage.sprite = girls[dealergirlID];
		PopupManager.instance.longMessageList.Add(dealerData.Changer + " changed the dealer to " + girls[dealergirlID].name);
	}
}

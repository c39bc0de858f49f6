using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using com.shephertz.app42.gaming.multiplayer.client.SimpleJSON;
using Newtonsoft.Json;

/// <summary>
/// Helpers shared by the game's scripts: seats relative to the local player, the published player
/// data, the table's limits and the debug dumps.
/// </summary>
public static class Utility
{
	public static readonly string handsWon = "handsWon";
	public static readonly string handsPlayed = "handsPlayed";
	public static readonly string tokenSpent = "tokenSpent";

	/// <summary>
	/// The local player sits at seat 1 of the screen; the others keep their order round the table,
	/// e.g. with six seats and the local player at 3, seat 5 is shown at 3 and seat 1 at 5.
	/// </summary>
	public static int GetOtherPlayerPositionRelativeToMyPosition(int myPosition, int otherPosition)
	{
		int seats = GameManager.Instance.maxPlayerPerRoom;
		return ((otherPosition - myPosition) % seats + seats) % seats + 1;
	}

	public static Dictionary<string, PlayerStructure> SortJoinedPlayerBasedOnPosition(Dictionary<string, PlayerStructure> joinedPlayers)
	{
		return joinedPlayers.OrderBy(p => p.Value.playerPosition).ToDictionary(p => p.Key, p => p.Value);
	}

	/// <summary>
	/// The custom user data published to AppWarp: the Literals keys and the per-table statistics.
	/// </summary>
	public static string ParsePlayerStructureToJson(PlayerStructure player)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add(Literals.name, player.name);
		data.Add(Literals.id, player.id);
		data.Add(Literals.playerPosition, player.playerPosition);
		data.Add(Literals.totalAmountHave, player.totalAmountHave);
		data.Add(Literals.hasDabbo, player.hasDabbo);
		data.Add(Literals.profilePictureID, player.profilePictureID);
		data.Add(Literals.isPlayingAsGuest, player.isPlayingAsGuest);
		data.Add(handsWon, player.handsWon);
		data.Add(handsPlayed, player.handsPlayed);
		data.Add(tokenSpent, player.tokenSpent);
		return JsonConvert.SerializeObject(data);
	}

	/// <summary>
	/// Reads the published data back; the local seat is worked out later by GameManager.
	/// </summary>
	public static PlayerStructure ParseJsonToPlayerStructure(JSONNode node, string json)
	{
		Debug.Log("Player data : " + json);
		PlayerStructure player = new PlayerStructure(node[Literals.id], node[Literals.name], int.Parse(node[Literals.playerPosition]), 1,
			float.Parse(node[Literals.totalAmountHave]), bool.Parse(node[Literals.isPlayingAsGuest]), node[Literals.profilePictureID]);
		player.hasDabbo = bool.Parse(node[Literals.hasDabbo]);
		player.handsWon = int.Parse(node[handsWon]);
		player.handsPlayed = int.Parse(node[handsPlayed]);
		player.tokenSpent = float.Parse(node[tokenSpent]);
		return player;
	}

	/// <summary>
	/// The table's pot limit: the round ends with a show once the pot reaches it.
	/// </summary>
	public static float GetPotLimit(float bootAmount)
	{
		return bootAmount * 1024f;
	}

	/// <summary>
	/// The largest stake of one chaal.
	/// </summary>
	public static float GetMaxChaalAmount(float bootAmount)
	{
		return bootAmount * 128f;
	}

	public static int GetRandomRoomNumber()
	{
		return Random.Range(100000, 1000000);
	}

	public static bool IsValidNetworkConnectionState(GameNetworkConnectionState state)
	{
		return state == GameNetworkConnectionState.SUCCESS;
	}

	public static void DebugJoinedPlayers(Dictionary<string, PlayerStructure> joinedPlayers)
	{
		foreach (KeyValuePair<string, PlayerStructure> p in joinedPlayers)
		{
			Debug.Log(p.Key + " : seat " + p.Value.playerPosition + ", shown at " + p.Value.playerLocalPosition + ", chips " + p.Value.totalAmountHave
				+ ", dabbo " + p.Value.hasDabbo + ", playing " + p.Value.isPlaying);
		}
	}

	public static void DebugPlayersHand(Dictionary<string, List<int>> playersHand)
	{
		foreach (KeyValuePair<string, List<int>> hand in playersHand)
		{
			Debug.Log(hand.Key + " : " + string.Join(", ", hand.Value));
		}
	}
}

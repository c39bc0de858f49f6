using UnityEngine;
using System.Collections.Generic;

public class CardGenerator : MonoBehaviour
{
	public static CardGenerator instance;

	public Dictionary<string, List<int>> GetHands(List<string> ids) { throw new System.NotImplementedException(); }
	public GameObject GetBite(List<int> cards, Vector3 at, string userId) { throw new System.NotImplementedException(); }
}

using UnityEngine;
using System.Collections.Generic;

public class TableInfo : Singleton<TableInfo>
{
	public tk2dTextMesh gameAmountText;
	public float BootAmount;
	public float GameAmount;
	public float MaxChal;
	public float BlindAmountLimit;
	public int MaxBlindLimit;
	public Dictionary<string, BiteValue> generatedHands = new Dictionary<string, BiteValue>();

	public void SetTableProperties() { throw new System.NotImplementedException(); }
	public void IncrementGameAmount(float amount) { throw new System.NotImplementedException(); }
	public void RemoveHand(string userId) { throw new System.NotImplementedException(); }
	public void ClearAllHands() { throw new System.NotImplementedException(); }
	public Dictionary<string, BiteValue> GetWinner() { throw new System.NotImplementedException(); }
}

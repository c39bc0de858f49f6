using UnityEngine;
using System.Collections.Generic;

public class StorageApi : Singleton<StorageApi>
{
	public void InsertDefault(string facebookId, string email) { throw new System.NotImplementedException(); }
	public void GetAllFriends(List<string> facebookIds) { throw new System.NotImplementedException(); }
	public void UpdateAmount(string userId, long amount) { throw new System.NotImplementedException(); }
}

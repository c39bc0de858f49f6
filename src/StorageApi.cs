using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;

/// <summary>
/// The Facebook players' records in App42 storage, one document each: FACEBOOK_ID, USER_SCORE (the
/// chips) and EMAIL. Storage answers at once, so each result is handed on before the caller goes on.
/// </summary>
public class StorageApi : Singleton<StorageApi>
{
	const string EMAIL = "EMAIL";

	StorageService storageService;

	void Awake()
	{
		App42API.Initialize(Literals.API_KEY, Literals.SECRET_KEY);
		storageService = App42API.BuildStorageService();
	}

	/// <summary>
	/// Makes the user's record with the current amount when it is missing, then takes the stored
	/// amount as the player's and closes the "Getting User Amount..." popup.
	/// </summary>
	public void InsertDefault(string facebookId, string email)
	{
		try
		{
			List<JObject> found = Find(Literals.FB_ID, facebookId, Operator.EQUALS);
			long score = found.Count > 0 ? (long)found[0][Literals.USER_SCORE] : (long)float.Parse(GameManager.Instance.UserAmount);
			if (found.Count == 0)
			{
				JObject record = new JObject(new JProperty(Literals.FB_ID, facebookId), new JProperty(Literals.USER_SCORE, score), new JProperty(EMAIL, email));
				storageService.InsertJSONDocument(Literals.DB_NAME, Literals.DB_COLLECTION, record.ToString());
			}
			GameManager.Instance.UserAmount = string.Empty + score;
			GameManager.Instance.SetMyAmount(score);
		}
		catch (App42Exception e)
		{
			Debug.Log("Storage: " + e.Message);
		}
		UIManager1.Instance.popupsView.HideProgressPopup();
	}

	/// <summary>Raises onFriendListReceived with the friends' records, highest score first; null when storage fails.</summary>
	public void GetAllFriends(List<string> facebookIds)
	{
		List<UserRecord> records = null;
		try
		{
			records = Find(Literals.FB_ID, facebookIds, Operator.INLIST).ConvertAll(doc => doc.ToObject<UserRecord>());
			records.Sort((a, b) => b.USER_SCORE.CompareTo(a.USER_SCORE));
		}
		catch (App42Exception e)
		{
			Debug.Log("Storage: " + e.Message);
		}
		StorageApiDelegates.RaiseOnFriendListReceived(records);
	}

	/// <summary>Adds amount to the user's stored score; a user without a record (a guest) is left alone.</summary>
	public void UpdateAmount(string userId, long amount)
	{
		try
		{
			List<JObject> found = Find(Literals.FB_ID, userId, Operator.EQUALS);
			if (found.Count == 0)
				return;
			found[0][Literals.USER_SCORE] = (long)found[0][Literals.USER_SCORE] + amount;
			storageService.UpdateDocumentByKeyValue(Literals.DB_NAME, Literals.DB_COLLECTION, Literals.FB_ID, userId, found[0].ToString());
		}
		catch (App42Exception e)
		{
			Debug.Log("Storage: " + e.Message);
		}
	}

	/// <summary>The documents whose key matches; an empty list when there are none.</summary>
	List<JObject> Find(string key, object value, Operator op)
	{
		List<JObject> found = new List<JObject>();
		try
		{
			foreach (Storage.JSONDocument doc in storageService.FindDocumentsByQuery(Literals.DB_NAME, Literals.DB_COLLECTION, QueryBuilder.Build(key, value, op)).GetJsonDocList())
				found.Add(JObject.Parse(doc.GetJsonDoc()));
		}
		catch (App42NotFoundException)
		{
		}
		return found;
	}
}

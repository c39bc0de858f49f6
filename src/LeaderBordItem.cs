/*
 * Shows one leaderboard or friend row. Setting ProfilePictureLink either reuses a sprite cached in
 * leaderView.userImages under userFBID or starts a download coroutine. The download puts the
 * sprite in that cache and in the row. userFBID must be assigned before the link, because the
 * setter reads it as the cache key.
 */
using UnityEngine;
using System.Collections;

public class LeaderBordItem : MonoBehaviour {
	
	public GameObject				loadingImage;
	public GameObject				onlineSprite;
	public GameObject				offlineSprite;
	public tk2dTextMesh				userNameText;
	public tk2dTextMesh				userAmountText;
	public tk2dTextMesh				userRank;
	public SpriteRenderer			userSprite;
	private string					profilePictureLink;
	internal string					userFBID = string.Empty;
	
	public GameObject				btnChat;
	public GameObject				btnInfo;
	
	internal string					id;
	public tk2dUIToggleButton			toggleButton;
	
	public string ProfilePictureLink
	{
		set
		{
			profilePictureLink = value;
			
			if(userFBID != null)
			{
				if(UIManager1.Instance.leaderView.userImages.ContainsKey(userFBID))
				{
					loadingImage.SetActive(false);
					userSprite.gameObject.SetActive(true);
					userSprite.sprite = UIManager1.Instance.leaderView.userImages[userFBID];
				}
				else
				{
					// No cached sprite yet, so the image is downloaded.
					StartCoroutine(LoadProfilePicture());
				}
			}
			else
			{
				StartCoroutine(LoadProfilePicture());
			}			
		}
		get
		{
			return profilePictureLink;
		}
	}
	public void OnInformation()
	{
		Debug.Log("Info");
	}
	
	public void OnChat()
	{
		Debug.Log("Chat");
	}
	
	public void SetOnline(bool isOnline)
	{
		if(isOnline)
		{
			onlineSprite.SetActive(true);
			offlineSprite.SetActive(false);
		}
		else
		{	
			onlineSprite.SetActive(false);
			offlineSprite.SetActive(true);
		}
	}
	IEnumerator LoadProfilePicture()
	{
		userSprite.gameObject.SetActive(false);
		loadingImage.SetActive(true);
		WWW www = new WWW(ProfilePictureLink);
		// Waits for the download to finish before reading the error or the texture.
		yield return www;
		
		Sprite sprite = new Sprite();
		// On a download error the row keeps an empty sprite, and that empty sprite is also cached
		// under userFBID.
		if (www.error == null)
			sprite = Sprite.Create(www.texture, new Rect(0, 0, 170, 170), new Vector2(0.5f, 0.5f), 23.0f);
		UIManager1.Instance.leaderView.userImages.Add(userFBID, sprite);
		userSprite.sprite = sprite;
		userSprite.gameObject.SetActive(true);
		loadingImage.SetActive(false);
	}
}

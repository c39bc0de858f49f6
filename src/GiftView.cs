/*
 * Runs the gift shop panel. Category buttons show one gift list and shade that button grey while
 * the other five stay white. Clicking a gift calls OnGiftClick, which stores the selection and
 * price and opens the detail panel. The purchase methods read that stored selection, so
 * OnGiftClick must run first. A purchase passes the price to GameManager's amount check (once, or
 * once per joined player), sends the gift as a JSON chat message through appwarp, and closes the
 * panel.
 */
using UnityEngine;
using Newtonsoft.Json;

public class GiftView : BaseView {

	public SpriteRenderer					flagBG;
	public SpriteRenderer					smileyBG;	
	public SpriteRenderer					drinkBG;
	public SpriteRenderer					flowerBG;
	public SpriteRenderer					foodBG;
	public SpriteRenderer					clothBG;
	
	public BaseView							clothView;
	public BaseView							drinkView;
	public BaseView							flagView;
	public BaseView							flowersView;
	public BaseView							foodView;
	public BaseView							smileyView;
	public BaseView							giftContentView;
	
	public SpriteRenderer					giftSprite;
	public tk2dTextMesh						giftName;
	public tk2dTextMesh						giftPrice;
	
	//sprites
	public Sprite							[]flagSprites;
	public Sprite							[]drinkSprites;
	public Sprite							[]flowerSprites;
	public Sprite							[]foodSprites;
	public Sprite							[]clothSprites;
	public Sprite							[]smileySprites;
	
	/// <summary>
	/// Set by other code; both purchase methods copy it into the gift data's recieverId.
	/// </summary>
	internal string							receiverID;
	internal int							selectedGiftPrice;
	/// <summary>
	/// Written only by OnGiftClick, with isPrivateGift false and an empty receiver; each purchase
	/// method overwrites both fields before sending.
	/// </summary>
	GiftData								selectedGiftData;
	
	void Awake()
	{
		// All category buttons start white, so no tab looks selected until one is pressed.
		SetALlButtonDefaulBGColor();
	}
	
	void OnEnable()
	{
		// Each time the panel is enabled, the detail panel is hidden, so an earlier selection is
		// not shown until a gift is clicked again.
		giftContentView.HideView();
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			HideView();
		}
	}
	/// <summary>
	/// giftID is a zero-based index into the chosen category's sprite array and must be within that
	/// array's length. An unmatched type falls back to the first flag sprite.
	/// </summary>
	public Sprite GetGiftSprite(GiftType giftType, int giftID)
	{
		Sprite returnValue = null;
		
		switch(giftType)
		{
			case GiftType.FLAG:
				returnValue = flagSprites[giftID];
				break;
			case GiftType.CLOTH:
				returnValue = clothSprites[giftID];
				break;
			case GiftType.DRINK:
				returnValue = drinkSprites[giftID];
				break;
			case GiftType.FLOWER:
				returnValue = flowerSprites[giftID];
				break;
			case GiftType.FOOD:
				returnValue = foodSprites[giftID];
				break;
			case GiftType.SMILEY:
				returnValue = smileySprites[giftID];
				break;
			default:
				returnValue = flagSprites[0];
				break;
		}
		
		return returnValue;
	}
	void SetALlButtonDefaulBGColor()
	{
		flagBG.color = Color.white;
		smileyBG.color = Color.white;
		drinkBG.color = Color.white;
		flowerBG.color = Color.white;
		foodBG.color = Color.white;
		clothBG.color = Color.white;
	}
	void DeactiveAllView()
	{
		clothView.HideView();
		drinkView.HideView();
		flagView.HideView();
		flowersView.HideView();
		foodView.HideView();
		smileyView.HideView();
	}
	public void OnFlag()
	{
		SetALlButtonDefaulBGColor();
		DeactiveAllView();
		flagView.ShowView();
		// The reset above runs before this line, so only the pressed tab is grey (0.6, 0.6, 0.6).
		// The other handlers reset after showing their view but before shading, which gives the
		// same result.
		flagBG.color = new Color(0.6f,0.6f,0.6f);
	}
	public void OnCloth()
	{
		DeactiveAllView();
		clothView.ShowView();
		SetALlButtonDefaulBGColor();
		clothBG.color = new Color(0.6f,0.6f,0.6f);
	}
	public void OnSmiley()
	{
		DeactiveAllView();
		smileyView.ShowView();
		SetALlButtonDefaulBGColor();
		smileyBG.color = new Color(0.6f,0.6f,0.6f);
	}
	public void OnDrink()
	{
		DeactiveAllView();
		drinkView.ShowView();
		SetALlButtonDefaulBGColor();
		drinkBG.color = new Color(0.6f,0.6f,0.6f);
	}
	public void OnFood()
	{
		DeactiveAllView();
		foodView.ShowView();
		SetALlButtonDefaulBGColor();
		foodBG.color = new Color(0.6f,0.6f,0.6f);
	}
	public void OnFlower()
	{
		DeactiveAllView();
		flowersView.ShowView();
		SetALlButtonDefaulBGColor();
		flowerBG.color = new Color(0.6f,0.6f,0.6f);
	}
	
	public void OnGiftContentPurchase()
	{
		Debug.Log(selectedGiftData.ToString());
		GiftData giftData = selectedGiftData;
		// A private gift passes the single gift price.
		GameManager.Instance.CheckIsAmountSetToMe(GameManager.Instance.iam.id, selectedGiftPrice, true);
		giftData.isPrivateGift = true;
		giftData.recieverId = receiverID;
		string giftDataString = JsonConvert.SerializeObject(giftData);
		
		// Every joined client gets the same chat message; isPrivateGift and recieverId are carried
		// inside it.
		appwarp.GetInstance().SendChat(giftDataString);
		UIManager1.Instance.giftView.HideView();
	}
	public void OnGiftContentPurchaseForAll()
	{
		// The price is multiplied by the joined player count: for example, a price of 50 with 4
		// players passes 200.
		GameManager.Instance.CheckIsAmountSetToMe(GameManager.Instance.iam.id, selectedGiftPrice * GameManager.Instance.joinedPlayers.Count, true);
		GiftData giftData = selectedGiftData;
		giftData.isPrivateGift = false;
		giftData.recieverId = receiverID;
		
		string giftDataString = JsonConvert.SerializeObject(giftData);
		
		appwarp.GetInstance().SendChat(giftDataString);
		UIManager1.Instance.giftView.HideView();
		
	}
	
	/// <summary>
	/// Tapping outside closes only the detail panel; the category list stays open.
	/// </summary>
	public void OnEmptyCollider()
	{
		giftContentView.HideView();
	}
	public void OnGiftClick(GiftType giftType, int giftPrice, string giftName, int giftID)
	{
		selectedGiftPrice = giftPrice;
		selectedGiftData = new GiftData(false, string.Empty, giftType, giftID);
		this.giftName.text = giftName;
		// Adding the int to string.Empty turns it into text.
		this.giftPrice.text = string.Empty + giftPrice;
		switch(giftType)
		{
			case GiftType.FLAG:
				giftSprite.sprite = flagSprites[giftID];
				break;
			case GiftType.CLOTH:
				giftSprite.sprite = clothSprites[giftID];
				break;
			case GiftType.DRINK:
				giftSprite.sprite = drinkSprites[giftID];
				break;
			case GiftType.FLOWER:
				giftSprite.sprite = flowerSprites[giftID];
				break;
			case GiftType.FOOD:
				giftSprite.sprite = foodSprites[giftID];
				break;
			case GiftType.SMILEY:
				giftSprite.sprite = smileySprites[giftID];
				break;
			// An unmatched type keeps the sprite from the previous selection.
			default:
				break;
		}
		giftContentView.ShowView();
	}
}

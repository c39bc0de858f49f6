// The game's main scene: the singletons, UIManager1 with every view it references, the prefabs,
// blank placeholder art and the named animation clips (a Unity scene's facts, written out).
using UnityEngine;
using static SceneBuilder;

public static class GameScene
{
	/// <summary>
	/// Runs once, before Build or any other static member of GameScene is first used, so the counts
	/// are in place by the time Build reads array lengths. Keys are field names, and
	/// pictureSprites, cardSprites, girls, playersList and the rest match arrays that Build and its
	/// helpers loop over.
	/// </summary>
	static GameScene()
	{
		Sizes["playersList"] = 6;
		Sizes["pictureSprites"] = 10;
		Sizes["timerSprites"] = 20;
		Sizes["otherUserCards"] = 3;
		Sizes["registerUserCards"] = 3;
		// The six gift categories share one count of five, matching the gifts per tab that Gifts
		// lays out.
		foreach (string field in new[] { "flagSprites", "drinkSprites", "flowerSprites", "foodSprites", "clothSprites", "smileySprites" })
			Sizes[field] = 5;
		Sizes["girls"] = 4;
		// One entry per card, so Build's naming loop below gives indexes 0 to 51 each a rank and a
		// suit.
		Sizes["cardSprites"] = 52;
	}

	public static GameObject[] Build()
	{
		GameObject data = Add<DataManager>("DataManager").gameObject;
		GameManager game = Add<GameManager>("GameManager");
		game.isNewUIManager = true;
		// Names count from one: index 0 becomes avatar1, and index 9, the last of ten, becomes
		// avatar10.
		for (int i = 0; i < game.pictureSprites.Length; i++) game.pictureSprites[i].name = "avatar" + (i + 1);
		// Setting the parent to null makes the table prefab a root object in the scene.
		game.tablePrefab.transform.parent = null;
		GameObject appwarp = Add<appwarp>("appwarp").gameObject;
		GameObject messages = Add<NetworkMessageManager>("NetworkMessageManager").gameObject;
		GameObject service = Add<WebService>("WebService").gameObject;
		TableInfo table = Add<TableInfo>("TableInfo");
		CardSuffler suffler = Add<CardSuffler>("CardSuffler");
		// Four names cycle through i % 4, so any girl past the fourth would repeat a name from the
		// start.
		for (int i = 0; i < suffler.girls.Length; i++) suffler.girls[i].name = new[] { "Priya", "Anjali", "Kavya", "Meera" }[i % 4];
		CardGenerator cards = Add<CardGenerator>("CardGenerator");
		// Rank comes from i % 13 and suit from i / 13: i = 0 gives 2C, i = 12 gives AC, i = 13
		// gives 2D and i = 51 gives AS. The suit string has four letters, so this holds only for
		// at most 52 sprites.
		for (int i = 0; i < cards.cardSprites.Length; i++) cards.cardSprites[i].name = "23456789TJQKA"[i % 13] + "" + "CDHS"[i / 13];
		GameObject settings = Add<GameSettings>("GameSettings").gameObject;
		GameObject sound = Add<SoundManager>("SoundManager").gameObject;
		GameObject popups = Add<PopupManager>("PopupManager").gameObject;
		GameObject facebook = Add<FacebookManager>("FacebookManager").gameObject;
		GameObject storage = Add<StorageApi>("StorageApi").gameObject;

		// From here Build works through views reached from UIManager1's fields, passing the shared
		// table and suffler to the views that need them.
		UIManager1 ui = Add<UIManager1>("UI");
		// Only these three views are switched on here; the rest are left as they are.
		ui.initialView.gameObject.SetActive(true);
		ui.popupsView.gameObject.SetActive(true);
		ui.friendRequestView.gameObject.SetActive(true);
		RoomList(ui.mainView);
		Table(ui, table, suffler);
		Controls(ui.controlView);
		Chat(ui.chatView);
		Gifts(ui.giftView);
		LeaderBoard(ui.leaderView);
		// The online-user list reuses the leaderboard row setup and then gains an InviteUser
		// component on the same object.
		LeaderBoard(ui.onlineUserView);
		ui.onlineUserView.gameObject.AddComponent<InviteUser>();
		Dealer(ui.dealerView, suffler);
		SignIn(ui.signInRegistrationView);
		Requests(ui.friendRequestView);
		// Moving the chat text under its chat view means it is hidden whenever that view is
		// inactive.
		ui.userInfoView.chatText.transform.parent = ui.userInfoView.chatView.transform;
		ui.userInfoView.chipsAmount.text = "10";
		// The gift clone stays inactive; its one child is a gift object with a SpriteRenderer.
		ui.giftClone.SetActive(false);
		Object("gift", ui.giftClone.transform).AddComponent<SpriteRenderer>();

		// UIManager1 leaves and deletes the room on quit before appwarp disconnects.
		return new[] { data, game.gameObject, ui.gameObject, appwarp, messages, service, table.gameObject, suffler.gameObject, cards.gameObject, settings, sound, popups, facebook, storage };
	}

	/// <summary>The room list: rooms are laid out in the scroll area under roomListParent.</summary>
	static void RoomList(MainView main)
	{
		main.roomScrollArea.transform.parent = main.roomListParent;
		// The room row is moved to the scene root, so it no longer sits under the main view.
		main.roomItem.transform.parent = null;
		// The RoomItem component must exist before Fill and Button, which both receive it.
		RoomItem room = main.roomItem.AddComponent<RoomItem>();
		Fill(room);
		// Clicks on the row reach the method named OnRoomSelect on this RoomItem.
		Button(main.roomItem, room, "OnRoomSelect");
		// Rows get a layout box 1.6 high, because Layout sets bMax to (1, 1.6, 0).
		Layout(main.roomItem, 1.6f);
	}

	/// <summary>
	/// Wires the game table: the table and suffler widgets go under the game view, then each seat
	/// in playersList is named, given a PlayerSit and has its widgets, cards, gift holders and
	/// buttons attached.
	/// </summary>
	static void Table(UIManager1 ui, TableInfo table, CardSuffler suffler)
	{
		GamePlayView view = ui.gameview;
		table.gameAmountText.transform.parent = view.transform;
		suffler.roundTextView.transform.parent = view.transform;
		suffler.roundTextMessage.transform.parent = suffler.roundTextView.transform;
		suffler.dealerImage.transform.parent = view.transform;
		// The table starts with the first dealer sprite, girls[0].
		suffler.dealerImage.sprite = suffler.girls[0];
		// Clicks on the dealer image call ShowView on the dealer view, where Dealer lists the
		// choices.
		Button(suffler.dealerImage.gameObject).OnClick += ui.dealerView.ShowView;
		// The money prefab shows the chips sprite but starts inactive.
		suffler.moneyPrefab.AddComponent<SpriteRenderer>().sprite = Sprite("chips");
		suffler.moneyPrefab.SetActive(false);
		// There is one handler per seat, indexed by i, so playersList must not exceed these six
		// entries: seat1 calls OnOne and seat6 calls OnSix.
		string[] sit = { "OnOne", "OnTwo", "OnThree", "OnFour", "OnFive", "OnSix" };
		for (int i = 0; i < view.playersList.Length; i++)
		{
			Transform t = view.playersList[i];
			t.name = "seat" + (i + 1);
			PlayerSit seat = t.gameObject.AddComponent<PlayerSit>();
			Fill(seat);
			// An empty seat calls its seat-specific handler on the GamePlayView, not on the seat
			// itself.
			Button(seat.emptySitView.gameObject, view, sit[i]);
			Button(seat.inviteFriendView.gameObject, view, "OnInviteFriend");
			// The seated user's widgets and the other player's widgets go under separate parents,
			// userView and otherUserView, so each set follows its own parent's active state.
			Under(seat.userView, seat.playerName, seat.playerAmount, seat.playerImage, seat.dabooView, seat.mainUserTurnAnimationView,
				seat.mainUserWinAnimation, seat.mainUserHiddenView, seat.userGiftContainer, seat.seeButton.transform);
			Under(seat.otherUserView, seat.otherPlayerName, seat.otherPlayerAmount, seat.otherPlayerImage, seat.otherDabooView, seat.userTurnAnimationView,
				seat.otherUserWinAnimation, seat.otherUserHiddenView, seat.otherUserGiftContainer, seat.otherCrounView);
			Under(seat.chatView, seat.chatMessage);
			Under(seat.moneyBoxView, seat.moneyText);
			// registerUserCards go under userView and otherUserCards under otherUserView, three of
			// each per the counts set in the static constructor.
			foreach (Transform card in seat.registerUserCards) Card(card, seat.userView);
			foreach (Transform card in seat.otherUserCards) Card(card, seat.otherUserView);
			// Each seat has two gift containers, one per view, and each holds a gift child with a
			// SpriteRenderer.
			Object("gift", seat.userGiftContainer).AddComponent<SpriteRenderer>();
			Object("gift", seat.otherUserGiftContainer).AddComponent<SpriteRenderer>();
			// The See button starts hidden, and once shown it calls OnSee on this seat's
			// PlayerSit.
			seat.seeButton.SetActive(false);
			Button(seat.seeButton, seat, "OnSee");
		}
	}

	static void Card(Transform card, Component view)
	{
		// Each card becomes a child of the given view, shows the back sprite and starts inactive.
		card.parent = view.transform;
		card.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite("back");
		card.gameObject.SetActive(false);
	}

	static void Under(Component parent, params Component[] children)
	{
		// Moves each child by its transform; the parent is typed as Component, so views,
		// transforms and renderers can all be passed.
		foreach (Component c in children) c.transform.parent = parent.transform;
	}

	/// <summary>Each button greys out through its "Deactive" child; its tk2dUIItem is what the view listens to.</summary>
	static void Controls(ControlView controls)
	{
		// Seven buttons, each given a Button and an inactive Deactive child.
		foreach (GameObject b in new[] { controls.blindButton, controls.chalButton, controls.plusChalButton, controls.minusChalButton,
			controls.packButton, controls.slideShowButton, controls.showButton })
		{
			Button(b);
			Object("Deactive", b.transform, false);
		}
	}

	static void Chat(ChatViewControler chat)
	{
		ChatItem item = chat.item.AddComponent<ChatItem>();
		// The back-reference to the chat view is set before Fill runs on the item.
		item.chatView = chat.gameObject;
		Fill(item);
		Button(chat.item, item, "OnTemplate");
		Button(item.deleteButton, item, "OnDelete");
		// The template row lives under content and starts hidden.
		chat.item.transform.parent = chat.content;
		chat.item.SetActive(false);
		// My history row and the other player's history row share the same row setup.
		History(chat.myHistory);
		History(chat.otherHistory);
	}

	/// <summary>Each gift tab holds a button per sprite of its category: flag1..flag5 and so on, 50 chips a step.</summary>
	static void Gifts(GiftView gifts)
	{
		// Each tuple pairs a tab view with its GiftType and the sprites for that tab.
		var tabs = new (BaseView view, GiftType type, Sprite[] sprites)[] { (gifts.flagView, GiftType.FLAG, gifts.flagSprites),
			(gifts.clothView, GiftType.CLOTH, gifts.clothSprites), (gifts.drinkView, GiftType.DRINK, gifts.drinkSprites),
			(gifts.flowersView, GiftType.FLOWER, gifts.flowerSprites), (gifts.foodView, GiftType.FOOD, gifts.foodSprites),
			(gifts.smileyView, GiftType.SMILEY, gifts.smileySprites) };
		foreach (var tab in tabs)
		{
			for (int i = 0; i < tab.sprites.Length; i++)
			{
				// The name is the lower-cased type plus a one-based index, so GiftType.FLOWER at i
				// = 2 becomes flower3.
				GiftItem gift = Add<GiftItem>(tab.type.ToString().ToLower() + (i + 1), tab.view.transform);
				gift.giftType = tab.type;
				// Prices climb with the index: i = 0 costs 50 and i = 4 costs 250.
				gift.giftPrice = 50 * (i + 1);
				gift.giftName = gift.name;
				// giftID is zero-based while the name is one-based, so flower3 has giftID 2.
				gift.giftID = i;
				gift.gameObject.AddComponent<SpriteRenderer>().sprite = tab.sprites[i];
				Button(gift.gameObject, gift, "OnGiftClick");
			}
		}
	}

	/// <summary>A chat history row: a prefab with "Heading" and "Text".</summary>
	static void History(GameObject row)
	{
		// The row is moved to the scene root and given a layout 1.5 high, with Heading and Text
		// children that each hold a tk2dTextMesh.
		row.transform.parent = null;
		Layout(row, 1.5f);
		Object("Heading", row.transform).AddComponent<tk2dTextMesh>();
		Object("Text", row.transform).AddComponent<tk2dTextMesh>();
	}

	static void Layout(GameObject go, float height)
	{
		tk2dUILayout layout = go.AddComponent<tk2dUILayout>();
		layout.bMax = new Vector3(1, height, 0);
	}

	static void LeaderBoard(LeaderBordView board)
	{
		// Serves both the leaderboard and the online-user list: the record row template is filled,
		// put under content and hidden, with only the online marker showing a sprite.
		LeaderBordItem item = board.recordItem.AddComponent<LeaderBordItem>();
		Fill(item);
		board.recordItem.transform.parent = board.content;
		board.recordItem.SetActive(false);
		item.offlineSprite.SetActive(false);
		item.onlineSprite.AddComponent<SpriteRenderer>().sprite = Sprite("online");
	}

	/// <summary>The dealers to choose from: objects named by the girl's id, showing her sprite.</summary>
	static void Dealer(DealerView dealer, CardSuffler suffler)
	{
		// The tip area and slider start hidden.
		dealer.tipsAndSlider.SetActive(false);
		for (int i = 0; i < suffler.girls.Length; i++)
		{
			GameObject girl = Object(i.ToString(), dealer.dealersView.transform);
			girl.AddComponent<SpriteRenderer>().sprite = suffler.girls[i];
			DealerConfig config = girl.AddComponent<DealerConfig>();
			// Price rises by 500 per dealer: index 0 costs 500 and index 3 costs 2000.
			config.price = 500 * (i + 1);
			// The Button result is stored in uiItem before Fill runs on the config.
			config.uiItem = Button(girl);
			Fill(config);
		}
	}

	static void SignIn(SignInRegistrationView view)
	{
		// GetComponent<Transform>() gives Under a Component for each form root; sign-in fields go
		// under signInGO and registration fields under registerGO.
		Under(view.signInGO.GetComponent<Transform>(), view.textInput, view.passwordInput, view.selectedSpriterenderer);
		Under(view.registerGO.GetComponent<Transform>(), view.registerName, view.registerUserName, view.registerEmail, view.registerPassword,
			view.genderButtonGroup, view.registerDD, view.registerMM, view.registerYYYY);
		// Hiding registerGO leaves the sign-in form as the one shown.
		view.registerGO.SetActive(false);
	}

	static void Requests(FriendRequestView view)
	{
		// The request button starts hidden, and its label is moved under it so both show and hide
		// together.
		view.requestButton.gameObject.SetActive(false);
		view.requestButtonText.transform.parent = view.requestButton.transform;
		view.parentContent.parent = view.friendsRequestView.transform;
		// The request row template accepts on click through OnRequestAccept and sits hidden under
		// parentContent.
		RequestItem item = view.itemReference.AddComponent<RequestItem>();
		Fill(item);
		Button(view.itemReference, item, "OnRequestAccept");
		view.itemReference.transform.parent = view.parentContent;
		view.itemReference.SetActive(false);
	}
}

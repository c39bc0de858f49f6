// The scenes of the older Photon/NGUI path, as their scene files would hold them: the Photon lobby
// (level 0), the table level it loads, and the main scene with the old views added (GameView,
// RoomControler, MultiBarSliders, ConnectionReqListener).
using System.Collections.Generic;
using com.shephertz.app42.gaming.multiplayer.client;
using EnergyBarToolkit;
using UnityEngine;
using static SceneBuilder;

public static class PhotonScene
{
	/// <summary>Application.LoadLevel: level 0 is the lobby; 1 and 2 (the only ones the code loads) are the table level.</summary>
	public static void Load(object level)
	{
		Engine.LoadScene(Equals(level, 0) ? Lobby() : Level());
	}

	/// <summary>NetworkManager with its panels; the RoomList button on the connection panel joins or creates a room.</summary>
	public static GameObject[] Lobby()
	{
		NetworkManager manager = Add<NetworkManager>("NetworkManager");
		manager.enableLog = true;
		RoomList list = Add<RoomList>("RoomList", manager.connectionPanel.transform);
		list.roomType = NetworkManager.rooms[0];
		list.roomNameLabel.text = list.roomType;
		list.roomConnectButton.gameObject.AddComponent<UILabel>().text = "Play";
		return new[] { manager.gameObject };
	}

	/// <summary>GameManager with the table prefab (in Resources, as Photon loads it by name), the cards, and one NetworkPlayer (a scene object: the master client's).</summary>
	public static GameObject[] Level()
	{
		GameObject table = Object("Table");
		table.tag = "Table";
		table.AddComponent<PhotonView>();
		table.AddComponent<Table>();
		Resources.Add(table.name, table);
		GameManager game = Object("GameManager").AddComponent<GameManager>();
		game.tablePrefab = table;
		Fill(game);
		Sizes["cardSprites"] = 52;
		CardGenerator cards = Add<CardGenerator>("CardGenerator");
		for (int i = 0; i < cards.cardSprites.Length; i++) cards.cardSprites[i].name = "23456789TJQKA"[i % 13] + "" + "CDHS"[i / 13];
		GameObject player = Object("NetworkPlayer");
		player.AddComponent<Rigidbody>();
		PhotonView view = player.AddComponent<PhotonView>();
		view.viewID = 1;
		view.observed = player.AddComponent<NetworkPlayer>();
		player.AddComponent<Position>();
		return new[] { game.gameObject, cards.gameObject, player };
	}

	/// <summary>The host's picture of an object that moves: its position, drawn as a GUI label.</summary>
	class Position : MonoBehaviour
	{
		void OnGUI()
		{
			GUI.Label(new Rect(0, 0, 200, 20), name + " at " + transform.position);
		}
	}

	/// <summary>
	/// The main scene plus the old views: GameView (hidden; six seats with "Name" and a "BasicButton"
	/// sending OnOne..OnSix, a glow, the timer bar), RoomControler (hidden; its template item and
	/// history row), MultiBarSliders showing GameView's timer bar, and the plain ConnectionReqListener.
	/// </summary>
	public static GameObject[] Old()
	{
		GameObject[] main = GameScene.Build();
		GameView view = Add<GameView>("oldGameView", null, false);
		string[] sit = { "OnOne", "OnTwo", "OnThree", "OnFour", "OnFive", "OnSix" };
		for (int i = 0; i < view.playersList.Length; i++)
		{
			view.playersList[i].name = "oldSeat" + (i + 1);
			Object("Name", view.playersList[i]).AddComponent<tk2dTextMesh>();
			Button(Object("BasicButton", view.playersList[i]), view, sit[i]);
		}
		view.glowTransform.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite("glow");
		view.timerProgressBar.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite("timer");

		RoomControler room = Add<RoomControler>("roomControler", null, false);
		room.item.transform.parent = room.content;
		ChatItem item = room.item.AddComponent<ChatItem>();
		item.chatView = room.gameObject;
		Fill(item);
		Button(room.item, item, "OnTemplate");
		room.item.SetActive(false);
		room.myHistory.transform.parent = null;
		room.myHistory.AddComponent<tk2dUILayout>().bMax = new Vector3(1, 1.5f, 0);
		room.templateView.controler = main[2].GetComponent<UIManager1>().chatView;

		MultiBarSliders sliders = Add<MultiBarSliders>("multiBarSliders");
		sliders.bars = new[] { new MultiBarSliders.Bar { bar = view.timerProgressBar, label = "timer" } };
		GameObject listener = Object("connectionReqListener");
		listener.AddComponent<ListenerRegistration>();
		return new List<GameObject>(main) { view.gameObject, room.gameObject, sliders.gameObject, listener }.ToArray();
	}

	/// <summary>Nothing in the game makes the plain ConnectionReqListener: this registers one with WarpClient once appwarp has started it.</summary>
	class ListenerRegistration : MonoBehaviour
	{
		void Start()
		{
			WarpClient.GetInstance().AddConnectionRequestListener(new ConnectionReqListener());
		}
	}
}

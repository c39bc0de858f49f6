/*
 * Shows a table whose seats sit in completePlayersList under 1-based seat numbers, each holding
 * the seat's name label ("name") and sit button ("sitButton"). A label reading "unknown" marks a
 * free seat, so seating and lookup match on label text. InitializePlayerList must build that
 * dictionary before any other seat method is used. SetTurn moves a glow onto the named player's
 * seat and restarts a countdown bar that ProcessTimer drains from 1 to 0 over
 * GameManager.playerMoveTime seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameView : BaseView {

	public Transform[] playersList;
	public Transform glowTransform;
	public tk2dTextMesh gameStateLabel;
	public EnergyBar timerProgressBar;

	public int sitIndex { 
		get { return _sitIndex;}
		set { GameManager.Instance.isPlaceSelectedInTable = true; _sitIndex = value;}
	}
	
	/// <summary>
	/// Key is seat number i+1, so seat key k belongs to playersList[k-1].
	/// </summary>
	internal Dictionary<int, Dictionary<string, object>> completePlayersList = 
		new Dictionary<int, Dictionary<string, object>>();

	private int _sitIndex;
	
	private bool isTimerStart;
	private float timerValue;
	private bool isPlayerListInit;

	public override void Awake ()
	{
		base.Awake ();
	}

	// Use this for initialization
	public override void Start () {
		base.Start();

		timerProgressBar.SetValueMax (
			GameManager.Instance.playerMoveTime);
	}

	public override void OnEnable()
	{
		// Called on both enable and disable, so the glow, state label and timer bar always start
		// hidden.
		base.OnEnable();
		
		SetScriptFixtures();
	}

	public override void OnDisable()
	{
		base.OnDisable();
		
		SetScriptFixtures();
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();

		if(isTimerStart)
		{
			timerProgressBar.ValueF = timerValue;

			Debug.Log(timerValue);
		}
	}

	public void InitializePlayerList()
	{
		int totalOfPlayers = playersList.Length;
		// Runs once; each seat object must have children named "Name" and "BasicButton", or
		// FindChild returns null and the lookup throws.
		if(!isPlayerListInit && totalOfPlayers > 0)
		{
			isPlayerListInit = true;

			for(int i=0;i<totalOfPlayers;i++)
			{
				Dictionary<string, object> dict =  new Dictionary<string, object>();
				
				tk2dTextMesh nameLabel = playersList[i].FindChild("Name").GetComponent<tk2dTextMesh>();
				nameLabel.text = "unknown";

				dict.Add("name", nameLabel);

				dict.Add("sitButton",playersList[i].FindChild ("BasicButton").gameObject);
				
				completePlayersList.Add(i+1, dict);
			}
		}
	}

	public void GetMyNameOnTop()
	{
		foreach(var p in completePlayersList)
		{
			tk2dTextMesh nameLabel = p.Value["name"] as tk2dTextMesh;
			if(nameLabel.text.Equals(appwarp.GetInstance().username))
			{
				return;
			}
		}
	}

	public void AddPlayer(string playerName)
	{
		// Fills the first seat found whose label is "unknown"; if none is free, the name is
		// dropped.
		foreach( var seat in completePlayersList)
		{
			tk2dTextMesh nameLabel = seat.Value["name"] as tk2dTextMesh;
			if(nameLabel.text.Equals("unknown"))
			{
				nameLabel.text = playerName;
				break;
			}
		}
	}

	public void RemovePlayer(string playerName)
	{
		// Only the first seat with a matching name is freed.
		foreach( var seat in completePlayersList)
		{
			tk2dTextMesh nameLabel = seat.Value["name"] as tk2dTextMesh;
			if(nameLabel.text.Equals(playerName))
			{
				nameLabel.text = "unknown";
				break;
			}
		}
	}

	public void ClearJoinedPlayersView()
	{
		foreach(var seat in completePlayersList)
		{
			tk2dTextMesh nameLabel = seat.Value["name"] as tk2dTextMesh;

			nameLabel.text = "unknown"; 

		}
	}

	public void SetJoinedPlayersSit(Dictionary<string, PlayerStructure> joinedPlayers)
	{
		foreach( var p in joinedPlayers)
		{
			// playerLocalPosition is used directly as the key, since keys start at 1. A position
			// outside 1..N throws KeyNotFoundException.
			Dictionary<string, object> completePlayer = completePlayersList[p.Value.playerLocalPosition];
			
			GameObject seatButton = completePlayer["sitButton"] as GameObject;
			// Hides the sit button of each occupied seat so it can't be taken again.
			seatButton.SetActive(false);
			
			tk2dTextMesh nameLabel = completePlayer["name"] as tk2dTextMesh;
			nameLabel.text = p.Value.name;
		}
	}

	public void AddPlayerToSeat (PlayerStructure player, int atWhichSeat) {
		
		
		Dictionary<string, object> dict = completePlayersList[atWhichSeat];
		
		GameObject seatButton = dict["sitButton"] as GameObject;
		seatButton.SetActive(false);
		
		tk2dTextMesh nameLabel = dict["name"] as tk2dTextMesh;
		nameLabel.text = player.name;
		
	}

	public void RemovePlayerFromSit (int seatIndex) {

		// Only the label is reset; the seat's sit button keeps whatever visibility it had.
		Dictionary<string, object> dict = completePlayersList[seatIndex];

		tk2dTextMesh nameLabel = dict["name"] as tk2dTextMesh;
		nameLabel.text = "unknown";
	}

	public void SetTurn(string playerName)
	{
		// On a match, the timer restarts for the new player; an unknown name leaves glow and timer
		// as they were.
		int playerIndex = GetPlayerIndex(playerName);
		Debug.Log(playerIndex);
		if(playerIndex >=0 )
		{
			StopTimer();
			HighlightPlayer(playerIndex);
			StartTimer();
		}
	}

	public void StopTimer()
	{
		isTimerStart = false;
		if(timerProgressBar.gameObject.activeSelf) 
		{
			timerProgressBar.gameObject.SetActive(false);
		}
		// Stopping by string name works because StartTimer started ProcessTimer by the same
		// string.
		StopCoroutine("ProcessTimer");
		timerProgressBar.ValueF = 0.0f;
	}

	private int GetPlayerIndex(string playerName)
	{
		foreach( var seat in completePlayersList)
		{
			tk2dTextMesh nameLabel = seat.Value["name"] as tk2dTextMesh;
			if(nameLabel.text.Equals(playerName))
			{
				return seat.Key;
			}
		}
		return -1;
	}

	private void SetScriptFixtures()
	{
		if(glowTransform.gameObject.activeSelf) 
		{
			glowTransform.gameObject.SetActive(false);
		}
		if(gameStateLabel.gameObject.activeSelf) 
		{
			gameStateLabel.gameObject.SetActive(false);
		}
		if(timerProgressBar.gameObject.activeSelf) 
		{
			timerProgressBar.gameObject.SetActive(false);
		}
	}
	
	private void ToggleVisibilityOfPlayersSitButton(bool visible)
	{
		GameManager.Instance.SetMySitIndex(sitIndex);

		foreach(var p in completePlayersList)
		{
			GameObject seatButton = p.Value["sitButton"] as GameObject;
			// The seat handlers pass false, so every sit button is hidden before UIManager1 is
			// asked to join.
			seatButton.SetActive(visible);
		}

		Singleton<UIManager1>.Instance.JoinOnSitButtonClick();
	}

	private void HighlightPlayer(int playerIndex)
	{ 
		// playerIndex is the 1-based seat key, hence the -1; the glow is reparented and centred on
		// that seat.
		glowTransform.parent = playersList[playerIndex - 1];
		glowTransform.localPosition = Vector3.zero;
		if(!glowTransform.gameObject.activeSelf) 
		{
			glowTransform.gameObject.SetActive(true);
		}
	}

	private void StartTimer()
	{
		timerProgressBar.ValueF = 1.0f;
		if(!timerProgressBar.gameObject.activeSelf) 
		{
			timerProgressBar.gameObject.SetActive(true);
		}
		StartCoroutine("ProcessTimer");
	}

	IEnumerator ProcessTimer()
	{
		float t = 0.0f;
		// For example, with playerMoveTime = 10, rate is 0.1, so after 5 seconds t = 0.5 and the
		// bar shows 0.5. The loop ends once t reaches 1.
		float rate = 1.0f / GameManager.Instance.playerMoveTime;
		while(t < 1.0f)
		{
			t += Time.deltaTime * rate;
			timerProgressBar.ValueF = Mathf.Lerp(1.0f, 0.0f, t);
			// Yielding 0 resumes the loop on the next frame, so the bar updates once per frame.
			yield return 0;
		}

		if(timerProgressBar.gameObject.activeSelf) 
		{
			timerProgressBar.gameObject.SetActive(false);
		}
	}
	
	public void OnOne () {
		sitIndex = 1;
		ToggleVisibilityOfPlayersSitButton(false);
	}
	
	public void OnTwo () {
		sitIndex = 2;
		ToggleVisibilityOfPlayersSitButton(false);
	}
	
	public void OnThree () {
		sitIndex = 3;
		ToggleVisibilityOfPlayersSitButton(false);
	}
	
	public void OnFour () {
		sitIndex = 4;
		ToggleVisibilityOfPlayersSitButton(false);
	}
	
	public void OnFive () {
		sitIndex = 5;
		ToggleVisibilityOfPlayersSitButton(false);
	}
	
	public void OnSix () {
		sitIndex = 6;
		ToggleVisibilityOfPlayersSitButton(false);
	}
}

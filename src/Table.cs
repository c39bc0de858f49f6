/*
 * Waits in a coroutine until the room holds at least two players, then deals hands and passes the
 * serialized result to GameManager. The HandsGenerated RPC turns received bytes back into the
 * per-player hand dictionary and logs it, so hand data travels as a byte array built by
 * NetworkDataSerializer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Table : PhotonCore
{
    internal Player iam;
    internal List<Player> players = new List<Player>();
    internal int gameStartThreshold = 10;

    public Dictionary<string, List<int>> playersHand = new Dictionary<string, List<int>>();

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(WaitForGameStart());
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            // Pressing M sends the Bet RPC to every client, this one included.
            photonView.RPC("Bet", PhotonTargets.All);
        }
    }


    void StartGame()
    {
        //This method will be called when there are sufficiet players joined to start the game.
        List<string> ids = new List<string>();
        ids.Add("M");
        ids.Add("D");
        // Hands are generated for the two fixed ids "M" and "D".
        playersHand = CardGenerator.instance.GetHands(ids);
        byte[] handsData = NetworkDataSerializer.DictSerializer(playersHand);
        GameManager.Instance.CallHandsGenerated(handsData);
    }

    [RPC]
    void HandsGenerated(byte[] handsData)
    {
        this.playersHand = NetworkDataSerializer.DictDeserializer(handsData);
        Utility.DebugPlayersHand(this.playersHand);
    }

    #region *** Photon ***
    public override void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        base.OnPhotonInstantiate(info);
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        base.OnPhotonPlayerConnected(newPlayer);
        Debug.Log(newPlayer);
    }
    #endregion


    IEnumerator WaitForGameStart()
    {
        if (PhotonNetwork.connected)
        {
            // Checked once per frame; when not connected the loop is skipped and StartGame runs at
            // once.
            while (PhotonNetwork.room.playerCount < 2)
            {
                Debug.Log("Waiting");
                yield return 0;
            }
        }
        //If all the players are connected then start the game.
        StartGame();
    }
}

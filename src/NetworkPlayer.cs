/*
 * Moves a Photon-networked object: the owning client drives it from the horizontal and vertical
 * input axes, while every other client eases it toward the position and rotation last received in
 * OnPhotonSerializeView.
 */
using UnityEngine;
using com.shephertz.app42.gaming.multiplayer.client.events;
using com.shephertz.app42.gaming.multiplayer.client.SimpleJSON;

public class NetworkPlayer : Photon.MonoBehaviour {
    private Vector3 correctPlayerPos = Vector3.zero;
    private Quaternion correctPlayerRot = Quaternion.identity;
    void Awake() {
    }

	// Use this for initialization
	void Start () {
        if (photonView.isMine)
        {
        }
        else
        {
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (photonView.isMine)
        {
            Vector3 v = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
            float speed = 5.0f;
            // Speed 5 times deltaTime gives 5 units per second at full axis input, independent of
            // frame rate.
            transform.Translate(speed * v * Time.deltaTime);
        }
        else
        {
            // Each frame closes deltaTime×5 of the remaining gap; at 60 frames per second that is
            // about 8%.
            transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
            transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);
        }
	}

    /// <summary>
    /// Reads must follow the write order exactly: position, rotation, then velocity.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
        if(stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(rigidbody.velocity);
        }
        else
        {
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();
            rigidbody.velocity = (Vector3)stream.ReceiveNext();
        }
    }
}

using UnityEngine;

/// <summary>
/// Base of the scripts on Photon-instantiated objects; Photon calls these by name.
/// </summary>
public class PhotonCore : Photon.MonoBehaviour
{
	public virtual void OnPhotonInstantiate(PhotonMessageInfo info)
	{
		Debug.Log(name + " instantiated by " + info.sender);
	}

	public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		Debug.Log(name + " sees " + newPlayer.name + " connected");
	}
}

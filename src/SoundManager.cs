using UnityEngine;

/// <summary>
/// The table's sounds.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
	public AudioSource turn;
}

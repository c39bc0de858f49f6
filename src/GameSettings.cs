/*
 * Keeps the sound and vibration switches in PlayerPrefs as 1 or 0, and plays the notification or
 * winner sound, or vibrates, only while its switch is on.
 */
using UnityEngine;

/// <summary>
/// The player's sound and vibration settings, kept in PlayerPrefs, and the sounds they allow.
/// </summary>
public class GameSettings : Singleton<GameSettings>
{
	public AudioSource notificationSound;
	public AudioSource winnerSound;

	string _prefSound = "IsSoundOn";
	string _prefVibration = "IsVibrationOn";

	public bool IsSoundOn
	{
		// The default 1 makes an unset switch read as on; any stored value but 1 reads as off.
		get { return PlayerPrefs.GetInt(_prefSound, 1) == 1; }
		set { PlayerPrefs.SetInt(_prefSound, value ? 1 : 0); }
	}

	public bool IsVibrationOn
	{
		get { return PlayerPrefs.GetInt(_prefVibration, 1) == 1; }
		set { PlayerPrefs.SetInt(_prefVibration, value ? 1 : 0); }
	}

	public void PlayNotification()
	{
		if (IsSoundOn)
		{
			notificationSound.Play();
		}
	}

	public void PlayWinner()
	{
		if (IsSoundOn)
		{
			winnerSound.Play();
		}
	}

	public void Vibrate()
	{
		if (IsVibrationOn)
		{
			Handheld.Vibrate();
		}
	}
}

/*
 * Shows sound and vibration toggles and a logout action, and keeps the toggles in step with
 * GameSettings. OnEnable copies the stored values onto the buttons, and each toggle handler writes
 * its button's state back. Leaving by Escape or OnExit returns to the main view, while logout
 * disconnects from appwarp and returns to the initial view.
 */
using UnityEngine;

/// <summary>
/// This class handles the setting view which displays some personal settings for the sound and vibration as well as loging out from the 
/// session.
/// </summary>
public class SettingView : BaseView 
{

	public tk2dUIToggleButton toggleButton, vToggleButton;

	private void OnEnable()
	{
		toggleButton.IsOn = Singleton<GameSettings>.Instance.IsSoundOn;
		vToggleButton.IsOn = Singleton<GameSettings>.Instance.IsVibrationOn;
	}
	
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			HideView();
            Singleton<UIManager1>.Instance.mainView.ShowView();
			
		}
	}

	public void OnLogout()
	{
		appwarp.GetInstance().DisconnectFromNetwork();
		HideView();
		Singleton<UIManager1>.Instance.initialView.ShowView();
	}

	public void OnSoundToggle()
	{
		Singleton<GameSettings>.Instance.IsSoundOn = toggleButton.IsOn;
	}

	public void OnVibrateToggle()
	{
		Singleton<GameSettings>.Instance.IsVibrationOn = vToggleButton.IsOn;
	}
	
	public void OnExit()
	{
		HideView();
		Singleton<UIManager1>.Instance.mainView.ShowView();
	}
}

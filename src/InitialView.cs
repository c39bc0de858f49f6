/*
 * First screen: Escape quits the app, and the buttons start Facebook login, open guest
 * registration or show help.
 */
using UnityEngine;

public class InitialView : BaseView {

	void OnEnable () {
	}
	
	void OnDisable()
	{
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
	
	public void OnLoginWithFB()
	{
		FacebookManager.Instance.Login();
	}
	
	public void OnPlayAsGuest()
	{
		HideView();
		UIManager1.Instance.signInRegistrationView.ShowView();
	}
	
	public void OnRulesOrLegel()
	{
		print ("On Rules Or Legel ");
	}
	
	public void OnHowToPlay()
	{
		UIManager1.Instance.initialView.HideView();
		UIManager1.Instance.helpView.ShowView();
	}
}

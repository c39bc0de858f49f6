/*
 * Help screen; pressing Escape hides it and shows the initial view.
 */
using UnityEngine;

public class HelpView : BaseView {

	void Start () {
	
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			HideView();
			UIManager1.Instance.initialView .ShowView ();
		}
	}
	
}

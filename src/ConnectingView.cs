/*
 * A plain view whose Awake only runs BaseView's Awake.
 */
using UnityEngine;

public class ConnectingView : BaseView 
{
	public override void Awake ()
	{
		base.Awake();
	}
}

/*
 * Shows the view with the DABBO clip played forward and hides it by playing the same clip
 * backward, deactivating through BaseView only after the clip's length has passed.
 */
using UnityEngine;
using System.Collections;

public class DabboView : BaseView
{
	public Animation thisAnimation;

	public override void  ShowView ()
	{
		base.ShowView();
		thisAnimation.Stop();
		thisAnimation[Literals.DABBO].speed = 1f;
		thisAnimation[Literals.DABBO].time = 0f;
		thisAnimation.Play(Literals.DABBO);
	}
	public override void HideView ()
	{
		if (gameObject.activeInHierarchy)
		{
			thisAnimation.Stop();
			thisAnimation[Literals.DABBO].speed = -1f;
			thisAnimation[Literals.DABBO].time = thisAnimation[Literals.DABBO].length;
			thisAnimation.Play(Literals.DABBO);
			// Runs only while active in the hierarchy, since Unity cannot start a coroutine on an
			// inactive object.
			StartCoroutine(_ProcessHideDabbo(thisAnimation[Literals.DABBO].length));
		}
	}

	IEnumerator _ProcessHideDabbo(float time)
	{
		yield return new WaitForSeconds(time);
		base.HideView();
	}
}

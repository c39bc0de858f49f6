/*
 * Shows a countdown as a sequence of sprites and, when the move time runs out, raises the
 * timer-over event for the given user. StartTimer and StopTimer start and stop the ProcessTimer
 * coroutine by name. Each frame the coroutine maps elapsed time onto a sprite index and passes it
 * to TimerValue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimerView : BaseView 
{
	public SpriteRenderer timerSprite;
	public Sprite[] timerSprites;
	
	void Start() {
		
	}
	
	void Update() {
		
	}

	public void TimerValue(int val)
	{
		if(val >= 0)
		{
			// Negative values clear the sprite, and others are clamped into the array, so 99 with
			// ten sprites shows the last one.
			val = Mathf.Clamp(val, 0, timerSprites.Length - 1);
			timerSprite.sprite = timerSprites[val];
		}
		else
		{
			timerSprite.sprite = null;
		}

	}

	public void StartTimer(string userId)
	{
	
		// Started by string name so that StopCoroutine("ProcessTimer") in StopTimer can stop it.
		StartCoroutine("ProcessTimer", userId);
	}

	public void StopTimer()
	{
		StopCoroutine("ProcessTimer");
	}

	IEnumerator ProcessTimer(string userId) {
		float i = 0;
		// i runs from 0 to 1 over playerMoveTime seconds; with 10 seconds and 11 sprites, i is 0.5
		// after 5 seconds and the index rounds to 5.
		float rate = 1f / Singleton<GameManager>.Instance.playerMoveTime;
		while (i < 1)
		{
			i += Time.deltaTime * rate;
			TimerValue(Mathf.RoundToInt(Mathf.Lerp(0, timerSprites.Length - 1, i)));
			yield return 0;
		}
		// Reached only if StopTimer has not stopped the coroutine first.
		GameDelegate.RaiseOnTimerOver(userId);
	}
}

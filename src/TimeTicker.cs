/*
 * A countdown: count sets a wall-clock end time and activates the object, so Update reports the
 * remaining whole seconds through onTick each frame. Once the end passes, it calls onTimeUp once,
 * deactivates and plays the time-up sound.
 */
using UnityEngine;
using System;

public class TimeTicker : MonoBehaviour
{
	public Action<int> onTick;
	public Action onTimeUp;

	DateTime endTime;

	public static TimeTicker Create(string objName = "TimeTicker")
	{
		GameObject go = new GameObject();
		go.name = objName;
		return go.AddComponent<TimeTicker>();
	}

	public void count(int timeInSeconds)
	{
		endTime = DateTime.Now.AddSeconds(timeInSeconds);
		gameObject.SetActive (true);
	}

	/// <summary>
	/// Reports 0 and clears both callbacks before deactivating, so a later count needs new
	/// handlers.
	/// </summary>
	public void interrupt()
	{
		Util.trigger(onTick, 0);
		onTick = null;
		onTimeUp = null;
		gameObject.SetActive (false);
	}

	void Update()
	{
		TimeSpan timeSpan = endTime - DateTime.Now;
		var totalSeconds = timeSpan.TotalSeconds;
		if(totalSeconds > 0)
		{
			// The cast truncates, so 2.9 seconds left reports 2.
			Util.trigger(onTick, (int)totalSeconds);
		}
		else if(onTimeUp != null)
		{
			onTimeUp();
			gameObject.SetActive (false);
			// play sound
			AudioManager.Instance.playOnce(AudioManager.Instance.TimeIsUp);
		}
	}
}

/*
 * A level countdown shown in a UI Text that ticks once per second and raises OutOfTime at zero.
 * Start claims the static instance if it is empty and stores a LevelTime preference of 120 when
 * the stored value reads 0. It then loads time from that preference. StartCount runs the Count
 * coroutine, and UIManager listens to OutOfTime and uses AddTime and StartCount to extend play.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
public class TimeCounter : MonoBehaviour 
{
	
	public static TimeCounter instance;

	[HideInInspector]
	private Text timeText;
	[HideInInspector]
	public float time;


	public event Action OutOfTime;

	void Start () 
	{

		if (instance == null) {
			instance = this;
		}
		if (PlayerPrefs.GetFloat ("LevelTime") == 0) {
			PlayerPrefs.SetFloat ("LevelTime", 120);
		}
		time = PlayerPrefs.GetFloat ("LevelTime");

		timeText = GetComponent<Text>();
	}
	
	public void SetTime(float time) 
	{
		this.time = time;

		// Unlike AddTime and Count, this shows the raw seconds rather than minutes : seconds, and
		// hides the text at zero.
		if(time == 0)
		{
			timeText.enabled = false;
		}
		else
		{
			timeText.enabled = true;
		}
		UpdateColor();

		timeText.text = time.ToString();
    }

    public void AddTime(float time)
    {
        this.time += time;

		// E.g. 135 seconds shows as 02 : 15.
		var minute = Math.Floor (this.time / 60).ToString("00");
		var second = Math.Floor (this.time % 60).ToString("00");
		timeText.text = minute + " : " + second;

        UpdateColor();
    }

    public void StartCount()
    {
        if (time > 0)
        {
            StartCoroutine("Count");
            SoundManager.instance.TimerCounterSound.mute = false;
        }

    }
	

	public void StopCount()
	{
		StopCoroutine("Count");
	}

	IEnumerator Count()
	{
		while (true)
		{
			// WaitForSeconds follows scaled time, so Time.timeScale 0 freezes the countdown.
			yield return new WaitForSeconds(1.0f);
			time--;

			UpdateColor();

			var minute = Math.Floor(time / 60).ToString("00");
			var second = Math.Floor(time % 60).ToString("00");
			timeText.text = minute + " : " + second;
			if (time <= 0)
			{
				if (OutOfTime != null)
					OutOfTime();

                SoundManager.instance.TimerCounterSound.mute = true;
				StopCoroutine("Count");
			}


		}
	}


	void UpdateColor()
	{
		// The text turns red at 15 seconds or less and is white otherwise.
		if (time <= 15)
		{
			timeText.color = Color.red;
		}
		else
		{
			timeText.color = new Color32(255, 255, 255, 255);
		}

	}


}

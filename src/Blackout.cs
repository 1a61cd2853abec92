/*
 * When cued, sets the main camera's GUITexture tint fully opaque, then fades its alpha linearly
 * down to about 0.3 over three seconds, where it stays.
 */
using UnityEngine;

public class Blackout : MonoBehaviour 
{
	private float time = 3f;
	
	private GUITexture screentint1;
	
	private float alpha;
	private float timer;
	private bool blackout;

	void Awake()
	{
		screentint1 = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GUITexture>();
	}

	void Update()
	{
		if(blackout)
		{
			timer+=Time.deltaTime;
			// Alpha goes from 1 to 0.3 over time; at timer 1.5s it is 1 − 0.7 × 0.5 = 0.65.
			alpha = 1f-0.7f*timer/time;
			screentint1.color = new Color(screentint1.color.r,screentint1.color.g,screentint1.color.b,alpha);

			if(timer>time)
			{
				blackout=false;
			}
		}
	}

	public void CueBlackout()
	{
		blackout=true;
		alpha=1f;
		screentint1.color = new Color(screentint1.color.r,screentint1.color.g,screentint1.color.b,alpha);
	}
}

/*
 * Alternates between idle and glitching: after a random 8–15s wait it enables the first
 * GlitchEffect with sound for 0.5s, then disables it and draws a new wait. GlitchGo can also be
 * called from outside with its own duration and intensity.
 */
using UnityEngine;

public class CallTheFuzz : MonoBehaviour 
{
	public GlitchEffect[] glitches;
	public AudioClip[] audio;
	private float timer;


	private bool glitching;
	private float randomTime;
	private float randomTimer;
	private float time = 0.2f;

	void Start()
	{
		randomTime = Random.Range(8f,15f);
		DisableGlitch();
	}

	void Update()
	{
		if(glitching)
		{
			timer+=Time.deltaTime;
			if(timer>time)
			{
				DisableGlitch();
			}
		}
		else{
			randomTimer+=Time.deltaTime;
			if(randomTimer>randomTime)
			{
				GlitchGo(0.5f, 1f, true);
				randomTime = Random.Range(8f,15f);
				randomTimer=0f;
			}
		}
	}

	public void GlitchGo(float _time, float _intensity, bool sound)
	{
		glitches[0].enabled=true;

		// Intensity is static, so it applies to every GlitchEffect.
		GlitchEffect.intensity = _intensity;

		if(sound)
		{
			// The integer Random.Range excludes its upper bound, so any clip index from 0 to
			// Length − 1 can be picked.
			GetComponent<AudioSource>().clip = audio[Random.Range(0,audio.Length)];
			GetComponent<AudioSource>().Play();
		}

		time = _time;

		glitching=true;
	}

	private void DisableGlitch()
	{
		timer=0f;
		glitching=false;
		glitches[0].enabled=false;
	}
}

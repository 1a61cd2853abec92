/*
 * While the shared story segment is Birds, each frame compares the segment timer against fixed
 * offsets and fires one-shot cues, each guarded by a bool flag or by a clip's or object's own
 * state. Clip 3 starts at 8s, the windows open at 17s and 17.6s, and the birds appear at 22s with
 * volume fades run as coroutines. When clip 3 ends, clip 4 plays. When clip 4 ends, the room is
 * torn down, lightning and a lightmap swap are triggered, and the segment advances.
 */
using UnityEngine;
using System.Collections;

public class BirdsManager : MonoBehaviour {

	private float ADRTimeStart = 8f;
	private float topBirdSpeed = 10f;
	private float birdSpeedUp = 3f;
	public GameObject window1;
	public GameObject window2;
	public GameObject birds;
	public GameObject walls;
	public GameObject[] candles;
	public GameObject birdLight;
	public GameObject ghostLight;
	public AudioSource[] birdsSounds;
	public AudioSource[] ambientSounds;
	public Light spotlight;

	private bool ADRCue;
	private bool window1Cue;
	private bool window2Cue;
	private bool ADR2Cue;

	private float windowStart;
	private float timer;
	
	private Rotator rotate;
	
	private void Start()
	{
		rotate = birds.GetComponent<Rotator>();
		// The windows open 9s after clip 3's cue, so at 8 + 9 = 17s.
		windowStart = ADRTimeStart+9f;
	}
	
	private void Update()
	{
		if (TimeManager.main.storySeg == TimeManager.StorySegment.Birds) 
		{
		
		// Clip 6 is restarted whenever it stops, from 5s until the first window opens.
		if(TimeManager.main.timer>5f && birdsSounds[6].isPlaying==false && window1Cue==false)
		{
			birdsSounds[6].Play ();
		}
		if(TimeManager.main.timer>ADRTimeStart && ADRCue==false)
		{	
			birdsSounds[3].Play();
			ADRCue = true;
		}
		if(TimeManager.main.timer>windowStart && window1Cue==false)
		{
			birdsSounds[6].Stop ();
			window1.GetComponent<Animation>().Play();
			birdsSounds[0].Play();
			ambientSounds[0].Play();
			GameObject.Find("EnvironmentSounds").GetComponent<EnvironmentSoundManager>().CueOpenRain(0.3f);
			window1Cue = true;
		}
		if (TimeManager.main.timer > windowStart + 0.6 && window2Cue==false)
		{
			window2.GetComponent<Animation>().Play();
			GameObject.Find("EnvironmentSounds").GetComponent<EnvironmentSoundManager>().CueOpenRain(0.5f);
			window2Cue = true;
		}
		// There is no flag here, so clip 7 is replayed each time it finishes, from 20s onward.
		if(TimeManager.main.timer>windowStart+3f && birdsSounds[7].isPlaying==false)
		{
			birdsSounds[7].Play ();
		}
		// The birds object's active state acts as the cue flag for this 22s block.
		if(TimeManager.main.timer>windowStart+5f && birds.activeSelf==false)
		{
			birds.SetActive(true);
			birdsSounds[2].volume=0f;
			birdsSounds[2].Play ();
			StartCoroutine(FadeIn(3f, birdsSounds[2]));
			ambientSounds[1].volume=0f;
			ambientSounds[1].Play ();
			StartCoroutine(FadeIn(0.25f, ambientSounds[1]));
			StartCoroutine(FadeOut(0.25f, ambientSounds[2]));	
		}

		if(walls.activeSelf==false)
		{
				walls.SetActive(true);
				candles[0].SetActive(false);
		}
		
		// Clip 4 follows only after clip 3 has been cued and has finished.
		if(ADRCue==true && birdsSounds[3].isPlaying==false && ADR2Cue==false)
		{
			candles[1].SetActive (false);
			birdsSounds[4].Play();
			ADR2Cue = true;
		}
		
		if(ADR2Cue==true && birdsSounds[4].isPlaying==false)
		{
			candles[2].SetActive (false);
			birds.SetActive(false);
			birdsSounds[2].Stop();
			ambientSounds[3].Play();
			walls.SetActive(false);
			birdsSounds[5].Play();
			GameObject.Find("Lightning").GetComponent<Lightning>().LightningClap(0.5f);
			GameObject.Find("GameManager").GetComponent<LightMapSwitcher>().SetLightmap(3);
			TimeManager.main.NextSegment();
		}
		} 
	}
	
	/// <summary>
	/// Lerping toward 0 with t = rate × deltaTime shrinks volume by roughly that fraction each
	/// frame, so the decay is exponential. At rate 0.25, going from 1 to 0.1 takes about
	/// ln(10)/0.25 ≈ 9s; the source is then stopped.
	/// </summary>
	private IEnumerator FadeOut(float fadeTo, AudioSource fadeThis)
	{
		while (fadeThis.volume >0.1)
		{
			fadeThis.volume = Mathf.Lerp(fadeThis.volume, 0f,  fadeTo * Time.deltaTime );
			yield return null;
		}
		fadeThis.Stop();
	}
	
	/// <summary>
	/// With the same exponential approach at rate 3, going from 0 to 0.95 takes about ln(20)/3 ≈
	/// 1s. Volume is then snapped to exactly 1.
	/// </summary>
	private IEnumerator FadeIn(float fadeTo, AudioSource fadeThis)
	{
		while (fadeThis.volume < 0.95f)
		{
			fadeThis.volume = Mathf.Lerp(fadeThis.volume, 1f,  fadeTo * Time.deltaTime );
			yield return null;
		}
		fadeThis.volume = 1f;
	}
}

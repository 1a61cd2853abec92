/*
 * Simulates lightning: the Light on this object flashes briefly, then after a short delay a
 * thunder AudioSource chosen for the current story segment plays. Update runs this two-phase
 * sequence with soundTimer, soundCue and isFlashing. LightningClap starts it, either from Update's
 * random roll or from another caller.
 */
using UnityEngine;

public class Lightning : MonoBehaviour {
	public AudioSource[] quietThunder;
	public AudioSource[] loudThunder;
	public AudioSource[] loudOpenThunder;
	private float soundTimer;
	private AudioSource thunderAud;
	private float lastTime;
	float thresh = 0.6f;
	float minTime = 6f;
	float soundLength = 2f;
	float lightningLength = .25f;
	private Light lightningLight;
	private bool isFlashing;
	private bool soundCue;
	// Use this for initialization
	void Start () {
		lightningLight = gameObject.GetComponent<Light>();
		GetComponent<Light>().enabled = false;
	}

	float rand;

	// Update is called once per frame
	void Update () {
		soundTimer += Time.deltaTime;

		if(isFlashing) {
			// Phase one ends once the flash has lasted lightningLength; the timer restarts here so
			// that it now measures the thunder delay.
			if(soundTimer >= lightningLength && !soundCue) {
				soundTimer = 0;
				soundCue = true;
				GetComponent<Light>().enabled = false;
			} else if(soundCue && soundTimer >= soundLength) {
				LightningAudio();
				thunderAud.Play();
				soundTimer = 0;
				soundCue = false;
				isFlashing = false;
			}
		} else {
			if(TimeManager.main.storySeg != TimeManager.StorySegment.TV
				&& TimeManager.main.storySeg != TimeManager.StorySegment.Intro) {
				// One roll is made every minTime seconds, and the timer resets whatever the
				// outcome; with thresh at 0.6, about 40% of rolls flash.
				if(soundTimer > minTime) {
					rand = Random.value;
					if(rand > thresh)
						LightningClap(0.25f);
					soundTimer = 0;
				}
			}
		}
	}

	void LightningAudio() {
		if(TimeManager.main.storySeg == TimeManager.StorySegment.Intro ||
			TimeManager.main.storySeg == TimeManager.StorySegment.End) {
				thunderAud = quietThunder[Random.Range(0, quietThunder.Length)];
		} else if(TimeManager.main.storySeg == TimeManager.StorySegment.TV) {
				thunderAud = loudThunder[Random.Range(0, loudThunder.Length)];
		} else {
				thunderAud = loudOpenThunder[Random.Range(0, loudOpenThunder.Length)];
		}
	}

	public void LightningClap(float length) {
		// The thunder delay after the flash is 1 s during Intro and 0.3 s otherwise.
		if(TimeManager.main.storySeg == TimeManager.StorySegment.Intro) {
			soundLength = 1f;
		} else {
			soundLength = 0.3f;
		}
			
		lightningLength = length;
		soundTimer = 0;

		GetComponent<Light>().enabled = true;
		isFlashing = true;
	}
}

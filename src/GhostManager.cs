/*
 * Runs the Ghost story segment as ordered stages chosen by flags, with sectionTimer reset at each
 * change. Entering the segment shows a looping ghost and fades four ambient sources. After three
 * seconds, gazing at this object swaps in the animated ghost; when that animation ends, lightning
 * strikes and the ambient loops restart. A second gaze shows the second ghost until its animation
 * ends. Then five seconds pass, a sound loops for seven seconds and lightning strikes. After 0.3
 * seconds more the lightmap changes and TimeManager moves to the next segment.
 */
using UnityEngine;
using System.Collections;

public class GhostManager : MonoBehaviour
{
	public GameObject ghostLoop, ghost, ghost1Smoke, ghost1Smoke2, ghost2;
	public AudioSource[] ghostSounds;
	public AudioSource[] ambientSounds;
	public GameObject ghostLight, endLight;

	bool ghost1Section = true;
	bool seen;
	bool seen2;
	bool timer2On;
	bool hands;
	bool ghost2Section;
	bool preHandSection;
	bool handSection;

	GameObject handActivate;
	GameObject animcheck;
	float timer;
	float sectionTimer;
	
	// Update is called once per frame
	void Update ()
	{
		if (TimeManager.main.storySeg == TimeManager.StorySegment.Ghost) {
			sectionTimer += Time.deltaTime;
			if (ghost1Section) {
				// ghostLoop.activeSelf serves as the one-shot flag, so the fades start once.
				if (!ghostLoop.activeSelf && !seen) {
					ghostLoop.SetActive(true);
					StartCoroutine(FadeOut(0.25f, ambientSounds[1]));
					StartCoroutine(FadeOut(5f, ambientSounds[2]));
					StartCoroutine(FadeOut(5f, ambientSounds[3]));
					StartCoroutine(FadeOut(5f, ambientSounds[4]));
				}
				if (gameObject == TimeManager.main.LookCheck() && sectionTimer > 3f && !seen) {
					ghostLoop.SetActive(false);
					ghost.SetActive(true);
					ghost.GetComponent<Animation>().Play();
					seen = true;
				}
				// ghost1Section is cleared in the same step, so this runs only on the first frame
				// the ghost's animation has stopped.
				if (seen && !ghost.GetComponent<Animation>().isPlaying) {
					GameObject.Find("Lightning").GetComponent<Lightning>().LightningClap(0.25f);
					ambientSounds[0].Play();
					
					ghost.SetActive(false);
					ghostSounds[0].Stop();
					
					// The slow fade of ambientSounds[1] may still run; it would stop the restart.
					StopAllCoroutines();
					ambientSounds[3].Play();
					ambientSounds[1].volume = 1;
					ambientSounds[2].volume = 1;
					ambientSounds[3].volume = 1;
					ambientSounds[1].Play();
					ambientSounds[2].Play();
					ambientSounds[3].Play();
					
					sectionTimer = 0;
					ghost1Section = false;
					ghost2Section = true;
				}
			} else if (ghost2Section) {
				if (sectionTimer > 0.5 && gameObject == TimeManager.main.LookCheck() && !seen2) {
					ghost2.SetActive(true);
					seen2 = true;
				}
				// This stage ends on the first frame ghost2's animation is not playing.
				if (seen2 && !ghost2.GetComponent<Animation>().isPlaying) {
					ghost2.SetActive(false);
					ghost2Section = false;
					preHandSection = true;
					sectionTimer = 0;
				}
			} else if (preHandSection) {
				if (sectionTimer > 5f) {
					preHandSection = false;
					handSection = true;
					sectionTimer = 0;
				}
			} else if (handSection) {
				if (!ghostSounds[2].isPlaying) {
					ghostSounds[2].Play(); 
				}
				// hands makes this lightning strike happen only once.
				if (sectionTimer > 7f && !hands) {
					hands = true;
					GameObject.Find("Lightning").GetComponent<Lightning>().LightningClap(0.30f);
					sectionTimer = 0;
					handSection = false;
				}
			} else if (sectionTimer > 0.3) {
				ghostSounds[2].Stop();
				GameObject.Find("GameManager").GetComponent<LightMapSwitcher>().SetLightmap(4);
				TimeManager.main.NextSegment();
			}
		}
	}

	private IEnumerator FadeOut(float fadeTo, AudioSource fadeThis) {
		while (fadeThis.volume > 0.1) {
			fadeThis.volume = Mathf.Lerp(fadeThis.volume, 0, fadeTo * Time.deltaTime);
			yield return null;
		}
		fadeThis.Stop();
	}

	private IEnumerator FadeIn(float fadeTo, AudioSource fadeThis) {
		while (fadeThis.volume < 0.95f) {
			fadeThis.volume = Mathf.Lerp(fadeThis.volume, 1, fadeTo * Time.deltaTime);
			yield return null;
		}
		fadeThis.volume = 1;
	}
}

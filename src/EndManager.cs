/*
 * Runs the End story segment as stages chosen by flags and timed by sectionTimer, which resets at
 * each stage change. After five seconds plus two more, gazing at this object fades four ambient
 * loops, shows the doll and hides the other one. Looking closely at the doll restarts one loop and
 * plays its animation. When that animation ends, the scary doll appears, and looking at it brings
 * lightning. About 0.7 seconds later the screen tint turns black, three ambient loops restart at
 * full volume and the scene sound fades out.
 */
using UnityEngine;
using System.Collections;

public class EndManager : MonoBehaviour
{
	public AudioSource[] endSounds;
	public AudioSource[] ambientSounds;
	public GameObject picFrameAnim, twinPic, disappearDoll, doll, scaryDoll, dollLight;
	bool picSection = true;
	bool picPrompt;
	bool dollSection; 
	bool creeperSection;
	bool endSection;
	bool giggle2;

	float sectionTimer;
	/// <summary>
	/// Kept so that this one fade can be stopped when its source is restarted in the doll stage.
	/// </summary>
	Coroutine fadeOut4;
	
	// Update is called once per frame
	void Update ()
	{
		if (TimeManager.main.storySeg == TimeManager.StorySegment.End) {
			if (twinPic.activeSelf) {
				twinPic.SetActive(false);
			}
			sectionTimer += Time.deltaTime;
			if(picSection){
				if (sectionTimer > 5f && !picPrompt){
					picPrompt = true;

					sectionTimer = 0;
				}
				if (picPrompt && sectionTimer > 2f && gameObject == TimeManager.main.LookCheck()) {
					StartCoroutine(FadeOut(1f, ambientSounds[1]));
					StartCoroutine(FadeOut(1f, ambientSounds[2]));
					StartCoroutine(FadeOut(1f, ambientSounds[3]));
					fadeOut4 = StartCoroutine(FadeOut(1f, ambientSounds[4]));
					endSounds[0].Play();
					doll.SetActive(true);
					disappearDoll.SetActive(false);
					picSection = false;
					dollSection = true;
					sectionTimer = 0;
				}
			} else if (dollSection) {
				if (sectionTimer > 2f && !giggle2) {
					endSounds[2].Play();
					giggle2 = true;
				}
				if (doll == TimeManager.main.LookCheckDiffRadius(0.5f)) {
					// Its fade-out from the picture look may still run; it would stop the restart.
					StopCoroutine(fadeOut4);
					ambientSounds[4].volume = 1;
					ambientSounds[4].Play();
					endSounds[3].Play();
					doll.GetComponent<Animation>().Play();
					dollSection = false;
					creeperSection = true;
					sectionTimer = 0;
				}
			} else if (creeperSection) {
				// This check runs every frame of the stage. If endSounds[1] ends before the scary
				// doll is seen, the sound plays again.
				if (!endSounds[1].isPlaying && !doll.GetComponent<Animation>().isPlaying) {
					endSounds[1].Play();
					scaryDoll.SetActive(true);
				}
				if (scaryDoll == TimeManager.main.LookCheckDiffRadius(0.3f)) {
					dollLight.SetActive(true);
					GameObject.Find("Lightning").GetComponent<Lightning>().LightningClap(0.30f); 
					endSounds[1].Stop();
					scaryDoll.GetComponent<Animation>().Play();
					ambientSounds[0].Play();
					endSection = true;
					creeperSection = false;
					sectionTimer = 0;
				}
			} else if (endSection && sectionTimer > 0.7) {
				// Setting the tint to black makes its alpha 1, and endSection is cleared in the
				// same step, so this block runs only once.
				if(GameObject.Find("GameManager").GetComponent<NextSceneLoad>().GetScreentint().color.a != 1f){
                	GameObject.Find("GameManager").GetComponent<NextSceneLoad>().GetScreentint().color = Color.black;
					ambientSounds[1].volume = 1;
					ambientSounds[2].volume = 1;
					ambientSounds[3].volume = 1;
					ambientSounds[1].Play();
					ambientSounds[2].Play();
					ambientSounds[3].Play();
					endSection = false;
					GameObject.Find("GameManager").GetComponent<NextSceneSoundFade>().FadeOut(true, 6);
				}
			}
		}
	}

	/// <summary>
	/// Each frame moves the volume toward 0 by the fraction rate times deltaTime, and the source is
	/// stopped once the volume is at or below 0.1.
	/// </summary>
	private IEnumerator FadeOut(float fadeTo, AudioSource fadeThis) {
		while (fadeThis.volume > 0.1) {
			fadeThis.volume = Mathf.Lerp(fadeThis.volume, 0, fadeTo * Time.deltaTime);
			yield return null;
		}
		fadeThis.Stop();
	}
	
	private IEnumerator FadeIn(float fadeTo, AudioSource fadeThis){
		while (fadeThis.volume < 0.95f) { 
			fadeThis.volume = Mathf.Lerp(fadeThis.volume, 1, fadeTo * Time.deltaTime);
			yield return null;
		}
		fadeThis.volume = 1;
	}
}

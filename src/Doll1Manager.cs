/*
 * Scripts the doll events of the TV story segment through flags checked each frame. When the
 * shared TimeManager timer passes the broadcast clip length plus two seconds, the first doll hides
 * and a sound plays. Gazing at this object then starts footsteps, and near the end of the footstep
 * clip the door opens and rain fades in. Gazing again after the door clip plus two seconds moves
 * to the next segment, closes the door and swaps in the falling doll, lightning and lightmap.
 */
using UnityEngine;
using System.Collections;

public class Doll1Manager : MonoBehaviour
{
	public AudioSource[] dollAudio;
	public AudioSource[] ambientSounds;
	
	public GameObject doorAnim, doll2Anim, dollFall, chandelier, lighting, doll1;

	TimeManager.StorySegment seg;
	bool lookAt = true;
	bool triggered = false;
	float broadcastLength;
	bool eyeAdjust;
	float timer = 0;
	float nextEvent;
	private bool footsteps = false;
	private Color newAmbientLight = new Color(0.03f, 0.03f, 0.03f);
	private float duration = 5f;
	private bool door;

	// Use this for initialization
	void Start ()
	{
		seg = TimeManager.main.storySeg;
		// Clip lengths are read once here, so the TVManager object and its second clip must exist
		// when this starts.
		broadcastLength = GameObject.Find ("TVManager").GetComponent<TVManager> ().tvAudio [1].clip.length;
		// The door fires one second before the footstep clip ends: a 6 s clip fires it after 5 s.
		nextEvent = dollAudio [1].clip.length - 1;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (seg != TimeManager.main.storySeg) {
			seg = TimeManager.main.storySeg;
			triggered = false;
		}
		if (seg == TimeManager.StorySegment.TV) {
			if (TimeManager.main.timer > broadcastLength + 2f) {
				if (TimeManager.main.timer > broadcastLength + 1f && !triggered) {
					doll1.SetActive (false);
					dollAudio [0].Play ();
					triggered = true;
				}
				if (lookAt) {
					if (gameObject == TimeManager.main.LookCheck () && !footsteps) {
						dollAudio [1].Play ();
						footsteps = true;
					}
					if (footsteps) {
						// The footstep timer advances only after the first look, but it keeps
						// running even if the gaze moves away.
						timer += Time.deltaTime;
					}
					if (timer > nextEvent) {
						lookAt = false;
						door = true;
						dollAudio [2].Play ();
						StartCoroutine (FadeOut (0.25f, ambientSounds [2]));

						doorAnim.GetComponent<Animation> ().Play ();
						GameObject.Find ("EnvironmentSounds").GetComponent<EnvironmentSoundManager> ().FadeInNextRain (2);
						timer = 0;
					}
				} else if (door) {
					timer += Time.deltaTime;
					if (timer > dollAudio [2].clip.length + 2 && gameObject == TimeManager.main.LookCheck ()) {
						TimeManager.main.NextSegment ();
						doorAnim.GetComponent<Animation> () ["doorOpen"].speed = -1;
						doorAnim.GetComponent<Animation> ().Play ();
						dollAudio [3].Play ();
						dollAudio [4].Play ();
						// Volume is zeroed before Play so that FadeIn ramps up from silence.
						ambientSounds [0].volume = 0;
						ambientSounds [0].Play ();
						StartCoroutine (FadeIn (5f, ambientSounds [0]));
						ambientSounds [1].Play ();
						doll2Anim.SetActive (false);
						dollFall.SetActive (true);
						GameObject.Find ("Lightning").GetComponent<Lightning> ().LightningClap (0.30f);
						GameObject.Find ("GameManager").GetComponent<LightMapSwitcher> ().SetLightmap (2);
						door = false;
					}
				}
			}
		}
	}

	private IEnumerator FadeOut (float fadeTo, AudioSource fadeThis)
	{
		while (fadeThis.volume > 0.1) {
			fadeThis.volume = Mathf.Lerp (fadeThis.volume, 0, fadeTo * Time.deltaTime);
			yield return null;
		}
		fadeThis.Stop ();
	}

	private IEnumerator FadeIn (float fadeTo, AudioSource fadeThis)
	{
		while (fadeThis.volume < 0.95f) {
			fadeThis.volume = Mathf.Lerp (fadeThis.volume, 1, fadeTo * Time.deltaTime);
			yield return null;
		}
		fadeThis.volume = 1;
	}

	public void SetTriggered (bool trig)
	{
		triggered = trig;
	}
}

/*
 * Drives the handprint beat: a radio voice line plays with the alternate screen shown, ambient
 * layers are swapped and raised, and when the line ends the first screen returns. After that,
 * looking at the door builds up time, and each full stretch reveals the next handprint with its
 * sound and replays the door; after the last one it waits 5 s and advances the timeline once.
 */
using UnityEngine;
using System.Collections;

public class HandprintsManager : MonoBehaviour {

    public AudioSource[] sounds; //0 - walkee talkee VO 1 start SFX 2 - door sound 3, 4, 5 handprints
    public AudioSource[] ambientSounds; //0 - first ambient 1,2 get turned up 3 = wolf sounds
    public GameObject[] screens;
    public Animation doorAnim;
    public GameObject[] handprints;

    private WoodsTimelineManager manager;
    private bool walkietalkie,
                nextSeg,
                done;
    private int doorTrigger;
    /// <summary>
    /// doorTimer starts at 0.5, so the first handprint needs only 0.5 s of looking against
    /// doorTime's 1 s; it is not reset when the gaze leaves, so looking time adds up across
    /// glances.
    /// </summary>
    private float timer,
                doorTimer = 0.5f,
                doorTime = 1f,
                time = 5f;

    void OnEnable()
    {
        sounds[0].Play();
        screens[0].SetActive(false);
        screens[1].SetActive(true);
        StartCoroutine(FadeOut(2f, ambientSounds[0], ambientSounds[0].volume));
        ambientSounds[1].Play();
        StartCoroutine(FadeIn(2f, ambientSounds[1], ambientSounds[1].volume, 1f));
        ambientSounds[2].Play();
        StartCoroutine(FadeIn(2f, ambientSounds[2], ambientSounds[2].volume, 1f));
        ambientSounds[3].Play();
        StartCoroutine(FadeIn(2f, ambientSounds[3], ambientSounds[3].volume, 0.5f));
        manager = GameObject.Find("GameManager").GetComponent<WoodsTimelineManager>();
    }
	
	// Update is called once per frame
	void Update () {
	    if (!walkietalkie && !sounds[0].isPlaying)
        {
            walkietalkie = true;
            screens[1].SetActive(false);
            screens[0].SetActive(true);
        } else if (walkietalkie && doorTrigger < handprints.Length && doorAnim.gameObject == WoodsTimelineManager.main.LookCheck())
        {
            doorTimer += Time.deltaTime;

            if (doorTimer > doorTime)
            {
                doorTimer = 0;
                if (doorTrigger < handprints.Length-1)
                {
                    doorAnim.Rewind();
                    doorAnim.Play();
                }
                // sounds from index 1 pair with handprints from index 0, so sounds needs one more
                // entry than handprints; with three handprints, sounds 1 to 3 play and the door
                // replays only for the first two.
                sounds[doorTrigger+1].Play();
                handprints[doorTrigger].SetActive(true);
                doorTrigger++;
                if (doorTrigger >= handprints.Length)
                {
                    nextSeg = true;
                }
            }
        } else if (nextSeg && !done)
        {
            timer += Time.deltaTime;
            if (timer > time)
            {
                WoodsTimelineManager.main.NextSegment();
                done = true;
            }
        }
	}

    IEnumerator FadeOut(float fadeTime, AudioSource fadeThis, float initialVol)
    {

        float elapsedTime = 0f;

        while (elapsedTime < fadeTime)
        {
            fadeThis.volume = Mathf.Lerp(initialVol, 0, elapsedTime / fadeTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        fadeThis.volume = 0;
        fadeThis.Stop();
    }

    IEnumerator FadeIn(float fadeTime, AudioSource fadeThis, float initialVol, float newVol)
    {

        float elapsedTime = 0f;

        while (elapsedTime < fadeTime)
        {
            fadeThis.volume = Mathf.Lerp(initialVol, newVol, elapsedTime / fadeTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        fadeThis.volume = newVol;
    }
}

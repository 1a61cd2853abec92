/*
 * Runs one gaze-driven scare. On enable it fades four earlier sources out. It then shows the
 * figure with an idle loop. Once Seen() sets the flag, it starts a storm loop, plays an animation
 * and switches off two lights. After a short delay it fires a CallTheFuzz glitch and a final
 * sound. A second later the main camera's GUITexture goes black. When that final sound ends, the
 * timeline advances and the component disables itself.
 */
using UnityEngine;
using System.Collections;

public class BigStickmanManager : MonoBehaviour {

    public AudioSource[] sounds; //1 - stickman wind, 2 - revealed sting (wind gets turned off), 3 - idle VO (playdelayed)
    public AudioSource[] ambientSounds; //0 - first ambient, 1 - wind ambient on (play), 2 - 3 - HS layers fade out, 3 - storm loop (play), 4 - POINT SOUND
    public Light[] lights; //0 - dir light, 1 - 
    public GameObject stickman;

    private float timer,
                    time = 0.2f;
    private bool turnOnStickman,
                triggeredEndGlitch,
                triggeredEnd,
                seen;

    void OnEnable()
    {
        // Each fade runs for 2 s as its own coroutine and stops its source at the end, so these
        // layers are silent before the figure's idle loop takes over.
        StartCoroutine(FadeOut(2f, sounds[1], sounds[1].volume));
        StartCoroutine(FadeOut(2f, sounds[2], sounds[2].volume));
        StartCoroutine(FadeOut(2f, ambientSounds[1], ambientSounds[1].volume));
        StartCoroutine(FadeOut(2f, ambientSounds[2], ambientSounds[2].volume));
        GetComponent<Collider>().enabled = true;
    }
	
	// Update is called once per frame
	void Update () {

        // Runs on the first frame the figure is not being looked at, normally the first frame
        // after enabling; turnOnStickman keeps it to once.
        if (!seen && !turnOnStickman)
        {
            GetComponent<Renderer>().enabled = true;
            turnOnStickman = true;
            sounds[3].Play();
        }

        if (seen && !triggeredEndGlitch && turnOnStickman)
        {
            triggeredEndGlitch = true;
            ambientSounds[3].Play();
            sounds[3].Stop();
            GetComponent<Animation>().Play();
            lights[0].enabled = false;
            lights[1].enabled = false;
        }
        else if (triggeredEndGlitch && !triggeredEnd)
        {
            timer += Time.deltaTime;

            // time is 0.2 s, counted from the frame the storm loop started; timer is reset here so
            // the last branch measures its own second.
            if (timer > time)
            {
                GameObject.FindGameObjectWithTag("GameController").GetComponent<CallTheFuzz>().GlitchGo(2f, 5, false);
                ambientSounds[4].Play();
                triggeredEnd = true;
                timer = 0;
            }
        } else if (triggeredEnd)
        {
            timer += Time.deltaTime;

            // The colour check keeps this to one pass, which matters because GameObject.Find only
            // returns active objects and would find nothing once BlairSymbolsManager has been
            // deactivated.
            if (timer > 1f && GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GUITexture>().color != Color.black)
            {
                GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GUITexture>().color = Color.black;
                GameObject.Find("BlairSymbolsManager").SetActive(false);
            }

            if (!ambientSounds[4].isPlaying)
            {
                WoodsTimelineManager.main.NextSegment();
                this.GetComponent<Collider>().enabled = false;
                this.enabled = false;
            }
        }
	}

    public void Seen()
    {
        seen = true;
    }

    public void NotSeen()
    {
        seen = false;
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

    IEnumerator FadeIn(float fadeTime, AudioSource fadeThis, float initialVol)
    {

        float elapsedTime = 0f;

        while (elapsedTime < fadeTime)
        {
            fadeThis.volume = Mathf.Lerp(initialVol, 1f, elapsedTime / fadeTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        fadeThis.volume = 1f;
    }
}

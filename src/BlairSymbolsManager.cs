/*
 * Stages the corner-figure beat: on enable it starts a rustle, swaps one ambient bed for another
 * at 0.35 volume and fades two lights up. Ten seconds later the figure appears with a sound, a
 * glitch and an enabled collider; once Seen() has set the flag a third ambient starts, and two
 * seconds after that the timeline advances and the component turns itself off.
 * GazeSelectionManager.FullScreenLookCheck is called every frame while it is enabled.
 */
using UnityEngine;
using System.Collections;

public class BlairSymbolsManager : MonoBehaviour {

    public AudioSource[] sounds; //0 - rustle 1 - cornerman sfx onset 1 2 - cornerman 1 idle 3 - started idle then played rustles + SFX set2 4 - set3 5 - disapear twig music
    public AudioSource[] ambientSounds; //0 - first ambient 1 - second ambient - will be played by BLAIRSYMBOLHIGH manager
    public GameObject cornerMan;
    public Light[] lights;

    /// <summary>
    /// time is reused: 10 s before the figure appears, then 2 s between being seen and the next
    /// segment.
    /// </summary>
    private float timer,
                time = 10f,
                lightStart = 3f,
                lightEnd = 1f;
    private bool cornerOn,
                seen,
                nextSegment;
    public float lightIntensity1 = 2.4f,
                lightIntensity2 = 1.3f,
                lightIntensity3 = 3.4f;
    private GazeSelectionManager manager;

    void OnEnable()
    {
        sounds[0].Play();
        lights[0].gameObject.SetActive(true);
        lights[1].gameObject.SetActive(true);
        StartCoroutine(FadeOut(2f, ambientSounds[0], ambientSounds[0].volume));
        ambientSounds[1].Play();
        StartCoroutine(FadeIn(2f, ambientSounds[1], ambientSounds[1].volume, 0.35f));
        StartCoroutine(FadeInLights(2f, lights[0], lightIntensity1));
        StartCoroutine(FadeInLights(2f, lights[1], lightIntensity2));
        cornerMan.GetComponent<Animator>().speed = 0.5f;
        manager = GameObject.Find("GameManager").GetComponent<GazeSelectionManager>();
    }

    void Update()
    {
        manager.FullScreenLookCheck();

        if (!cornerOn)
        {
            timer += Time.deltaTime;
            if (timer > time)
            {
                cornerMan.SetActive(true);
                sounds[1].Play();
                cornerOn = true;
                GetComponent<Collider>().enabled = true;
                timer = 0;
                time = 2f;
                GameObject.FindGameObjectWithTag("GameController").GetComponent<CallTheFuzz>().GlitchGo(0.5f, 1f, true);
            }
        } else if (cornerOn && seen && !nextSegment)
        {
            ambientSounds[2].Play();
            sounds[1].Stop();
            nextSegment = true;
        }
        else if (nextSegment)
        {
            timer += Time.deltaTime;
            if (timer > time)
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

    /// <summary>
    /// Lerps from the light's current intensity rather than a fixed start, with t =
    /// elapsed/fadeTime, so each frame closes a growing share of the remaining gap; by elapsed =
    /// fadeTime t is 1 and the intensity equals the target. If the light already starts at or above
    /// the target the loop is skipped and the intensity is set to the target outright.
    /// </summary>
    IEnumerator FadeInLights(float fadeTime, Light fadeThis, float fadeInValue)
    {
        float elapsedTime = 0f;

        while (fadeThis.intensity < fadeInValue)
        {
            fadeThis.intensity = Mathf.Lerp(fadeThis.intensity, fadeInValue, elapsedTime / fadeTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        fadeThis.intensity = fadeInValue;

    }
}

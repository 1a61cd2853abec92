/*
 * Runs the silhouette beat: on enable it raises two sources to full volume, fades the first
 * ambient out, activates every BlairSymbol and advances the timeline at once. The first Update
 * shows the silhouette with its sound; after a second of being seen it glitches, hides the figure
 * and disables itself.
 */
using UnityEngine;
using System.Collections;

public class SilhouetteManager : MonoBehaviour {

    public AudioSource[] sounds; //0 - start sfx 1,2 - idle VO and rustle - fade in rapid
    public AudioSource[] ambientSounds; //0 - first ambient (turned off) 1 - second ambient (trunked on by its own manager) 2- fade out
    public GameObject silhouette;
    public CallTheFuzz glitch;
    public BlairSymbol[] blairWitchSymbols;

    private float timer,
                time = 1f;
    private bool silhouetteAppear,
                seen;

    void OnEnable()
    {
        sounds[1].Play();
        sounds[2].Play();
        StartCoroutine(FadeIn(2f, sounds[1], sounds[1].volume));
        StartCoroutine(FadeIn(2f, sounds[2], sounds[2].volume));
        StartCoroutine(FadeOut(2f, ambientSounds[0], ambientSounds[0].volume));
        for (int i = 0; i < blairWitchSymbols.Length; i++)
        {
            blairWitchSymbols[i].ActivateSymbol();
        }
        // The segment advances on enable, not on being seen, so the timeline moves on while this
        // component keeps running.
        WoodsTimelineManager.main.NextSegment();
    }

    void Update()
    {
        if (!silhouetteAppear)
        {
            silhouetteAppear = true;
            sounds[0].Play();
            silhouette.SetActive(true);
        } else if (seen && silhouetteAppear)
        {
            // timer only grows while seen is true; looking away pauses it without resetting, so
            // the second of gaze can be split across glances.
            timer += Time.deltaTime;

            if (timer > time)
            {
                glitch.GlitchGo(0.75f, 2, true);
                silhouette.SetActive(false);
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

    /// <summary>
    /// Starts from the source's current volume and reaches 1 after fadeTime; from 0.2 over 2 s it
    /// is 0.6 at 1 s.
    /// </summary>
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

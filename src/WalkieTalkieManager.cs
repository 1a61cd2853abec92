/*
 * Runs the radio beat: a voice line plays with the alternate screen shown, an idle line follows if
 * it ends unseen, and once Seen() sets the flag both stop and a reaction line plays. When that
 * ends the screens swap back, a glitch fires and the child WolfSounds manager is enabled; then the
 * ambient and directional light dim over 4 s, and at 8 s the light goes off and the timeline
 * advances.
 */
using UnityEngine;

public class WalkieTalkieManager : MonoBehaviour {

    public AudioSource[] sounds; //0 - VO "what the hell..." 1 - VO "fuck" 2 -IdleVO
    public GameObject[] screens;
    public Color origAmbient, newAmbient;
    public Light directional;
    public float origIntensity, newIntensity;

    WoodsTimelineManager manager;

    private bool nonVOIdle,
                    seen,
                    triggered,
                    wolves;
    private float timer,
                time = 8f,
                lightsTime = 4f;

    void OnEnable()
    {
        sounds[0].Play();
        screens[0].SetActive(false);
        screens[1].SetActive(true);
        manager = GameObject.Find("GameManager").GetComponent<WoodsTimelineManager>();
    }

    void Update()
    {
        if (!sounds[0].isPlaying && !triggered && !nonVOIdle)
        {
            sounds[2].Play();
            nonVOIdle = true;
        }

        if (seen && !triggered)
        {
            sounds[0].Stop();
            sounds[2].Stop();
            sounds[1].Play();
            triggered = true;
        } else if (triggered && !sounds[1].isPlaying && !wolves)
        {
            screens[0].SetActive(true);
            screens[1].SetActive(false);
            GameObject.FindGameObjectWithTag("GameController").GetComponent<CallTheFuzz>().GlitchGo(0.5f, 1f, false);
            transform.Find("WolfSounds").GetComponent<WolfSFXManager>().enabled = true;
            wolves = true;
        } else if (wolves)
        {
            timer += Time.deltaTime;
            // Color.Lerp and Mathf.Lerp clamp t, so the halfway values come at 2 s and the new
            // values hold from 4 s until time runs out at 8 s.
            RenderSettings.ambientLight = Color.Lerp(origAmbient, newAmbient, timer/lightsTime);
            directional.intensity = Mathf.Lerp(origIntensity, newIntensity, timer / lightsTime);

            if (timer > time)
            {
                directional.enabled = false;
                manager.NextSegment();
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
}

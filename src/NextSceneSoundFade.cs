/*
 * Fades a set of audio sources to silence and then, in the scene named main2, loads either an ad
 * scene or the credits. FadeOut starts the process and must come after Start, which sizes the
 * array it records volumes into.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NextSceneSoundFade : MonoBehaviour {

    public AudioSource[] fadeThese;
    public bool loadNext;

    private bool fadeOut;
    private float timer;
    private float duration = 1f;
    private float[] origVols;
    private bool triggered = false;

	// Use this for initialization
	void Start () {
        origVols = new float[fadeThese.Length];
	}
	
	// Update is called once per frame
	void Update () {
        if (fadeOut)
        {
            // Only the first source is tested, so the fade ends when it reaches zero; each volume
            // is its own start level times timer/duration, e.g. 0.6 × 1/2 = 0.3 one second into a
            // 2 s fade.
            if (fadeThese[0].volume > 0)
            {
                timer -= Time.deltaTime;

                for (int i = 0; i < fadeThese.Length; i++)
                {
                    fadeThese[i].volume = origVols[i] * (timer / duration);
                }
            }
            else
            {
                fadeOut = false;
            }
        }
        else
        {
            if (triggered && !fadeOut && loadNext)
            {
                Scene currentScene = SceneManager.GetActiveScene();
                QuarafenAdTrigger ad = GameObject.FindGameObjectWithTag("AdManager").GetComponent<QuarafenAdTrigger>();
                if (SceneManager.GetActiveScene().name == "main2" && !ad.TriggeredState() && ad.LoadState())
                {
                    Application.LoadLevel("Quarafen_Ad");

                    // Clearing loadNext keeps the scene load to a single call.
                    loadNext = false;
                }
                else if (currentScene.name == "main2")
                {
                    Application.LoadLevel("Credits");
                    loadNext = false;
                }
            }
        }
	}

    public void FadeOut(bool fade, float dur)
    {
        duration = dur;
        timer = dur;
        fadeOut = fade;
        triggered = true;
        for (int i = 0; i < fadeThese.Length; i++)
        {
            origVols[i] = fadeThese[i].volume;
        }
    }
}

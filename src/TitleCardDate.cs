/*
 * Shows one of two title cards chosen by the current date and fades it in: fully transparent for 2
 * s, then alpha rises as timer/2 over the next 2 s, reaching 0.5 after one second of fading.
 */
using UnityEngine;

public class TitleCardDate : MonoBehaviour {

    public GameObject sept, nowPlaying;

    private SpriteRenderer sprite;
    private float timer,
                time = 2f;
    private bool fadein,
                triggered;

	// Use this for initialization
	void Start () {
	    // From the cut-off day of the month tested here onward, or in any later month of the year,
	    // the nowPlaying card is used; earlier dates use sept.
	    if ((System.DateTime.Now.Month == 9 && System.DateTime.Now.Day >= 16) || System.DateTime.Now.Month > 9)
        {
            nowPlaying.SetActive(true);
            sept.SetActive(false);
            sprite = nowPlaying.GetComponent<SpriteRenderer>();
        }
        else
        {
            nowPlaying.SetActive(false);
            sept.SetActive(true);
            sprite = sept.GetComponent<SpriteRenderer>();
        }

        sprite.color = new Color(1, 1, 1, 0);
    }

    void Update()
    {
        if (!triggered)
        {
            timer += Time.deltaTime;
            if (!fadein && timer > time)
            {
                fadein = true;
                timer = 0;
            }
            else if (fadein && timer < time)
            {
                float alpha = timer / time;
                sprite.color = new Color(1, 1, 1, alpha);
            }
            else if (timer > time)
            {
                triggered = true;
            }
        }
    }
}

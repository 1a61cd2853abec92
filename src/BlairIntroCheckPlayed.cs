/*
 * Keeps a button unclickable while an intro fades out: after 4 s the label fades over 2 s, then
 * the panel and a transparent overlay fade over 2 s more, and only then is the button's collider
 * enabled.
 */
using UnityEngine;

public class BlairIntroCheckPlayed : MonoBehaviour {

    public Collider buttonCollider;
    public Renderer transparent;
    public UILabel label;
    public UIPanel alpha;
    private float timer;
    private float time = 4f;
    private bool triggered, fade, fade1;

	// Use this for initialization
	void Start () {
        buttonCollider.enabled = false;
	}

    void Update()
    {
        if (!triggered)
        {
            timer += Time.deltaTime;

            if (timer > time && !fade)
            {
                fade = true;
                timer = 0;
                // Both fade phases reuse this 2 s; alpha = 1 - timer/2, so 1 s into a phase the
                // value is 0.5.
                time = 2;
            }
            else if (fade && !fade1)
            {
                //do the fadey fadey
                float alpha = 1 - timer / time;
                label.alpha = alpha;
                if (timer >= time)
                {
                    fade1 = true;
                    timer = 0;
                }
            }
            else if (fade1)
            {
                // The local alpha hides the field of the same name, hence this.alpha for the
                // panel.
                float alpha = 1 - timer / time;
                this.alpha.alpha = alpha;
                transparent.material.SetColor("_Color", new Color(0f, 0f, 0f, alpha));
                
                if (timer >= time)
                {
                    triggered = true;
                    buttonCollider.enabled = true;
                }
            }
        }
    }
}

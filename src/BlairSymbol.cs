using UnityEngine;

public class BlairSymbol : MonoBehaviour {

    public float appearAfterTime;
    public bool hasSound;

	private bool blairSymbolTime;
    private bool triggered;
    private bool seen;
    private Renderer stick;
    private WoodsTimelineManager manager;
    private AudioSource twigAudio;

    // Use this for initialization
    void Awake () {
        // Expects the stick renderer on the first child, hidden until the symbol appears.
        stick = transform.GetChild(0).GetComponent<Renderer>();
        stick.enabled = false;
        manager = GameObject.Find("GameManager").GetComponent<WoodsTimelineManager>();
        if (hasSound)
        {
            twigAudio = this.GetComponent<AudioSource>();
        }
	}
	
	// Update is called once per frame
	void Update () {
        //check if it's true and untriggered
        if (!triggered)
        {
            //check for blairSymbols segment from main Manager
            if (manager.StorySeg == WoodsTimelineManager.WoodsStorySegment.BlairSymbols && !blairSymbolTime)
            {
                // The segment's first frame only arms the symbol; it can appear from a later
                // frame.
                blairSymbolTime = true;
            }
            //if blairsymbol segment has begun and they haven't seen yet then do things
            else if (blairSymbolTime && !seen && manager.timer > appearAfterTime+5)
            {
                // Appears appearAfterTime + 5 s into the segment unless being looked at then; e.g.
                // 3 waits past 8 s.
                if (hasSound)
                {
                    twigAudio.Play();
                }
                stick.enabled = true;
                GetComponent<Animation>().Play();
                triggered = true;
            }
        }
	}

    //should happen at Pit Symbol
    public void ActivateSymbol()
    {
        // Shows at once regardless of segment or gaze; triggered keeps Update from showing it
        // again.
        blairSymbolTime = true;
        if (hasSound)
        {
            twigAudio.Play();
        }
        stick.enabled = true;
        GetComponent<Animation>().Play();
        triggered = true;
    }

    //gaze interaction
    public void Seen()
    {
        seen = true;
    }

    public void NotSeen()
    {
        seen = false;
    }
}

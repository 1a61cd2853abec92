using UnityEngine;

public class TVManager : MonoBehaviour {

    public AudioSource[] tvAudio;
    public AudioSource ambientAudio;
    public GameObject tvScreen;
    public GameObject ghostFace;

    /// <summary>
    /// Cached segment; comparing it each frame shows when TimeManager has moved on.
    /// </summary>
    private TimeManager.StorySegment seg;
    private bool triggered;

    private bool ghostFaceOn;
    private float ghostTimer;
    private float ghostFadeDuration = 0.7f; //the amount of time it will take for the ghost face to appear/disappear

    private float timeBeforeTV = 2f;

	// Use this for initialization
	void Start () {
	    seg = TimeManager.main.storySeg;
	}
	
	// Update is called once per frame
	void Update () {

        //check to see if there's a change in the story seg, if there is then trigger machine again!
        if (seg != TimeManager.main.storySeg)
        {
            seg = TimeManager.main.storySeg;
            // Re-arms the switch so the new segment's one-time actions can run.
            triggered = false;

        }

        ///first check to see if we need the ghost face to appear
        /// if it's on then lerp it to be visible
        if (ghostFaceOn)
        {
            // Ghost alpha rises to 0.8 over ghostFadeDuration; e.g. after 0.35 s of 0.7 it is 0.4.
            if (ghostTimer < ghostFadeDuration)
            {
                ghostTimer += Time.deltaTime;
                ghostFace.GetComponent<Renderer>().material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 0.8f*(ghostTimer / ghostFadeDuration));
            }
            else
            {
                ghostFaceOn = false;
            }
        }
        else
        {
            //check if we need to fade ghost face off
            if (ghostTimer > 0)
            {
                // Fading down reuses the same timer, so it starts from wherever the fade-in
                // stopped.
                ghostTimer -= Time.deltaTime;
                ghostFace.GetComponent<Renderer>().material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 0.8f * (ghostTimer / ghostFadeDuration));
            }
            else
            {
                ghostFaceOn = false;
            }
        }

        //if we haven't triggered yet, then do the things
        if (!triggered)
        {
            switch(seg)
            {
                case TimeManager.StorySegment.Intro: //if story seg is at START then play start sound
                    if (!tvAudio[0].isPlaying)
                    {
                        tvAudio[0].Play();
                    }

                    // Needs both more than timeBeforeTV seconds into the segment and the player
                    // looking at this TV. Next frame the segment change re-arms triggered.
                    if (TimeManager.main.timer > timeBeforeTV && this.gameObject == TimeManager.main.LookCheck())
                    {
                        TimeManager.main.NextSegment();
                        tvAudio[0].Stop();
                        tvAudio[1].Play();
                        triggered = true;
                    }
                    break;

                case TimeManager.StorySegment.TV: //if story seg is at TV then turn tv screen black, play static sound, pan to non softie
                    // Waits for the static clip started in Intro to end; triggered then keeps the
                    // blackout from repeating.
                    if (!tvAudio[1].isPlaying)
                    {
                        GameObject.Find("Lightning").GetComponent<Lightning>().LightningClap(0.4f);
                        tvScreen.GetComponent<Renderer>().material.color = Color.black;
                        // tvAudio needs at least four sources.
                        tvAudio[3].Play();
                        ambientAudio.Play();
                        GameObject.Find("GameManager").GetComponent<LightMapSwitcher>().SetLightmap(1);
                        GameObject.Find("EnvironmentSounds").GetComponent<EnvironmentSoundManager>().Creaking(true);
                        GameObject.Find("Lights").SetActive(false);
                        RenderSettings.ambientLight = Color.black;
                        StartCoroutine(GameObject.Find("GameManager").GetComponent<NextSceneLoad>().BlackOut());
                        triggered = true;
                    }
                    break;

                case TimeManager.StorySegment.Birds: //if story seg is at BIRDS then play loop sound, check lookcheck for ghostface sound trigger
                    if (!tvAudio[2].isPlaying)
                    {
                        tvAudio[2].Play();
                    }

                    // Birds never sets triggered, so this runs every frame: looking away raises
                    // the face, looking back while the face object is active whitens the screen
                    // and fades it out.
                    if (this.gameObject != TimeManager.main.LookCheck())
                    {
                        ghostFaceOn = true;
                    }
                    else if(ghostFace.activeSelf)
                    {
                        tvScreen.GetComponent<Renderer>().material.color = Color.white;
                        ghostFaceOn = false;
                    }


                    break;
                case TimeManager.StorySegment.Ghost:
                    if (ghostFace.activeSelf)
                    {
                        tvScreen.GetComponent<Renderer>().material.color = Color.black;
                        ghostFaceOn = false;
                    }
                    break;
                case TimeManager.StorySegment.End:
                    tvAudio[2].Stop();
                    tvAudio[0].Play();
                    triggered = true;
                    break;
                default:
                    break;
            }
        }
	}
}

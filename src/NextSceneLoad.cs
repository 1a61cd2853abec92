/*
 * Fades the full-screen tint on the MainCamera-tagged object between transparent and near-black,
 * and loads the next scene once a fade to black ends. Start snaps the tint to opaque and then
 * fades it out. FadeToBlack fades it in, and End does the same but flags a scene load when the
 * fade finishes. Update advances whichever fade is active from timer and duration, and BlackOut is
 * a coroutine for a timed re-fade.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class NextSceneLoad : MonoBehaviour
{
	public enum FadeState {Disabled, FadeIn, FadeInNextSceneLoad, FadeOut};

	private FadeState state;
	private GUITexture screentint1;
	private GUITexture screentint2;
	private float alpha;
	private float duration = 2.0f;
	private float timer;
	public string levelName;
	private Color black = new Color(0.02f, 0.02f, 0.02f, 1);

	private bool endVignette;

	public FadeState State
	{
		get{return state;}
	}

	public float Alpha
	{
		get{return alpha;}
	}

	public float Timer
	{
		get{return timer;}
	}

	public float Duration
	{
		get{return duration;}
		set{duration = value;}
	}

	void Awake()
	{
		// The MainCamera-tagged object must carry a GUITexture, because every fade writes to it.
		screentint1 = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GUITexture>();
	}

	public GUITexture GetScreentint()
	{
		return screentint1;
	}
	
	// Use this for initialization
	void Start (){
		SetToBlack();
		FadeOut();
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch(state)
		{
		case FadeState.FadeIn:
			if(timer < duration)
			{
				timer += Time.deltaTime;
				// With the default 2 s, 0.5 s into the fade gives alpha 0.25; the else branch pins
				// alpha to exactly 1, since the last step may stop short of it.
				alpha = timer / duration;
				screentint1.color = new Color(screentint1.color.r, screentint1.color.g, screentint1.color.b, alpha);
			}
			else
			{
				timer = duration;
				alpha = 1;
				screentint1.color = new Color(screentint1.color.r, screentint1.color.g, screentint1.color.b, alpha);
				state = FadeState.Disabled;
			}
			break;

		case FadeState.FadeInNextSceneLoad:
			if(timer < duration)
			{
				timer += Time.deltaTime;
				alpha = timer / duration;
				screentint1.color = new Color(screentint1.color.r, screentint1.color.g, screentint1.color.b, alpha);
			}
			else
			{
				timer = duration;
				alpha = 1;
				screentint1.color = new Color(screentint1.color.r, screentint1.color.g, screentint1.color.b, alpha);
				state = FadeState.Disabled;
				endVignette = true;
			}
			break;
			
		case FadeState.FadeOut:
			if(timer > 0)
			{
				timer -= Time.deltaTime;
				// Counts down from the current timer, so after SetToBlack (timer = duration) the
				// fade-out runs the full duration.
				alpha = timer / duration;
				screentint1.color = new Color(screentint1.color.r, screentint1.color.g, screentint1.color.b, alpha);
			}
			else
			{
				alpha = 0;
				screentint1.color = new Color(screentint1.color.r, screentint1.color.g, screentint1.color.b, alpha);
				state = FadeState.Disabled;
			}
			break;
		}

		// The flag stays set, and the load is retried each frame, until a load branch runs; from
		// the two listed scenes, an advert scene loads first if the ad manager reports it as
		// loaded and not yet triggered.
		if (endVignette) {
			Debug.Log("Loading " + levelName);

			QuarafenAdTrigger adMgr = GameObject.FindGameObjectWithTag("AdManager").GetComponent<QuarafenAdTrigger>();
			if (SceneManager.GetActiveScene().name == "TitleScreen" || SceneManager.GetActiveScene().name == "main2") {
				if (!adMgr.TriggeredState() && adMgr.LoadState()) {
					Application.LoadLevel("Quarafen_Ad");
					endVignette = false;
				} else if(levelName != null) {
					Application.LoadLevel(levelName);
					endVignette = false;
				}
			} else {
				if (levelName != null) {
					Application.LoadLevel(levelName);
					endVignette = false;
				}
			}
		}
	}	

	public void End()
	{
		FadeToBlack();
		state = FadeState.FadeInNextSceneLoad;
	}

	public void FadeToBlack()
	{
		timer = 0;
		alpha = 0;
		screentint1.color = black;
		screentint1.color = new Color(screentint1.color.r, screentint1.color.g, screentint1.color.b, alpha);
		state = FadeState.FadeIn;
	}

	public IEnumerator BlackOut()
	{
		yield return new WaitForSeconds(0.5f);
		SetToBlack();
		yield return new WaitForSeconds(1);
		// The 4 s duration holds only for this fade-out and is put back to 2 s after waiting that
		// long.
		duration = 4.0f;
		timer = duration;
		state = FadeState.FadeOut;
		yield return new WaitForSeconds(duration);
		duration = 2.0f;
	}

	public void FadeOut()
	{
		state = FadeState.FadeOut;
	}

	private void SetToBlack()
	{
		timer = duration;
		alpha = 1;
		screentint1.color = black;
		screentint1.color = new Color(screentint1.color.r, screentint1.color.g, screentint1.color.b, alpha);
		state = FadeState.Disabled;
	}
}

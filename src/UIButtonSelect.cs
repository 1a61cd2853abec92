/*
 * Makes a gaze-selectable menu label. A Seen message turns it red and starts a two-second fill, a
 * mouse click completes the fill at once, and NotSeen resets it. When the fill completes, the
 * GameManager's scene loader is set to levelName, or to a default scene if that is empty, or to
 * the title scene for buttons that are not start buttons. The loader then ends the scene, and
 * sound fades only in build scene 2.
 */
using UnityEngine;

public class UIButtonSelect : MonoBehaviour {

	UILabel textColor;
	UITexture timerfill;
	bool seen;
	public bool selected;
	float timer = 0;
	float duration = 2f;
	BoxCollider collider;

	public bool start = false;
	public string levelName;

	// Use this for initialization
	void Start () {
		textColor = gameObject.GetComponent<UILabel>();
		timerfill = transform.Find("Fill").GetComponent<UITexture>();
		textColor.color = Color.white;
		timerfill.fillAmount = 0f;
		collider = GetComponent<BoxCollider>();
	}
	
	// Update is called once per frame
	void Update () {
		if (seen && !selected) {
			if (Input.GetMouseButtonDown (0)) {
				// A click jumps the timer to full, so the selection happens on this same frame.
				timer = duration;
			}
			if (timer < duration) {
				timer += Time.deltaTime;
				//red fill
				timerfill.fillAmount = timer/duration;
			} else if (!selected) {
				//fade and call event
				selected = true;
				//use next scene fade component
				if (start) {
					//load new scene
					if(levelName == string.Empty){
						GameObject.Find("GameManager").GetComponent<NextSceneLoad>().levelName = "main2";
					}else{
						GameObject.Find("GameManager").GetComponent<NextSceneLoad>().levelName = levelName;
					}
					GameObject.Find ("GameManager").GetComponent<NextSceneLoad> ().End ();
					if (Application.loadedLevel == 2) {
						GameObject.Find ("GameManager").GetComponent<NextSceneSoundFade> ().FadeOut (true, 1);
					}
				} else {
					GameObject.Find("GameManager").GetComponent<NextSceneLoad>().levelName = "TitleScreen";
					GameObject.Find ("GameManager").GetComponent<NextSceneLoad> ().End ();
					if (Application.loadedLevel == 2) {
						GameObject.Find ("GameManager").GetComponent<NextSceneSoundFade> ().FadeOut (true, 1);
					}
				}
			}
		}
	}
	
	public void Seen()
	{
		seen = true;
		textColor.color = Color.red;
	}

	public void NotSeen()
	{
		//interrupts that timer
		seen = false;
		timer = 0;
		textColor.color = Color.white;
		timerfill.fillAmount = 0;
	}
}

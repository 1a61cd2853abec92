/*
 * Keeps a single instance alive across scene loads. While the Quarafen_Ad scene is active, it
 * plays an interstitial video once the video is ready, then passes control to the GameManager's
 * NextSceneLoad. It also remembers whether main2 has been visited, so a later pass through the ad
 * scene loads Credits.
 */
using UnityEngine;
using UnityEngine.XR;
using UnityEngine.SceneManagement;
using Quarafen.Interface;
using Quarafen.Demo;

public class QuarafenAdTrigger : MonoBehaviour {
	static QuarafenAdTrigger _Instance = null;
	InterstitialPlacementControl control;
	UILabel label;
	private bool triggered;
	private bool nextScene;
	private bool playedExperience = false;

	public static QuarafenAdTrigger Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = new QuarafenAdTrigger();
			}
			return _Instance;
		}
	}

	void Awake () {
		// A second copy destroys its whole GameObject, so only the first instance survives and
		// persists.
		if(_Instance != null && _Instance != this) {
			Destroy(this.gameObject);
			return;
		} else {
			_Instance = this;
		}
		DontDestroyOnLoad(this.gameObject);
	}

	private float timer = 0;
	private float time = 2;
	
	// Update is called once per frame
	void Update () {
		if(SceneManager.GetActiveScene().name == "Quarafen_Ad") {
			control = GameObject.Find("Interstitial Placement").GetComponent<InterstitialPlacementControl>();
			label = GameObject.Find("UI Root (3D)/Presents").GetComponent<UILabel>();

			// The video plays only once, and only after timer passes 2 seconds.
			if(!triggered && control.VideoIsReady && timer > time) {
				control.PlayVideo();
				triggered = true;
				label.text = string.Empty;
			} else if((triggered && !nextScene) || (!triggered && timer > (time + 5f))) {
				label.text = string.Empty;
				GameObject.Find("GameManager").GetComponent<NextSceneLoad>().Duration = 0.1f;
				if(playedExperience) {
					GameObject.Find("GameManager").GetComponent<NextSceneLoad>().levelName = "Credits";
				}
				GameObject.Find("GameManager").GetComponent<NextSceneLoad>().End();
				triggered = true;
				nextScene = true;
			} else if(!triggered) {
				// The timer advances only until something has triggered.
				timer += Time.deltaTime;
				if(!control.VideoIsReady)
					print("Video is not ready yet.");
			}
		}
		if(SceneManager.GetActiveScene().name == "main2" && !playedExperience) {
			playedExperience = true;
		}
	}

	public bool LoadState() {
		control = GameObject.Find("Interstitial Placement").GetComponent<InterstitialPlacementControl>();
		return control.VideoIsReady;
	}

	public bool TriggeredState() {
		return triggered;
	}
}

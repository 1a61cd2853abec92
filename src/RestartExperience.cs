using UnityEngine;

public class RestartExperience : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnGUI() {
		if(GUI.Button(new Rect(Screen.width / 2, Screen.height - 100, 200, 100), "RESTART"))
		{
			// Resets the shared story state before reloading level 0.
			TimeManager.main.timer = 0;
			TimeManager.main.StorySeg = TimeManager.StorySegment.Intro;
			Application.LoadLevel(0);
		}
	}
}

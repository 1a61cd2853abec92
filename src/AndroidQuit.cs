using UnityEngine;

public class AndroidQuit : MonoBehaviour {
	
	void Update () {
		// The Android back key is reported as KeyCode.Escape.
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			// quit application if on Android and the back button is pressed
			Application.Quit();
		}
	}
}

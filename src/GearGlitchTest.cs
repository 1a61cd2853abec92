using UnityEngine;

public class GearGlitchTest : MonoBehaviour {

    public GlitchEffect glitch;

	// Use this for initialization
	void Start () {
        // Off at start; nothing here turns it back on.
        glitch.enabled = false;
	}
	
}

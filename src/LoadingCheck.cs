/*
 * Picks the first scene from saved data: the title screen if PersistentData says the game was
 * played before, otherwise the intro.
 */
using UnityEngine;

public class LoadingCheck : MonoBehaviour {

	// Use this for initialization
	void Start () {
        if (PersistentData.Instance.PlayedOnce)
        {
            Application.LoadLevel("TitleScreen");
        } else
        {
            Application.LoadLevel("BlairWitchIntro");
        }
	}
}

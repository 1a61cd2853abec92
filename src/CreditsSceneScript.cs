/*
 * Polls the credits panel's TweenPosition and, once it is disabled, calls NextSceneLoad.End a
 * single time; loadNext blocks repeats.
 */
using UnityEngine;

public class CreditsSceneScript : MonoBehaviour {
    private AudioSource audio;

    private bool loadNext = false;

    private TweenPosition tween;
    
	// Use this for initialization
	void Start () {
        tween = GameObject.Find("UI Root (3D)/Panel").GetComponent<TweenPosition>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        if(tween.enabled == false && loadNext == false)
        {
            loadNext = true;
            GameObject.Find("GameManager").GetComponent<NextSceneLoad>().End();
        }
	}
}

/*
 * Plays the menu song after a five-second delay. Each time six seconds pass without a flash, there
 * is a 40% chance that LightningClap flashes the trees grey. A flash lasts the given length; then
 * the trees go black, and after soundLength a random thunder clip plays. soundTimer times both
 * phases and the idle wait.
 */
using UnityEngine;

public class MenuLightning : MonoBehaviour {

	public AudioSource[] thunderSounds;
	public GameObject[] trees;
	public AudioSource song;
	float soundTimer;
	AudioSource thunderAud;
	float lastTime;
	Light lightningLight;
	bool isFlashing;

	bool soundCue;
	float thresh = 0.6f;
	float rand;
	float minTime = 6f;
	float soundLength = 2;
	float lightningLength = 0.25f;
	float songDelay = 5f;
	float songTimer = 0f;
	bool played;
	// Use this for initialization
	void Start () {
		TreeLighting (Color.black);
	}
	
	// Update is called once per frame
	void Update () {
		soundTimer += Time.deltaTime;
		if (!played) {
			if (songTimer < songDelay){
				songTimer+=Time.deltaTime;
			}else{
				song.Play();
				played = true;
			}
		}
		if (isFlashing) {//if lightning is active this frame
			if(soundTimer >= lightningLength && !soundCue){
				soundTimer = 0;
				soundCue = true;
				TreeLighting (Color.black);
			}else if(soundCue && soundTimer >= soundLength){
				thunderAud = thunderSounds[Random.Range(0,thunderSounds.Length)];
				thunderAud.Play();
				soundTimer = 0;
				soundCue = false;
				isFlashing=false;
			}
		}else if (soundTimer > minTime) {
			rand = Random.value;
			if(rand > thresh){
				LightningClap(0.25f);
			}
			soundTimer = 0;
		}
	}
	public void LightningClap(float length){//for the intro scene
		// Every clap sets the thunder delay to 0.5 s, replacing the starting value of 2.
		soundLength = 0.5f;
		lightningLength = length;
		soundTimer = 0;
		TreeLighting (new Color(0.45f, 0.45f, 0.45f));
		isFlashing = true;
	}
	
	void TreeLighting(Color brightColor) {
	    for(int i = 0; i < trees.Length; i++) {
	        trees[i].GetComponent<Renderer>().material.color = brightColor;
	    }
	}
}

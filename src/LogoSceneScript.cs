/*
 * Plays the logo-scene intro as a chain of one-shot flags sharing one timer, which each stage
 * resets. The stages are a five-second wait, a one-second fade-in of the presents label, a
 * three-second screen-tint fade, a one-second hold, and a 0.25 s flash of the sisters label
 * followed by this object's audio. Six seconds later the sound fades out, the menu fades in and
 * both menu buttons are enabled. Start finds the labels, tint and buttons by path and hides or
 * disables them first.
 */
using UnityEngine;

public class LogoSceneScript : MonoBehaviour {

	float timer = 0;
	float cueLoadNext = 1;
	float duration = 1f;
	GameObject logo;
	UILabel presents;
	float alpha;

	bool presentFade, screenFaded, lightning, end, ended, openAnimationOver;
	float howLong;
	BoxCollider button1, button2;
	UITexture screenFade;
	UILabel sisters;

	// Use this for initialization
	void Start () {
		logo = GameObject.Find("LogoLight");
		presents = GameObject.Find("UI Root (3D)/Panel/Presents").GetComponent<UILabel>();
		presents.alpha=0;
		screenFade = GameObject.Find("UI Root (3D)/Panel/Screentint2").GetComponent<UITexture>();
		sisters = GameObject.Find("UI Root (3D)/Panel/Sisters").GetComponent<UILabel>();
        sisters.alpha=0;
        button1 = GameObject.Find("UI Root (3D)/UIMenu/Start").GetComponent<BoxCollider>();
        button2 = GameObject.Find("UI Root (3D)/UIMenu/BlairWitch").GetComponent<BoxCollider>();
        button1.enabled = false;
        button2.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!openAnimationOver){
			timer+=Time.deltaTime;
			if(timer>5){
				openAnimationOver = true;
				timer = 0;
			}
		}
		if(openAnimationOver && !presentFade){//fade in presents text
			if(timer<duration){
				timer+=Time.deltaTime;
				// Alpha is elapsed time over duration: 0.5 s of 1 s gives 0.5.
				alpha = timer/duration;//normalized stuff
				presents.alpha = alpha;
			}else{
				presentFade=true;
				timer=0;
			}
		}
		if(presentFade && !screenFaded){
			// Set on each frame of this stage and put back to 1 when the stage ends, which the
			// following hold stage depends on.
			duration = 3;
			if(timer<duration){
				timer+=Time.deltaTime;
				alpha = timer/duration;//normalized stuff
				screenFade.alpha = alpha;
			}else{
				screenFaded=true;
				timer = 0;
				duration =1;
			}
		}
		if(screenFaded && presentFade && !lightning){
			timer+=Time.deltaTime;
			if(timer>duration){
				lightning = true;
				sisters.alpha = 1;
				timer = 0;
				duration = Random.Range(3f,5f);
			}
		}
		if(lightning && !end){
			duration = 0.25f;
			timer+=Time.deltaTime;
			if(timer>duration){
				lightning = false;
				gameObject.GetComponent<AudioSource>().Play();
				sisters.alpha = 0;
				timer = 0;
				end = true;
			}
		}
		if(end && !ended){
			timer+=Time.deltaTime;
			if(timer>6f){
				gameObject.GetComponent<NextSceneSoundFade>().FadeOut(true, 2f);
				GameObject.Find("UI Root (3D)/UIMenu").GetComponent<UIMenuManager>().ActivateMenu();
                button1.enabled = true;
                button2.enabled = true;
				ended = true;
			}
		}
	}
}

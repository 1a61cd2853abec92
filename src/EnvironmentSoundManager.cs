/*
 * Controls the rain, wind and creaking loops. FadeInNextRain picks a closed-rain source, which
 * Update starts and ramps to full over three seconds. CueOpenRain sets the wind and open-rain
 * volume at once. Creaking toggles a loop that Update ramps up or down by 0.01 per frame.
 */
using UnityEngine;

public class EnvironmentSoundManager : MonoBehaviour {

	public AudioSource[] closedRain;
	public AudioSource[] openRain;
	public AudioSource wind;
	public AudioSource creaking;
	/// <summary>
	/// This starts at 0, not -1, so closedRain[0] fades in from the first frame.
	/// </summary>
	int fadeinRainNum;
	bool creakOn;
	float timer;

	// Use this for initialization
	void Start () {
		for(int i =0; i < closedRain.Length;i++){
			closedRain[i].volume = 0;
			openRain[i].volume = 0;
			wind.volume=0;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(fadeinRainNum != -1){
			if(!closedRain[fadeinRainNum].isPlaying){
				closedRain[fadeinRainNum].Play();
			}
			if(closedRain[fadeinRainNum].volume < 1){
				timer +=Time.deltaTime;
				// Volume is elapsed time over 3: 1.5 s gives 0.5.
				closedRain[fadeinRainNum].volume = timer/3;
			}else{
				fadeinRainNum = -1;//means no more raining added
				timer=0;
			}
		}
		if(creakOn && !creaking.isPlaying){
			creaking.volume = 0;
            creaking.Play();
		}else if(creakOn && creaking.volume < 1f){
            creaking.volume += 0.01f;
        } else if (!creakOn && creaking.volume > 0f) {
            creaking.volume -= 0.01f;
		} else if (!creakOn && creaking.isPlaying){
            creaking.Stop();
        }
	}
	public void FadeInNextRain(int num){
		fadeinRainNum = num;
	}
	public void CueOpenRain(float vol){
		wind.volume = vol;
		if(!wind.isPlaying){
			wind.Play();
		}
		for(int i =0; i < closedRain.Length;i++){
			if(!openRain[i].isPlaying){
				openRain[i].Play();
			}
			openRain[i].volume = vol;
		}
	}
	public void Creaking(bool creak){
		creakOn = creak;
	}
}

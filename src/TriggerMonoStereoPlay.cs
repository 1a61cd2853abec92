/*
 * Backs one of two mode buttons, stereo or mono, which share labelStereo and labelMono. Clicking
 * the button that is not active switches the cameras to its mode, restyles both labels so the
 * other reads as the switch option, and records the mode in DataManager. Clicking it again once it
 * is active ends the scene and fades its sound. Update clears activeButton when the labels show
 * this button as the switch option, which is how the other button's click takes over.
 */
using UnityEngine;

public class TriggerMonoStereoPlay : MonoBehaviour {

	Camera monoCam;
	Camera[] stereoCam = new Camera[2];

	public bool stereo;
	public bool activeButton;
	[SerializeField]
	UILabel labelStereo, labelMono;
	TriggerMonoStereoPlay otherButton;
	DataManager data;

	void Awake()
	{
		monoCam = GameObject.FindGameObjectWithTag("MonoController").GetComponent<Camera>();
		GameObject[] stereoCams = GameObject.FindGameObjectsWithTag("StereoController");
		// At least two objects tagged StereoController must exist when this wakes.
		stereoCam[0] = stereoCams[0].GetComponent<Camera>();
		stereoCam[1] = stereoCams[1].GetComponent<Camera>();

		data = GameObject.Find("DataManager").GetComponent<DataManager>();
	}

	void Start()
	{
		// A stereo button starts the scene in stereo mode, which here only disables the mono
		// camera.
		if (stereo)
		{
			monoCam.enabled = false;
			data.StereoMode = true;
		}
	}

	// Update is called once per frame
	void Update () {
		if(stereo && activeButton) {
			if (labelStereo.text == "switch to VR"){
				activeButton = false;
			}
		}else if(!stereo && activeButton){
			if (labelMono.text == "switch to standard"){
				activeButton = false;
			}
		}
	}

	void OnClick() {
		if (stereo) {
			if (activeButton) {
				GameObject.Find("GameManager").GetComponent<NextSceneLoad>().End ();
				GameObject.Find ("EnvironmentAudio").GetComponent<NextSceneSoundFade> ().FadeOut (true, 2);
				
			} else {
				monoCam.enabled = false;
				stereoCam[0].enabled = true;
				stereoCam[1].enabled = true;
				labelStereo.gradientTop = Color.red;
				labelStereo.gradientBottom = new Color(0.65f, 0, 0);
				labelStereo.text = "play in VR";
				labelMono.gradientTop = Color.white;
				labelMono.gradientBottom = new Color(0.7f, 0.7f, 0.7f);
				labelMono.text = "switch to standard";
				activeButton = true;
				data.StereoMode = true;
			}
		} else {
			if (activeButton) {
				GameObject.Find("GameManager").GetComponent<NextSceneLoad>().End ();
				GameObject.Find ("EnvironmentAudio").GetComponent<NextSceneSoundFade> ().FadeOut (true, 2);
			} else {
				monoCam.enabled = true;
				stereoCam[0].enabled = false;
				stereoCam[1].enabled = false;
				labelMono.gradientTop = Color.red;
				labelMono.gradientBottom = new Color(0.65f, 0, 0);
				labelMono.text = "play in standard";
				labelStereo.gradientTop = Color.white;
				labelStereo.gradientBottom = new Color(0.7f, 0.7f, 0.7f);
				labelStereo.text = "switch to VR";
				activeButton = true;
				data.StereoMode = false;
			}
		}
	}
}

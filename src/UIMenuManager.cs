using UnityEngine;

/// <summary>
/// Fades the menu panel in over 1 s, then enables both buttons.
/// </summary>
public class UIMenuManager : MonoBehaviour {

	UIPanel panel;
	BoxCollider[] buttons = new BoxCollider[2];
	bool panelFade;
	float panelTimer = 0;
	float panelDuration = 1.0f;

	// Use this for initialization
	void Start () {
		panel = GetComponent<UIPanel>();
		panel.alpha = 0;
		buttons[0] = transform.Find("Start").GetComponent<BoxCollider>();
		buttons[1] = transform.Find("BlairWitch").GetComponent<BoxCollider>();
	}
	
	// Update is called once per frame
	void Update () {
		if(panelFade){//fade in panel for menu
			panelTimer+=Time.deltaTime;
			// Alpha can overshoot 1 on the last frame; the next frame finishes.
			if(panel.alpha < 1){
				panel.alpha = panelTimer/panelDuration;
			}else{
				panelFade = false;
				buttons[0].enabled=true;
				buttons[1].enabled=true;
				panelTimer = 0;
			}
		}
	}
	public void ActivateMenu(){
		panelFade = true;
	}
}

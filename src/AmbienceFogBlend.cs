/*
 * Drives the scene's ambient light, fog colour and fog end distance from three parallel inspector
 * arrays, one entry per stage. Start applies entry 0, and each NextAmbienceFog call starts a blend
 * from the current entry to the next over the given number of seconds. Update moves the index on
 * by one once the blend reaches its end.
 */
using UnityEngine;

public class AmbienceFogBlend : MonoBehaviour {

	public Color[] ambientColors;
	public Color[] fogColors;
	public float[] fogDensity;

	private Material skyboxShader;

	private float state;
	private int colorIncrement;
	private bool transition;
	private float transitionTime = 4.0f;

	// Use this for initialization
	void Start () 
	{
		RenderSettings.ambientLight = ambientColors[0];
		RenderSettings.fogColor = fogColors[0];
		RenderSettings.fogEndDistance = fogDensity[0];
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Lerp between Colours
		if(transition)
		{
			if (state < 1.0f) 
			{
				// state runs from 0 to 1 over transitionTime seconds; with the default 4 s at 60
				// fps, each frame adds about 0.0042.
				state += Time.deltaTime / transitionTime;
				RenderSettings.ambientLight = Color.Lerp(ambientColors[colorIncrement], ambientColors[colorIncrement + 1], state);
				RenderSettings.fogColor = Color.Lerp(fogColors[colorIncrement], fogColors[colorIncrement + 1], state);
				RenderSettings.fogEndDistance = Mathf.Lerp(fogDensity[colorIncrement], fogDensity[colorIncrement + 1], state);

			} 
			else 
			{
				transition = false;
				colorIncrement++;
			}
		}

	}

	public void NextAmbienceFog(float newTransTime)
	{
		transitionTime = newTransTime;
		state = 0.0f;
		if(colorIncrement + 1 < ambientColors.Length)
		{
			transition = true;
		}
		else
		{
			Debug.Log("Not enough colors.");
		}
	}
}

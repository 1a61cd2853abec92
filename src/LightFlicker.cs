using UnityEngine;

public class LightFlicker : MonoBehaviour {

    private Light light;
    public float minIntensity = 0.6f,
                maxIntensity = 1f,
                minFlickerSpeed = 0.6f,
                maxFlickerSpeed = 1f;

    // Use this for initialization
    void Start () {
        light = this.GetComponent<Light>();
	}
	
	// Update is called once per frame
	void Update () {
        // Schedules the next call once the last has run, each 0.6–1 s later by default.
        if (!IsInvoking("Flicker"))
        {
            Invoke("Flicker", Random.Range(minFlickerSpeed, maxFlickerSpeed));
        }
	}

    void Flicker()
    {
        // Any intensity other than maxIntensity, including the starting one, switches to max.
        if (light.intensity == maxIntensity)
        {
            light.intensity = minIntensity;
        } else
        {
            light.intensity = maxIntensity;
        }
    }

    public void StopFlicker()
    {
        // CancelInvoke drops pending calls; disabling stops new ones being scheduled.
        CancelInvoke();
        this.enabled = false;
    }
}

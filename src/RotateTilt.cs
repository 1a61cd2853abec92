using UnityEngine;

public class RotateTilt : MonoBehaviour {

    private float rotMyY;
    private float tiltMyX;

    public float rotSpeed = 0.5f; //how fast the rotation (on the y axis) occurs
    public float tiltSpeed = 0.5f; //how fast the tilt (on the x axis) occurs
    public float transformSpeedx = 0.5f; //how fast the scale (on the x axis) occurs
    public float transformSpeedy = 0.1f; //how fast the transform (on the y axis) occurs
    public float maxRot = 1f; //max degrees to rotate to based off rotation.y in transform
    public float maxTilt = 1f; //max degrees to rotate to based off rotation.x in transform
    public float maxScaley = 1f; //max amount to scale from transform.localscale (y axis)
    public float maxScalex = 1f; //max amount to scale from transform.localscale (x axis)

	/// <summary>
	/// Inspector limits are replaced by random values between 0 and 1 degree.
	/// </summary>
	void Start () {
        maxRot = Random.Range(0f, 1f);
        maxTilt = Random.Range(0f, 1f);
	}
	
	// Update is called once per frame
	void Update () {
        // PingPong bounces between 0 and the current max; e.g. speed 0.5 with max 0.8 takes 1.6 s
        // each way.
        rotMyY = Mathf.PingPong(Time.time * rotSpeed, maxRot); //how fast yMyRot will rotate (based off time)
        tiltMyX = Mathf.PingPong(Time.time * tiltSpeed, maxTilt); //how fast xMyRot will rotate (based off time)

        if (maxRot <= transform.rotation.y)
        {
            maxRot = Random.Range(0f, 1f); //if it reaches the randomized max rotation value then generate a new one
        }
        if (maxTilt <= transform.rotation.x)
        {
            maxTilt = Random.Range(0f, 1f); //if it reaches the randomized max tilt value then generate a new one
        }

        // Z is always 0, so the object only tilts and turns.
        Quaternion rotation = Quaternion.Euler(tiltMyX, rotMyY, 0); //rotate the transform accordingly
        transform.rotation = rotation;
        bethanysPingPong(maxScaley, maxScalex);
	}

    private void bethanysPingPong(float maxy, float maxx)
    {
        // Bounds come from the maxScale fields: X runs 1 to 1+maxScalex, Y 0.8 to 0.8+maxScaley;
        // with defaults 1–2 and 0.8–1.8. Z stays 1.
        transform.localScale = new Vector3(Mathf.PingPong(Time.time * transformSpeedx, maxScalex) + 1f, Mathf.PingPong(Time.time * transformSpeedy, maxScaley) + 0.8f, 1);
    }
}

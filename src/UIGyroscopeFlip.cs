/*
 * Flips this object's rotation by 180 degrees about x and y when the device turns to landscape
 * left, and restores the start rotation for landscape right; other orientations keep whichever
 * rotation was last applied.
 */
using UnityEngine;

public class UIGyroscopeFlip : MonoBehaviour {
	
	DeviceOrientation initialOrient, newOrient;
	Quaternion initialRot, newRot;

	// Use this for initialization
	void Start () 
	{
		initialOrient = DeviceOrientation.LandscapeRight;
		newOrient = DeviceOrientation.LandscapeLeft;
		initialRot = transform.rotation;
		newRot = initialRot * Quaternion.Euler(180, 180, 0);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.deviceOrientation == newOrient) {
			transform.rotation = newRot;
		} else if(Input.deviceOrientation == initialOrient) {
			transform.rotation = initialRot;
		}

	}
}

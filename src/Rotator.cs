using UnityEngine;

public class Rotator : MonoBehaviour {
	public Vector3 rotationVector = new Vector3(0,0,0);
	public float speed = 5;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Degrees per second: (0,1,0) at speed 5 turns 5° each second.
		transform.Rotate(rotationVector * speed * Time.deltaTime);
	}
}

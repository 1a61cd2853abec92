/*
 * Turns a camera from the device gyroscope and lets touch or mouse drags add heading. Awake wraps
 * the camera in two new objects: the camera's local rotation gets the gyro attitude times an
 * orientation correction, the middle object a fixed per-platform tilt, and the outer one Heading
 * (plus Pitch in the editor). On Android or iOS, screen orientation is polled each second so that
 * FixScreenOrientation can reset the correction.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FirstPersonGyroscopic : MonoBehaviour 
{
	private static bool _gyroSupported;
	private Gyroscope _gyro;
	private Compass _compass;
	private Quaternion _quaternionMultiplier;
	private Quaternion _quaternionMapping;
	private ScreenOrientation _prevScreenOrientation;
	private GameObject _camParent, _camGrandparent;
	public float Heading;
	public float Pitch;
	public bool SetZeroToNorth = true;
	public bool TouchRotatesHeading;
	private float _headingAtTouchStart;
	private float _pitchAtTouchStart;
	private Vector2 _mouseStartPoint;
	private Vector2 _screenSize;

	private Quaternion initialRotation, gyroInitialRotation;

	/// <summary>
	/// Reparenting keeps the camera's place in the outer hierarchy: the camera goes under
	/// camParent, camParent under camGrandParent, and the grandparent under the old parent, with
	/// both new objects placed at the camera's position.
	/// </summary>
	void Awake(){
		Transform parentBackup;
		parentBackup = transform.parent;
		_camParent = new GameObject("camParent");
		_camParent.transform.position = transform.position; 
		transform.parent = _camParent.transform;
		
		_camGrandparent = new GameObject("camGrandParent");
		_camGrandparent.transform.position = transform.position;
		_camParent.transform.parent = _camGrandparent.transform;
		
		_camGrandparent.transform.parent = parentBackup;

		_gyroSupported = SystemInfo.supportsGyroscope;
		
		if(_gyroSupported){
			_prevScreenOrientation = Screen.orientation;
			_gyro = Input.gyro;
			_gyro.enabled = true;
			_gyro.updateInterval = .25f;
			if(SetZeroToNorth){
				_compass = Input.compass;
				_compass.enabled = true;
			}
			FixScreenOrientation();
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep;	// awake forever

	}

	// Use this for initialization
	void Start () 
	{
		// TurnToFaceNorth runs one second later and reads the compass that Awake enabled.
		if(_gyroSupported && SetZeroToNorth)
			Invoke("TurnToFaceNorth", 1);

		_screenSize.x = Screen.width;
		_screenSize.y = Screen.height;
		
		if (Application.platform == RuntimePlatform.Android ||
		    Application.platform == RuntimePlatform.IPhonePlayer)
		{
			InvokeRepeating("CheckAutoRotation", 1, 1);
		}

		initialRotation = Quaternion.AngleAxis (transform.localEulerAngles.y, Vector3.up);
		if (_gyro != null) {
			gyroInitialRotation = Quaternion.Inverse (_gyro.attitude);
		}
	}
	
	void TurnToFaceNorth()
	{
		Heading = Input.compass.magneticHeading;		
	}
	
	private void CheckAutoRotation(){
		if(_prevScreenOrientation != Screen.orientation)
			FixScreenOrientation();
		_prevScreenOrientation = Screen.orientation;
	}

	// Update is called once per frame
	void Update () 
	{

		
		if(_gyroSupported){
			if (Application.platform == RuntimePlatform.Android ||
			    Application.platform == RuntimePlatform.IPhonePlayer)
			{
				_quaternionMapping = _gyro.attitude;
			}
			transform.localRotation = _quaternionMapping * _quaternionMultiplier;

		}
		if(TouchRotatesHeading)
			GetTouchMouseInput();

		
		// Heading replaces the outer object's yaw every frame, while pitch is written only in the
		// editor, so on devices the gyro alone tilts the view.
		Vector3 euler = _camGrandparent.transform.localEulerAngles;
		euler.y = Heading;
		if (Application.isEditor){
			euler.x = Pitch;
		}

		_camGrandparent.transform.localEulerAngles = euler;
	}
	
	private void FixScreenOrientation(){
		if (Application.platform == RuntimePlatform.IPhonePlayer){
			_camParent.transform.eulerAngles = new Vector3(90, 90, 0);
			switch (Screen.orientation)
			{
			case ScreenOrientation.Portrait:
				// Components are x, y, z, w: (0,0,1,0) is a half turn about z, (0,0,0,1) is no
				// rotation, and the 0.7071 pairs are quarter turns about z in opposite directions.
				_quaternionMultiplier = new Quaternion(0, 0, 1, 0);
				break;
			case ScreenOrientation.PortraitUpsideDown:
				_quaternionMultiplier = new Quaternion(0, 0, 0, 1);
				break;
			case ScreenOrientation.LandscapeLeft:
				_quaternionMultiplier = new Quaternion(0, 0, 0.7071f, 0.7071f);
				break;
			case ScreenOrientation.LandscapeRight:
				_quaternionMultiplier = new Quaternion(0, 0, -0.7071f, 0.7071f);
				break;
			}
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			_camParent.transform.eulerAngles = new Vector3(90, 0, 0);
			_quaternionMultiplier = new Quaternion(0, 0, 1, 0);
		}
	}
	
	private void GetTouchMouseInput(){
		Vector2 velocity = new  Vector2();
		if(Input.GetMouseButtonDown(0)){
			_mouseStartPoint = Input.mousePosition;
			_headingAtTouchStart = Heading;
			if(Application.isEditor)
				_pitchAtTouchStart = Pitch;
			
		}else if(Input.GetMouseButton(0)){
			Vector3 mousePosition = Input.mousePosition;
			// The drag is measured from the press point as a fraction of the screen size read in
			// Start; a full-width drag adds 100 degrees, so 540 px on a 1080 px screen adds 50.
			velocity.x = (mousePosition.x-_mouseStartPoint.x)/_screenSize.x;
			Heading = _headingAtTouchStart + velocity.x*100;
			Heading = Heading % 360;
			if(Application.isEditor){
				velocity.y = (mousePosition.y-_mouseStartPoint.y)/_screenSize.y;
				Pitch = _pitchAtTouchStart + velocity.y*-100;
				// The remainder keeps its sign before the ±60 clamp, and dragging up lowers Pitch
				// because of the -100 factor.
				Pitch = Mathf.Clamp(Pitch % 360, -60, 60);
			}
		}
	}
}

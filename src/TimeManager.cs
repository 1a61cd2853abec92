/*
 * Keeps a story segment and a timer that counts the seconds spent in it, and offers sphere-cast
 * look checks from the player camera. Setting StorySeg resets the timer for every segment except
 * Start, and triggers sound cues for TV and End. NextSegment steps through the enum in order and
 * stops at End. A static instance gives access to the manager, and a second copy removes its own
 * component in Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TimeManager : MonoBehaviour {

	public enum StorySegment {Start, Intro, TV, Birds, Ghost, End};
	/// <summary>
	/// The default is Intro; a Start value set in the inspector is turned into Ghost on the first
	/// Update, skipping the segments in between.
	/// </summary>
	public StorySegment storySeg = StorySegment.Intro;
	public float timer;
	private float fadeinTimer;

	private AmbienceFogBlend ambienceManager;

	private bool start;

	const int LAYER_INTERACTABLE = 8; 
	/// <summary>
	/// Only bit 8 is set (value 256), so casts hit only colliders on layer 8.
	/// </summary>
	const int HITMASK = 1 << LAYER_INTERACTABLE;

	const float SPHERECAST_RADIUS = 1.75f;
	const float SPHERECAST_DISTANCE = 10f;

	private RaycastHit hitInfo = new RaycastHit ();

	Ray ray;
	GameObject player;

	private bool fadeout;


	public StorySegment StorySeg
	{
		get
		{
			return storySeg;
		}
		set
		{
			storySeg = value;

			switch(storySeg)
			{

			case StorySegment.Start:
				break;

			case StorySegment.Intro:
				timer = 0;
				break;

			case StorySegment.TV:
				timer = 0;
				GameObject.Find("EnvironmentSounds").GetComponent<EnvironmentSoundManager>().FadeInNextRain(1);
				break;

			case StorySegment.Birds:
				timer = 0;
				break;

			case StorySegment.Ghost:
				timer = 0;
				break;

			case StorySegment.End:
				GameObject.Find("EnvironmentSounds").GetComponent<EnvironmentSoundManager>().Creaking(false);
				timer = 0;
				break;

			default:
				break;
			}
		}
	}

	static TimeManager instance;
	
	public static TimeManager main
	{
		get{return instance;}
	}
	
	void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(this);
		}
	}


	void Start () 
	{
		Cursor.visible = false;

		// Falls back to the StereoController-tagged object when no MainCamera exists, so the look
		// checks still have an origin.
		if (GameObject.FindGameObjectWithTag("MainCamera") != null) {
			player = GameObject.FindGameObjectWithTag("MainCamera");
		} else {
			player = GameObject.FindGameObjectWithTag("StereoController");
		}
		ambienceManager = GameObject.Find("GameManager").GetComponent<AmbienceFogBlend>();
	}

	void Update ()
	{
		if (storySeg == StorySegment.Start) {
			fadeinTimer += Time.deltaTime;
			StorySeg = StorySegment.Ghost;
		}
		else
		{
			timer += Time.deltaTime;

			// While in Intro with no player, the lookup is retried each frame for the MainCamera
			// only, without the StereoController fallback.
			if(StorySeg == StorySegment.Intro && player == null)
			{
				if (GameObject.FindGameObjectWithTag("MainCamera") != null) {
					player = GameObject.FindGameObjectWithTag("MainCamera");
				} 
				ambienceManager = GameObject.Find("GameManager").GetComponent<AmbienceFogBlend>();
			}
		}
	}
	
	public GameObject LookCheck()
	{
		ray = new Ray (player.transform.position, player.transform.forward);
		// The two debug lines shift the direction's x by ±radius before scaling by the distance,
		// drawing a rough world-x outline of the cast in the editor.
		Debug.DrawLine (ray.origin, ray.origin + new Vector3(ray.direction.x - SPHERECAST_RADIUS, ray.direction.y, ray.direction.z)*SPHERECAST_DISTANCE, Color.red);
		Debug.DrawLine (ray.origin, ray.origin + new Vector3(ray.direction.x + SPHERECAST_RADIUS, ray.direction.y, ray.direction.z)*SPHERECAST_DISTANCE, Color.blue);
		// Returns the first collider on the interactable layer hit by a 1.75-radius sphere swept
		// 10 units along the view, or null if nothing is hit; player must have been found.
		if (Physics.SphereCast (ray, SPHERECAST_RADIUS, out hitInfo, SPHERECAST_DISTANCE, HITMASK)) 
		{
			return hitInfo.collider.gameObject;
		}
		
		return null;
	}

	public GameObject LookCheckDiffRadius(float radius)
	{
		ray = new Ray (player.transform.position, player.transform.forward);
		Debug.DrawLine (ray.origin, ray.origin + new Vector3(ray.direction.x - radius, ray.direction.y, ray.direction.z)*SPHERECAST_DISTANCE, Color.red);
		Debug.DrawLine (ray.origin, ray.origin + new Vector3(ray.direction.x + radius, ray.direction.y, ray.direction.z)*SPHERECAST_DISTANCE, Color.blue);
		if (Physics.SphereCast (ray, radius, out hitInfo, SPHERECAST_DISTANCE, HITMASK)) 
		{
			return hitInfo.collider.gameObject;
		}
		
		return null;
	}

	public void NextSegment()
	{

		switch(storySeg)
		{
		case StorySegment.Start:
			StorySeg = StorySegment.Intro;
			break;

		case StorySegment.Intro:
			StorySeg = StorySegment.TV;
			break;
			
		case StorySegment.TV:
			StorySeg = StorySegment.Birds;
			break;
			
		case StorySegment.Birds:
			StorySeg = StorySegment.Ghost;
			break;
			
		case StorySegment.Ghost:
			StorySeg = StorySegment.End;
			break;
			
		case StorySegment.End:
			break;

		default:
			break;
		}
	}
	
	public float CurrentTime()
	{
		return timer;
	}
	
	public void SetTimer(float time)
	{
		timer = time;
	}
}

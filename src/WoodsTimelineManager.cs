/*
 * Runs the woods sequence as a segment enum with a per-segment timer. Setting StorySeg enables the
 * manager component for each segment after Intro and resets the timer, and End also records that
 * the game was played once. Update drives only Intro and End: Intro fades in after 2 s and
 * advances after 7 s with a glitch effect, and End loads the title card scene once. The other
 * segments advance only through NextSegment.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WoodsTimelineManager : MonoBehaviour {

	public enum WoodsStorySegment {Intro, HelpMe, Handprints, Silhouette, BlairSymbols, BigStickman, End}
	/// <summary>
	/// A value set in the inspector does not go through the StorySeg setter, so its manager is not
	/// enabled at start.
	/// </summary>
	public WoodsStorySegment storySeg;
	public float timer;

	const int LAYER_INTERACTABLE = 8; 
	const int HITMASK = 1 << LAYER_INTERACTABLE;

	const float SPHERECAST_RADIUS = 1.75f;
	const float SPHERECAST_DISTANCE = 20f;
	private RaycastHit hitInfo = new RaycastHit ();
	
	GameObject player;
	/// <summary>
	/// One-shot flags, so the fade-in and the level load each fire only once even though Update
	/// sees the condition on many frames.
	/// </summary>
	private bool endTriggered = false, fadeinTriggered = false;


	public WoodsStorySegment StorySeg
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

			case WoodsStorySegment.Intro:
				break;

			case WoodsStorySegment.HelpMe:
				GameObject.Find("WalkieTalkieManager").GetComponent<WalkieTalkieManager>().enabled = true;
				timer = 0;
				break;

			case WoodsStorySegment.Handprints:
				GameObject.Find("HandprintsManager").GetComponent<HandprintsManager>().enabled = true;
				timer = 0;
				break;

			case WoodsStorySegment.Silhouette:
				GameObject.Find("SilhouetteManager").GetComponent<SilhouetteManager>().enabled = true;
				timer = 0;
				break;

			case WoodsStorySegment.BlairSymbols:
				GameObject.Find("BlairSymbolsManager").GetComponent<BlairSymbolsManager>().enabled = true;
				timer = 0;
				break;

			case WoodsStorySegment.BigStickman:
				GameObject.Find("BigStickmanManager").GetComponent<BigStickmanManager>().enabled = true;
				timer = 0;
				break;

			case WoodsStorySegment.End:
				PersistentData.Instance.PlayedOnce = true;
				timer = 0;
				break;

			default:
				break;
			}
		}
	}

	static WoodsTimelineManager instance;
	
	public static WoodsTimelineManager main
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
			// Removes only this component, leaving the first instance as main.
			Destroy(this);
		}
	}


	void Start () 
	{
		player = GameObject.FindGameObjectWithTag("MainCamera");
		// Starts the screen tint opaque black; the fade-out at 2 s reveals the scene.
		player.GetComponent<GUITexture>().color = Color.black;

	}

	void Update ()
	{
		timer += Time.deltaTime;

		switch(storySeg)
		{

		case WoodsStorySegment.Intro:
			if (timer > 2 && !fadeinTriggered) {
				fadeinTriggered = true;
				GameObject.Find("GameManager").GetComponent<NextSceneLoad>().FadeOut();
			}
			// NextSegment moves to HelpMe and resets timer to 0, so this block runs once; for
			// example, at timer 7.02 the segment changes and the glitch effect starts.
			if (timer > 7)
			{
				NextSegment ();
				GameObject.FindGameObjectWithTag("GameController").GetComponent<CallTheFuzz>().GlitchGo(0.5f,1.0f,true);
			}
			break;


		case WoodsStorySegment.HelpMe:
			break;

		case WoodsStorySegment.BlairSymbols:
			break;

		case WoodsStorySegment.End:
			if (!endTriggered) {
				endTriggered = true;
				Application.LoadLevel("BlairWitchTitleCard");
			}
			break;

		default:
			break;
		}
	}
	
	public GameObject LookCheck()
	{
		Ray ray = new Ray (player.transform.position, player.transform.forward);
		Debug.DrawLine (ray.origin, ray.origin + new Vector3(ray.direction.x - SPHERECAST_RADIUS, ray.direction.y, ray.direction.z)*SPHERECAST_DISTANCE, Color.red);
		Debug.DrawLine (ray.origin, ray.origin + new Vector3(ray.direction.x + SPHERECAST_RADIUS, ray.direction.y, ray.direction.z)*SPHERECAST_DISTANCE, Color.blue);
		// The same layer-8 sphere cast as in TimeManager, but with a 20-unit reach; returns null
		// when nothing interactable is hit.
		if (Physics.SphereCast (ray, SPHERECAST_RADIUS, out hitInfo, SPHERECAST_DISTANCE, HITMASK)) 
		{
			return hitInfo.collider.gameObject;
		}
		
		return null;
	}

	public void NextSegment()
	{
		switch(storySeg)
		{
		case WoodsStorySegment.Intro:
			StorySeg = WoodsStorySegment.HelpMe;
			break;

		case WoodsStorySegment.HelpMe:
			StorySeg = WoodsStorySegment.Handprints;
			break;

		case WoodsStorySegment.Handprints:
			StorySeg = WoodsStorySegment.Silhouette;
			break;

		case WoodsStorySegment.Silhouette:
			StorySeg = WoodsStorySegment.BlairSymbols;
			break;

		case WoodsStorySegment.BlairSymbols:
			StorySeg = WoodsStorySegment.BigStickman;
			break;

		case WoodsStorySegment.BigStickman:
			StorySeg = WoodsStorySegment.End;
			break;

		case WoodsStorySegment.End:

			break;

		default:
			break;
		}
		
		// Logs the segment after the change, or End again when the sequence is already at End.
		print ("New Segment: " + storySeg);
	}
}

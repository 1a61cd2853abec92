/*
 * Casts from the main camera to find what the player looks at, and tells objects through Seen and
 * NotSeen messages. LookCheck fires one ray of 15 units against layer 8. When the hit changes it
 * sends NotSeen to the previous object, and it sends Seen to the current one on every call. Update
 * calls LookCheck each frame, so a lost gaze also sends NotSeen. FullScreenLookCheck sweeps a
 * sphere against layer 9 and sends NotSeen to objects hit on the last call but not on this one.
 */
using UnityEngine;
using System.Collections.Generic;

// Handles raycasting to what the player is looking at
public class GazeSelectionManager : MonoBehaviour
{
	GameObject player;
	RaycastHit hitInfo = new RaycastHit();
    Ray ray;	// Given by the main camera's position and forward direction

    private const int LAYER_INTERACTABLE = 8;  // corresponds to Unity layer 8
    private const int HITMASK = 1 << LAYER_INTERACTABLE;

    private const int LAYER_BLAIRSYMBOLS = 9; // corresponds to Unity Layer 9
    private const int HITMASK2 = 1 << LAYER_BLAIRSYMBOLS;

    private const float SPHERECAST_RADIUS = 8f;
    private const float SPHERECAST_DISTANCE = 17f;
    private const float RAYCAST_DISTANCE = 15f;

    /// <summary>
    /// The object last hit by LookCheck, kept so it can get NotSeen when the gaze leaves it or
    /// moves to another object.
    /// </summary>
    GameObject lastSeenObj = null;

    List<GameObject> lastSeenObjs;

    void Awake() {
        // Both look checks read player, so an object tagged MainCamera must exist when this wakes.
        if(GameObject.FindGameObjectWithTag ("MainCamera") != null)
        {
            player = GameObject.FindGameObjectWithTag("MainCamera");
        }

    	
    }

	void Update()
    {
		if(LookCheck() == null && lastSeenObj != null)
        {
			lastSeenObj.SendMessage("NotSeen", SendMessageOptions.DontRequireReceiver);
			lastSeenObj = null;
		}
    }

	
    public GameObject LookCheck()
    {
    	// Only ray cast against objects in Layer 8
    	ray = new Ray(player.transform.position, player.transform.forward);
        Debug.DrawLine(ray.origin, ray.origin + new Vector3(ray.direction.x, ray.direction.y, ray.direction.z) * RAYCAST_DISTANCE, Color.red);
        
    	if (Physics.Raycast(ray, out hitInfo, RAYCAST_DISTANCE,HITMASK)) {
    		GameObject hitObj = hitInfo.collider.gameObject;
            if (lastSeenObj != null && lastSeenObj != hitObj) {
                lastSeenObj.SendMessage("NotSeen", SendMessageOptions.DontRequireReceiver);
            }
            lastSeenObj = hitObj;
    		// Seen is sent on every call while the object stays hit, not only the first time it is
    		// seen.
    		hitObj.SendMessage("Seen", SendMessageOptions.DontRequireReceiver);
    		return hitObj;
    	}
    	// returns clear
        return null;
	}

    public void FullScreenLookCheck()
    {
        
        // Objects hit again are removed from the previous list, so only the ones no longer hit are
        // left to receive NotSeen.
        List<GameObject> oldLastSeenObjs = lastSeenObjs;
        // update
        lastSeenObjs = new List<GameObject>();

        // A sphere of radius 8 is swept 17 units forward and hits only layer 9.
        RaycastHit[] hits = Physics.SphereCastAll(player.transform.position, SPHERECAST_RADIUS, player.transform.forward, SPHERECAST_DISTANCE, HITMASK2);
        
        Debug.DrawLine(ray.origin, ray.origin + new Vector3(ray.direction.x - SPHERECAST_RADIUS, ray.direction.y, ray.direction.z) * SPHERECAST_DISTANCE, Color.green);
        Debug.DrawLine(ray.origin, ray.origin + new Vector3(ray.direction.x + SPHERECAST_RADIUS, ray.direction.y, ray.direction.z) * SPHERECAST_DISTANCE, Color.blue);
        
        for (int i = 0; i < hits.Length; i++)
        {
            hits[i].collider.gameObject.SendMessage("Seen", SendMessageOptions.DontRequireReceiver);
            lastSeenObjs.Add(hits[i].collider.gameObject);
        }

        // find differences in list of seen/unseen
        for (int j = 0; j < lastSeenObjs.Count; j++)
        {
            if (oldLastSeenObjs != null)
            {
                for (int k = 0; k < oldLastSeenObjs.Count; k++)
                {
                    if (oldLastSeenObjs[k] == lastSeenObjs[j])
                    {
                        oldLastSeenObjs.RemoveAt(k);
                    }
                }
            }
        }

        if (oldLastSeenObjs != null)
        {
            for (int i = 0; i < oldLastSeenObjs.Count; i++)
            {
                oldLastSeenObjs[i].SendMessage("NotSeen", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

/*
 * Each LateUpdate projects the two corner transforms through the source camera into screen pixels,
 * divides by the screen size to get a viewport rect, and scales the orthographic size by that
 * rect's height. The camera is turned off while topLeft is inactive.
 */
using UnityEngine;

/// <summary>
/// Trivial script used to link one camera's viewport rectangle to the position of the 2 specified transforms.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;

    Camera mCam;

	void Start ()
    {
	    mCam = GetComponent<Camera>();
	    // Falls back to the main camera when none is assigned.
	    if (sourceCamera == null) sourceCamera = Camera.main;
    }

	void LateUpdate ()
	{
	    if(topLeft != null && bottomRight != null)
	    {
        if (topLeft.gameObject.activeInHierarchy)
	        {
            Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
            // On a 1000×500 screen with tl at (100,400) and br at (300,100), the rect is x 0.1, y
            // 0.2, width 0.2, height 0.6.
            Rect r = new Rect(tl.x / Screen.width, br.y / Screen.height,
            (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
            float newHeight = fullSize * r.height;
            // Assigning only on change avoids touching the camera every frame.
            if (r != mCam.rect) mCam.rect = r;
            if (mCam.orthographicSize != newHeight) mCam.orthographicSize = newHeight;
            mCam.enabled = true;
	        }
        else mCam.enabled = false;
	    }
	}
}

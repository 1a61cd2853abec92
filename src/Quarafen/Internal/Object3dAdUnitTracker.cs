/*
 * Turns per-frame visibility and gaze checks for one placed 3D ad model into enter and leave
 * analytics events. The placement calls Initialize with the ad info and the model's renderers;
 * until then Update does nothing. Each frame HandleUpdate compares the current visible and gazed
 * state with the last frame's, sending an enter event on a rise and a leave event with the
 * accumulated seconds on a fall. Leave events for a state still active are also sent when the
 * object is destroyed or the application quits, and the quit flag keeps them from going out twice.
 */
using UnityEngine;

namespace Quarafen.Internal
{
    public class Object3dAdUnitTracker : MonoBehaviour {
        [SerializeField] [HideInInspector]
        protected AdUnitInfo info;
        Renderer[] objectRenderers = null;
        bool isInitialized = false;
        float timeInView = 0.0f;
        float timeInGaze = 0.0f;
        bool applicationIsQuitting = false;
        bool wasLastVisible = false;
        bool wasLastGazed = false;
        
        /// <summary>
        /// diameter is the largest world-space width or height over all renderer bounds;
        /// maxDistance is the farthest camera distance at which gaze can count.
        /// </summary>
        float diameter = 0.0f, maxDistance = 0.0f;
        
        [HideInInspector]
        public AdUnitInfo Info { get { return info; }}
        
        public void Initialize(AdUnitInfo data, Renderer[] renderers) {
            info = data;
            objectRenderers = renderers;
            
            diameter = 0.0f;
            foreach (Renderer child in renderers) {
                float d = Mathf.Max(child.bounds.size.x, child.bounds.size.y);
                if (d > diameter) {
                    diameter = d;
                }
            }
            // Needs Camera.main, since the distance depends on the main camera's field of view and
            // on the screen height.
            maxDistance = PixelSizeAndDiameterToDistance(RemoteConnectionManager.gazeMinSize, diameter);
            isInitialized = true;
        }

        void Update() {
            if (isInitialized) {
                HandleUpdate();
            }
        }
        
        void OnDestroy() {
            // Unity calls OnApplicationQuit before destroying objects on quit, and that call has
            // already sent the leave events.
            if (applicationIsQuitting) { return; }
        
            if (wasLastVisible) {
                RemoteConnectionManager.SubmitRemoteEvent(new LeaveViewEvent(info, timeInView));
            }
            if (wasLastGazed) {
                RemoteConnectionManager.SubmitRemoteEvent(new LeaveGazeEvent(info, timeInGaze));
            }
        }
        
        void OnApplicationQuit() {
            applicationIsQuitting = true;
            
            if (wasLastVisible) {
                RemoteConnectionManager.SubmitRemoteEvent(new LeaveViewEvent(info, timeInView));
            }
            if (wasLastGazed) {
                RemoteConnectionManager.SubmitRemoteEvent(new LeaveGazeEvent(info, timeInGaze));
            }
        }
        
        void HandleUpdate() {
            // track overall view time
            bool currentVisible = IsVisible();
            if (currentVisible) {
                if (wasLastVisible) {
                    timeInView += Time.deltaTime;
                } else {
                    // The entering frame adds no time: a model seen for three frames of 0.02 s
                    // reports 0.04 s when it leaves.
                    timeInView = 0.0f;
                    RemoteConnectionManager.SubmitRemoteEvent(new EnterViewEvent(info));
                }
            } else {
                if (wasLastVisible) {
                    RemoteConnectionManager.SubmitRemoteEvent(new LeaveViewEvent(info, timeInView));
                } else {
                    // no events to send, was not visible and is now not visible
                }
            }
            // IsGazed reads this updated value, so gaze is only tested on frames where the model
            // is visible now.
            wasLastVisible = currentVisible;
            
            // track gaze time
            bool currentGazed = IsGazed();
            if (currentGazed) {
                if (wasLastGazed) {
                    timeInGaze += Time.deltaTime;
                } else {
                    timeInGaze = 0.0f;
                    RemoteConnectionManager.SubmitRemoteEvent(new EnterGazeEvent(info));
                }
            } else {
                if (wasLastGazed) {
                    RemoteConnectionManager.SubmitRemoteEvent(new LeaveGazeEvent(info, timeInGaze));
                } else {
                    // no events to send, was not gazed and is now not gazed
                }
            }
            wasLastGazed = currentGazed;
        }
        
        // 3D object checks every child mesh renderer for visibility
        bool IsVisible() {
            // An empty renderer array counts as never visible, and therefore never gazed.
            if (objectRenderers.Length == 0) { return false; }
            
            foreach (var renderer in objectRenderers) {
                if (renderer.isVisible) {
                    return true;
                }
            }
            return false;
        }
        
        bool IsGazed() {
            if (!wasLastVisible) { return false; }
            
            // check distance estimate
            float distance = Vector3.Distance(transform.position, Camera.main.transform.position);
            // Beyond maxDistance the model would cover fewer than gazeMinSize pixels on screen.
            if (distance > maxDistance) { return false; }
            
            // check dot product
            var camForward = Camera.main.transform.forward;
            var dir = gameObject.transform.position - Camera.main.transform.position;
            dir = dir.normalized;
            // dot is the cosine of the angle between the camera's forward and the direction to the
            // pivot; a threshold of 0.9, for example, admits about 26 degrees off centre.
            float dot = Vector3.Dot(camForward, dir);
            if (dot < RemoteConnectionManager.gazeMinDotProduct) { return false; }
            
            // raycast center
            RaycastHit hitInfo;
            // The ray stops at the pivot's distance and the first collider on the way decides; for
            // the placed model that is the trigger box on this object, when raycasts are set to
            // hit triggers.
            if (Physics.Raycast(Camera.main.transform.position, transform.position - Camera.main.transform.position, out hitInfo, distance)) {
                // we hit something!
                if (hitInfo.collider.gameObject == gameObject) {
                    // we hit this object
                    return true;
                } else {
                    // we hit something in front of this object
                    return false;
                }
            } else {
                // A ray that reaches the pivot without hitting anything is logged and counts as
                // not gazed.
                QuarafenLogger.LogInternalError("Expected raycast to hit a collider for " + gameObject.name);
                return false;
            }
        }
        
        /// <summary>
        /// An object of this diameter at distance D spans about diameter/D radians, that is
        /// diameter*Rad2Deg/D degrees, which over the vertical field of view times Screen.height
        /// gives its pixel size; solving for D gives this formula. Example: diameter 2, pixelSize
        /// 100, height 1080 and fov 60 give about 20.6 units.
        /// </summary>
        float PixelSizeAndDiameterToDistance(float pixelSize, float diameter) {
            return (diameter * Mathf.Rad2Deg * Screen.height) / (pixelSize * Camera.main.fieldOfView);
        }
    }
}

/*
 * Plays a video file on Android into a texture through a native media-surface plugin and reports
 * viewing progress. Awake initializes the plugin, wraps an external texture and issues the
 * plugin's Initialize event. InitializeMovie waits a frame, then creates an Android MediaPlayer
 * bound to the plugin's surface, points the renderer at the texture and fades it in. While not
 * paused, Update keeps the texture handle current, issues the plugin Update event and raises the
 * static quartile and completion events from the player's position. Pause, app pause and OnDestroy
 * drive the Java player directly.
 */
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Quarafen.Internal
{
    public class MoviePlayer : MonoBehaviour
    {
        [DllImport("OculusMediaSurface")]
        private static extern void OVR_Media_Surface_Init();

        [DllImport("OculusMediaSurface")]
        private static extern void OVR_Media_Surface_SetEventBase(int eventBase);

        [DllImport("OculusMediaSurface")]
        private static extern System.IntPtr OVR_Media_Surface_GetObject();

        [DllImport("OculusMediaSurface")]
        private static extern System.IntPtr OVR_Media_Surface_GetNativeTexture();

        [DllImport("OculusMediaSurface")]
        private static extern void OVR_Media_Surface_SetTextureParms(int texWidth, int texHeight);

        public delegate void ProgressEventHandler();
        /// <summary>
        /// The events are static, so listeners subscribe without a reference to the player; any
        /// instance raises them to all listeners.
        /// </summary>
        public static event ProgressEventHandler OnFirstQuarterCompleted;
        public static event ProgressEventHandler OnSecondQuarterCompleted;
        public static event ProgressEventHandler OnThirdQuarterCompleted;
        public static event ProgressEventHandler OnVideoCompleted;

        public class CompletionCallback : AndroidJavaProxy
        {
            MoviePlayer player;

            /// <summary>
            /// Wraps MediaPlayer.OnCompletionListener so Java can call back into C#.
            /// </summary>
            public CompletionCallback(MoviePlayer player) : base("android.media.MediaPlayer$OnCompletionListener")
            {
                this.player = player;
            }

            // Called on a Java thread: Update raises OnVideoCompleted on the main thread.
            private void onCompletion(AndroidJavaObject mp)
            {
                // AndroidJavaProxy dispatches by method name, so the method must stay named
                // onCompletion.
                player.videoCompleted = true;
            }
        }

        enum MediaSurfaceEventType
        {
            Initialize = 0,
            Shutdown = 1,
            Update = 2,
            Max_EventType
        }        

        static int _eventBase = 0;
        /// <summary>
        /// Plugin event ids are the event type plus this base; with a base of 1000, Update is
        /// issued as 1002. The setter also passes the base to the plugin so both sides agree.
        /// </summary>
        public static int eventBase
        {
            get { return _eventBase; }
            set
            {
                _eventBase = value;
                OVR_Media_Surface_SetEventBase(_eventBase);
            }
        }     

        float FADE_TIME = 3f;

        string mediaFullPath = string.Empty;
        System.IntPtr nativeTexId = System.IntPtr.Zero;
        /// <summary>
        /// Fixed size used both for the external texture wrapper and for the plugin's texture
        /// parameters.
        /// </summary>
        int textureWidth = 2880;
        int textureHeight = 1440;

        bool startedVideo = false;
        /// <summary>
        /// Video length from getDuration, in the same milliseconds as getCurrentPosition; it stays
        /// 0 if starting the player failed.
        /// </summary>
        int duration = 0;
        bool firstQuarter = false;
        bool secondQuarter = false;
        bool thirdQuarter = false;
        /// <summary>
        /// Written on a Java thread and read in Update, hence volatile.
        /// </summary>
        volatile bool videoCompleted = false;
        public bool videoPaused = false;
        bool videoPausedBeforeAppPause = false;
        float elapsedFadeTime = 0;

        Texture2D nativeTexture = null;
        AndroidJavaObject mediaPlayer = null;

        Renderer mediaRenderer;

        private static void IssuePluginEvent(MediaSurfaceEventType eventType)
        {
            GL.IssuePluginEvent((int)eventType + eventBase);
        }

        void Awake()
        {
            // Call OVR_Media_Surface_Init at least once before geting stuff from it
            OVR_Media_Surface_Init();

            mediaRenderer = GetComponent<Renderer>();

            // Create the external Texture2D wrapper
            nativeTexture = Texture2D.CreateExternalTexture(textureWidth, textureHeight, TextureFormat.RGBA32, true, false, System.IntPtr.Zero);

            // Initialize the SurfaceTexture through the event so the object is ready after this call
            IssuePluginEvent(MediaSurfaceEventType.Initialize);
        }

        public void InitializeMovie (string fileLocation)
        {
            QuarafenLogger.LogInternalInfo("Initializing movie at location: " + fileLocation);
         
            mediaFullPath = fileLocation;

            StartCoroutine(DelayedStartVideo());
        }

        IEnumerator DelayedStartVideo()
        {
            // Starts one frame after InitializeMovie; startedVideo keeps a second call from
            // creating another player.
            yield return null;

            if (startedVideo == false)
            {
                QuarafenLogger.LogInternalInfo("Starting video");
                startedVideo = true;
                mediaPlayer = StartVideoPlayerOnTextureId(textureWidth, textureHeight, mediaFullPath);
                mediaRenderer.material.mainTexture = nativeTexture;
                StartCoroutine(FadeMovieTextureIn());
            }
        }


        IEnumerator FadeMovieTextureIn()
        {
            // Ramps the shared material's color from black to white over FADE_TIME seconds, so
            // after 1.5 s it is halfway grey.
            while (elapsedFadeTime < FADE_TIME)
            {
                elapsedFadeTime += Time.deltaTime;
                mediaRenderer.sharedMaterial.color = Color.Lerp(Color.black, Color.white, elapsedFadeTime / FADE_TIME);
                yield return null;
            }
        }

        void Update()
        {
            if (videoPaused == false)
            {
                // Fetch the native texture handle from the Android plugin. 
                // This call is lighteweight on purpose so we can do it every frame to make sure the correct handle is set
                System.IntPtr currentTexId = OVR_Media_Surface_GetNativeTexture();

                if (currentTexId != nativeTexId)
                {
                    // If we have a new native texture id, point the Texture2D wrapper at it
                    nativeTexId = currentTexId;
                    nativeTexture.UpdateExternalTexture(currentTexId);
                }

                // Schedule Update when we're done rendering
                IssuePluginEvent(MediaSurfaceEventType.Update);

                // Analytics Events
                if (startedVideo)
                {
                    int position = mediaPlayer.Call<int>("getCurrentPosition");

                    // The else-if chain raises at most one quartile per frame, the lowest not yet
                    // sent. With a 40000 ms duration, position 10001 fires the first, and a later
                    // frame past 20000 fires the second. With duration 0, any positive position
                    // passes, so the three fire on three consecutive frames.
                    if(position > .25f*duration && !firstQuarter)
                    {
                        if (OnFirstQuarterCompleted != null)
                            OnFirstQuarterCompleted();
                        firstQuarter = true;
                    }
                    else if (position > .5f*duration && !secondQuarter)
                    {
                        if (OnSecondQuarterCompleted != null)
                            OnSecondQuarterCompleted();
                        secondQuarter = true;
                    }
                    else if (position > .75f*duration && !thirdQuarter)
                    {
                        if (OnThirdQuarterCompleted != null)
                            OnThirdQuarterCompleted();
                        thirdQuarter = true;
                    }

                    if (videoCompleted)
                    {
                        // Cleared before raising, so one completion raises OnVideoCompleted once.
                        videoCompleted = false;
                        if (OnVideoCompleted != null)
                            OnVideoCompleted();
                    }
                }
            }
        }

        public void StopVideo()
        {
        }

        public void Rewind()
        {
            if (mediaPlayer != null)
            {
                try
                {
                    // Seeks the Java player to 0 ms; a failure is logged, not thrown.
                    mediaPlayer.Call("seekTo", 0);
                }
                catch (System.Exception e)
                {
                    Debug.Log("Failed to stop mediaPlayer with message " + e.Message);
                }
            }
        }

        public void SetPaused(bool wasPaused)
        {
            Debug.Log("SetPaused: " + wasPaused);

            if (mediaPlayer != null)
            {
                // videoPaused changes only when a player exists, and Update skips texture, plugin
                // and analytics work while it is true.
                videoPaused = wasPaused;
                try
                {
                    if (videoPaused)
                        mediaPlayer.Call("pause");
                    else
                        mediaPlayer.Call("start");
                }
                catch (System.Exception e)
                {
                    Debug.Log("Failed to start/pause mediaPlayer with message " + e.Message);
                }
            }
        }

        void OnApplicationPause(bool appWasPaused)
        {
            // Trace: if the video is playing when the app pauses, false is stored and playback
            // pauses, and on resume the stored false restarts it. If the user had paused, true is
            // stored and neither step calls SetPaused.
            Debug.Log("OnApplicationPause: " + appWasPaused);
            // Were we paused before the app pause? If so, don't automatically restart when we unpause - user needs to do that
            if (appWasPaused == true)
                videoPausedBeforeAppPause = videoPaused;
            // Only pause if the video isn't paused
            if (videoPausedBeforeAppPause == false)
                SetPaused(appWasPaused);
        }

        void OnDestroy()
        {
            Debug.Log("Shutting down video");
            // When the object gets destroyed, make sure to clean up the native plugin references (MediaPlayer object, and SurfaceTexture object)
            IssuePluginEvent(MediaSurfaceEventType.Shutdown);
            // Shutdown is issued even with no player; a failed stop is logged and release still
            // runs.
            if (mediaPlayer != null)
            {
                try
                {
                    mediaPlayer.Call("stop");
                }
                catch (System.Exception e)
                {
                    Debug.Log("Failed to stop mediaPlayer with message " + e.Message);
                }
                mediaPlayer.Call("release");
                mediaPlayer = null;
            }
        }  

        AndroidJavaObject StartVideoPlayerOnTextureId(int texWidth, int texHeight, string mediaPath)
        {      
            Debug.Log("MoviePlayer: StartVideoPlayerOnTextureId");
            // The texture size goes to the plugin before its surface is fetched. The surface is a
            // raw pointer, so setSurface is called through JNI with it in the jvalue's object
            // field.
            OVR_Media_Surface_SetTextureParms(textureWidth, textureHeight);
            System.IntPtr surface = OVR_Media_Surface_GetObject();

            AndroidJavaObject playerObject = new AndroidJavaObject("android/media/MediaPlayer");
            System.IntPtr methodId = AndroidJNI.GetMethodID(playerObject.GetRawClass(), "setSurface", "(Landroid/view/Surface;)V");
            jvalue[] args = new jvalue[1];
            args[0] = new jvalue();
            args[0].l = surface;
            AndroidJNI.CallVoidMethod(playerObject.GetRawObject(), methodId, args);

            // A failure in source setup, prepare or start is logged, and the player object is
            // still returned with duration unchanged.
            try
            {
                AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");

                JavaHelper.SetMediaSource(context, playerObject, mediaPath);

                playerObject.Call("prepare");
                playerObject.Call("setLooping", false);
                playerObject.Call("start");
                // The listener is set after start, and its callback only sets videoCompleted,
                // which Update turns into OnVideoCompleted.
                playerObject.Call("setOnCompletionListener", new CompletionCallback(this));
                duration = playerObject.Call<int>("getDuration");
            }
            catch (System.Exception e)
            {
                Debug.Log("Failed to start mediaPlayer with message " + e.Message);
            }

            return playerObject;
        }
    }
}

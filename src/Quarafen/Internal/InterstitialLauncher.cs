/*
 * Starts playback in the player scene. On Start it takes AdManager's pending play operation and
 * clears it. It shows a gaze-driven CTA button when the ad has a CTA URL, spawns the player prefab
 * at the camera and starts the movie. MoviePlayer's static quartile and completion events become
 * remote analytics events, and each handler removes itself so it reports once. Completion, like a
 * failed start, loads the returning scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Quarafen.Internal
{
public class InterstitialLauncher : MonoBehaviour
{
    public GameObject reticle;
    public CtaButton ctaButton;

    private AdManager.PlayOperationInfo playOperationInfo;

    private void Start()
    {
        InitializeVideo();
    }

    private void InitializeVideo()
    {
        if (Singleton<AdManager>.Instance == null || Singleton<AdManager>.Instance.currentPlayOperationInfo == null)
        {
            QuarafenLogger.LogExternalWarning("No video specified to play. Please make sure that the scene 'QuarafenPlayer' wasn't loaded directly or as the initial scene.");
            return;
        }

        playOperationInfo = Singleton<AdManager>.Instance.currentPlayOperationInfo;
        // Clearing the pending operation means a later load of this scene without a new one logs
        // the warning instead of replaying.
        Singleton<AdManager>.Instance.currentPlayOperationInfo = null;

        var camera = Camera.main.transform;
        // The camera's forward vector flattened onto the horizontal plane, so the button and
        // player turn only around the vertical axis.
        var forwardVector = new Vector3(camera.forward.x, 0, camera.forward.z);

        if (!string.IsNullOrEmpty(playOperationInfo.adUnit.ctaUrl))
        {
            ctaButton.AdUnit = playOperationInfo.adUnit;
            reticle.SetActive(true);
            ctaButton.gameObject.SetActive(true);
            GetComponent<GazeSelector>().enabled = true;
            // Yaw of the flattened forward: forward (1, 0, 0) gives atan2(1, 0) = π/2, so the
            // button swings 90 degrees around the world origin.
            var rotation = Mathf.Atan2(forwardVector.x, forwardVector.z);
            ctaButton.transform.RotateAround(Vector3.zero, Vector3.up, rotation * Mathf.Rad2Deg);
        }

        var playerInstance = Object.Instantiate(playOperationInfo.playerPrefab);

        var movieViewer = playerInstance.GetComponentInChildren<MoviePlayer>();

        playerInstance.transform.position = camera.position;
        playerInstance.transform.rotation = Quaternion.LookRotation(forwardVector);
        playerInstance.SetActive(true);

        try
        {
            movieViewer.InitializeMovie(playOperationInfo.adUnit.fileLocation);
        }
        catch (System.Exception e)
        {
            QuarafenLogger.LogInternalError(string.Format("Error initializing MoviePlayer : {0}",e.Message));
            // On failure the quartile handlers are never registered, and a VAST ad also reports an
            // error event before the previous scene loads.
            if (playOperationInfo.adUnit.info.isVast)
            {
                RemoteConnectionManager.SubmitVastEvent(new VastErrorEvent(playOperationInfo.adUnit.info.vastAdData));
            }
            SceneManager.LoadScene(playOperationInfo.returningScene);
            return;
        }

        MoviePlayer.OnVideoCompleted += HandleVideoCompleted;
        MoviePlayer.OnFirstQuarterCompleted += HandleFirstQuarterCompleted;
        MoviePlayer.OnSecondQuarterCompleted += HandleSecondQuarterCompleted;
        MoviePlayer.OnThirdQuarterCompleted += HandleThirdQuarterCompleted;

        RemoteConnectionManager.SubmitRemoteEvent(new EnterGazeEvent(playOperationInfo.adUnit.info));
    }

    private void HandleFirstQuarterCompleted()
    {
        MoviePlayer.OnFirstQuarterCompleted -= HandleFirstQuarterCompleted;
        RemoteConnectionManager.SubmitRemoteEvent(new FirstQuartileViewedEvent(playOperationInfo.adUnit.info));
    }

    private void HandleSecondQuarterCompleted()
    {
        MoviePlayer.OnSecondQuarterCompleted -= HandleSecondQuarterCompleted; 
        RemoteConnectionManager.SubmitRemoteEvent(new SecondQuartileViewedEvent(playOperationInfo.adUnit.info));
    }

    private void HandleThirdQuarterCompleted()
    {
        MoviePlayer.OnThirdQuarterCompleted -= HandleThirdQuarterCompleted;
        RemoteConnectionManager.SubmitRemoteEvent(new ThirdQuartileViewedEvent(playOperationInfo.adUnit.info));
    }

    private void HandleVideoCompleted()
    {
        MoviePlayer.OnVideoCompleted -= HandleVideoCompleted;
        // Completion is reported as the fourth quartile, then the player scene is left.
        RemoteConnectionManager.SubmitRemoteEvent(new FourthQuartileViewedEvent(playOperationInfo.adUnit.info));
        SceneManager.LoadScene(playOperationInfo.returningScene);
    }
}
}

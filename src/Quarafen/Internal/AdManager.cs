/*
 * Manages ads through a singleton that keeps a queue of ad units for each placement, matches
 * interstitial and 3D-object placements to loaded units, and loads a player scene to show an
 * interstitial video. Initialize runs only when appId and apiKey are set. It takes the player
 * prefabs from hidden children, sets up file and platform services, then waits for the advertising
 * ID before SetState moves to configuration acquisition. SetState drives the remote connection: it
 * requests configuration, resolves pending placement validations and begins a session, or closes
 * every connection. Placements register once per scene, and the scene map is reset on every scene
 * load, but the ad unit queues are not cleared there.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Quarafen.Internal {
    public class AdManager : MasterSingleton<AdManager> {
		public string apiKey;
		public string appId;
		/// <summary>
		/// Defaults to CONFIG_BASE_URL and is sent with apiKey and appId when the state becomes
		/// AcquiringConfigurationData.
		/// </summary>
		public string configBaseUrl = CONFIG_BASE_URL;
        public const string PLUGIN_VERSION_NUMBER = "1.0.0";
        public const string CONFIG_BASE_URL = "https://config.adservice.example";
        /// <summary>
        /// Passed to RemoteConnectionManager.Initialize on both paths, with or without an
        /// advertising ID.
        /// </summary>
        public bool sandboxMode = true;

        /// <summary>
        /// 3D units per placement ID. A unit whose Prefab is non-null is ready to hand out, and a
        /// unit whose PlacementInScene is null is still loading and not yet claimed by a placement.
        /// </summary>
        private Dictionary<string, List<Object3dAdUnit>> object3dAdUnitQueuesByPlacementId =
            new Dictionary<string, List<Object3dAdUnit>>();
        /// <summary>
        /// Despite the name, this holds at most one interstitial unit per placement ID, and a null
        /// value is an empty slot that TryEnqueueInterstitialAdUnit may fill.
        /// </summary>
        private Dictionary<string, InterstitialAdUnit> interstitialAdUnitQueuesByPlacementId =
            new Dictionary<string, InterstitialAdUnit>();
        /// <summary>
        /// Holds only placements registered since the last scene load, because HandleSceneLoaded
        /// swaps in an empty map, so placements from a previous scene are never notified.
        /// </summary>
        private Dictionary<string, InterstitialPlacement> sceneInterstitialPlacementsByPlacementId =
            new Dictionary<string, InterstitialPlacement>();

		private AdManagerState _currentState;
        private const string PREFAB_ROOT = "QuarafenPrefabs_DoNotModify";

        /// <summary>
        /// Carries what the player scene needs: the unit to play, the prefab for its ad type and
        /// the scene to return to. TryLoadPlayerScene sets it just before loading "QuarafenPlayer".
        /// </summary>
        public class PlayOperationInfo {
            public string placementId;
            public InterstitialAdUnit adUnit;
            public string returningScene;
            public GameObject playerPrefab;

            public PlayOperationInfo(string placementId, InterstitialAdUnit adUnit, string returningScene, 
                GameObject
                playerPrefab) {
                this.placementId = placementId;
                this.adUnit = adUnit;
                this.returningScene = returningScene;
                this.playerPrefab = playerPrefab;
            }
        }

        public PlayOperationInfo currentPlayOperationInfo;

        private GameObject _interstitialPlayer360Prefab;
        private const string INTERSTITIAL_360_PLAYER_NAME = "InterstitialPlayer360";

        private GameObject _interstitialPlayer2dPrefab;
        private const string INTERSTITIAL_2D_PLAYER_NAME = "InterstitialPlayer2d";

        public enum AdManagerState {
            Uninitialized = 0,
            AcquiringConfigurationData = 1,
            Validated = 2,
            FatalError = 3
        }

	    public AdManagerState currentState {
		    get { return _currentState; }
	    }

        /// <summary>
        /// When the placement has no loaded unit, the player scene is skipped and returningScene
        /// loads directly. Otherwise the unit's ad type picks the 360 or flat prefab, the play info
        /// is stored, and the player scene is loaded.
        /// </summary>
        public void TryLoadPlayerScene(InterstitialPlacement placement, string returningScene) {
            InterstitialAdUnit adUnit = placement.loadedAdUnit;
            if (adUnit == null) {
                QuarafenLogger.LogInternalInfo(
                    string.Format(
                        "placement.loadedAdUnit is null, skipping video player scene and returning to :{0}", returningScene));
                SceneManager.LoadScene(returningScene);
                return;
            }
            // Detaching the unit before the type check means the placement cannot hand the same
            // unit to a second call, whatever its type turns out to be.
            placement.loadedAdUnit = null;
            GameObject playerPrefab = null;
            if (adUnit.info.adType == AdType.Video360) {
                playerPrefab = _interstitialPlayer360Prefab;
            }
            else if (adUnit.info.adType == AdType.VideoFlat) {
                playerPrefab = _interstitialPlayer2dPrefab;
            }
            else {
                QuarafenLogger.LogExternalError(
                    string.Format("Unexpectd ad type [{0}] for video", adUnit.info.adType));
                // The unit is already detached from the placement; the game goes on to returningScene.
                SceneManager.LoadScene(returningScene);
                return;
            }
            currentPlayOperationInfo = new PlayOperationInfo(placement.placementId, adUnit, returningScene,
                playerPrefab);
            SceneManager.LoadScene("QuarafenPlayer");
        }

        /// <summary>
        /// A request for the current state is logged and ignored, so each side effect below runs
        /// once per real transition. Moving to Uninitialized has no side effect.
        /// </summary>
        public void SetState(AdManagerState targetState) {
			if (targetState == _currentState) {
                QuarafenLogger.LogInternalError("Invalid operation - Ad manager state is already in target state: " + 
                    targetState.ToString());
                return;
			}
			_currentState = targetState;
            QuarafenLogger.LogInternalInfo("AdManager: " + _currentState.ToString());
			switch (targetState) {
				case AdManagerState.AcquiringConfigurationData:
					RemoteConnectionManager.SubmitConfigurationDataRequest(configBaseUrl, apiKey, appId);
					break;
				case AdManagerState.Validated: 
					// Pending placement validations are resolved before the begin-session event is
					// submitted.
					RemoteConnectionManager.Instance.ResolvePendingPlacementValidationRequests();
					RemoteConnectionManager.SubmitRemoteEvent(new BeginSessionEvent(Time.unscaledTime));
					break;
				case AdManagerState.FatalError:
					RemoteConnectionManager.Instance.TerminateAllConnections();
					break;
				default:
					break;
			}
		}

        /// <summary>
        /// The placement ID must already be a key, because the indexer reads it first;
        /// RegisterInterstitialPlacement adds a null entry before calling. A slot that already
        /// holds a unit only logs a warning, so each placement keeps a single interstitial unit.
        /// </summary>
        public static void TryEnqueueInterstitialAdUnit(string placementId) {
            if (Instance.interstitialAdUnitQueuesByPlacementId[placementId] != null) {
                QuarafenLogger.LogExternalWarning("Placement (id: " + placementId + 
                    ") already has the maximum number of ad units in its queue");
            }
            else {
                Instance.interstitialAdUnitQueuesByPlacementId[placementId] = new InterstitialAdUnit(placementId);
            }
        }

        /// <summary>
        /// Picks in this order: the first ready unit is removed and handed to the placement;
        /// otherwise the first loading unit with no placement is claimed, so it delivers when it
        /// finishes; otherwise a new unit is queued. Example: with queue [B loading and claimed, C
        /// loading and unclaimed], C is claimed by this placement and no new unit is made.
        /// </summary>
        public static void RequestNextObject3dAdUnit(Object3dPlacement placement) {
            if (Instance.object3dAdUnitQueuesByPlacementId.ContainsKey(placement.placementId)) {
                List<Object3dAdUnit> queue = Instance.object3dAdUnitQueuesByPlacementId[placement.placementId];
                if (queue.Count > 0) {
                    Object3dAdUnit readyAdUnit = queue.FirstOrDefault(o3au => o3au.Prefab != null);
                    if (readyAdUnit != null) {
                        Instance.object3dAdUnitQueuesByPlacementId[placement.placementId].Remove(readyAdUnit);
                        placement.HandleAdUnitReady(readyAdUnit);
                    }
                    else {
                        Object3dAdUnit loadingAdUnit = queue.FirstOrDefault(o3au => o3au.PlacementInScene == null);
                        if (loadingAdUnit != null) {
                            loadingAdUnit.PlacementInScene = placement;
                        }
                        else {
                            EnqueueNewObject3dAdUnit(placement);
                        }
                    }
                }
                else {
                    EnqueueNewObject3dAdUnit(placement);
                }
            }
            else {
                // The first request for a placement ID creates its list before queuing the first
                // unit.
                Instance.object3dAdUnitQueuesByPlacementId.Add(placement.placementId, new List<Object3dAdUnit>());
                EnqueueNewObject3dAdUnit(placement);
            }
        }

        /// <summary>
        /// The list for placement.placementId must already exist; both callers guarantee it.
        /// </summary>
        private static void EnqueueNewObject3dAdUnit(Object3dPlacement placement) {
            Object3dAdUnit adUnit = new Object3dAdUnit(placement);
            Instance.object3dAdUnitQueuesByPlacementId[placement.placementId].Add(adUnit);
        }

        /// <summary>
        /// A second placement with an ID already registered in this scene is deactivated and
        /// ignored. For a registered placement, an empty slot requests a new unit, a unit with
        /// fileLocation set is delivered at once, and a unit still loading is left for
        /// HandleInterstitialAdUnitReady.
        /// </summary>
        public static void RegisterInterstitialPlacement(InterstitialPlacement placement) {
            if (Instance.sceneInterstitialPlacementsByPlacementId.ContainsKey(placement.placementId)) {
                QuarafenLogger.LogExternalWarning("Only one interstitial placement of a given ID is allowed per scene.");
                placement.gameObject.SetActive(false);
                return;
            }
            Instance.sceneInterstitialPlacementsByPlacementId.Add(placement.placementId,
                placement);

            if (!Instance.interstitialAdUnitQueuesByPlacementId.ContainsKey(placement.placementId)) {
                Instance.interstitialAdUnitQueuesByPlacementId.Add(placement.placementId, null);
            }

            InterstitialAdUnit queuedAdUnit = Instance.interstitialAdUnitQueuesByPlacementId[placement.placementId];
            if (queuedAdUnit == null) {
                TryEnqueueInterstitialAdUnit(placement.placementId);
            } else if (queuedAdUnit.fileLocation != null) {
                placement.HandleAdUnitReady(queuedAdUnit);
            }
        }

        /// <summary>
        /// If no placement with this ID is registered in the current scene, nothing is delivered.
        /// The unit stays in its slot, where a later RegisterInterstitialPlacement can pick it up
        /// once fileLocation is set.
        /// </summary>
        public static void HandleInterstitialAdUnitReady(string placementId, InterstitialAdUnit adUnit) {
            if (Instance.sceneInterstitialPlacementsByPlacementId.ContainsKey(placementId)) {
                Instance.sceneInterstitialPlacementsByPlacementId[placementId].HandleAdUnitReady(adUnit);
            }
        }

        /// <summary>
        /// Null or empty IDs are ignored. The interstitial map is checked first, and a failure
        /// there only empties the slot without requesting a replacement. For 3D placements, the
        /// first unit whose PlacementId matches is removed.
        /// </summary>
        public static void HandleAdUnitFailure(string placementId) {
            if (string.IsNullOrEmpty(placementId)) {
                return;
            }
            if (Instance.interstitialAdUnitQueuesByPlacementId.ContainsKey(placementId)) {
                Instance.interstitialAdUnitQueuesByPlacementId[placementId] = null;
            }
            else if (Instance.object3dAdUnitQueuesByPlacementId.ContainsKey(placementId)) {
                Instance.object3dAdUnitQueuesByPlacementId[placementId].Remove(Instance.object3dAdUnitQueuesByPlacementId[placementId].First(o3au => o3au.PlacementId == placementId));
            }
            else {
                QuarafenLogger.LogInternalError(string.Format("Placement ID {0} not found in ad unit queues.",
                    placementId));
            }
        }

        /// <summary>
        /// Removes this exact unit; the placement ID must already be a key in the 3D queues.
        /// </summary>
        public static void DequeueObject3dAdUnit(string placementId, Object3dAdUnit adUnit) {
            Instance.object3dAdUnitQueuesByPlacementId[placementId].Remove(adUnit);
        }

        /// <summary>
        /// Clears the slot and at once requests a replacement, so a placement gets a fresh unit
        /// after one is consumed.
        /// </summary>
        public static void DequeueInterstitialAdUnit(string placementId, InterstitialAdUnit adUnit) {
            Instance.interstitialAdUnitQueuesByPlacementId[placementId] = null;
            TryEnqueueInterstitialAdUnit(placementId);
        }

        /// <summary>
        /// Sends incoming info to the matching unit by placement type. An interstitial info goes to
        /// the unit in that placement's slot. A 3D info goes to the first unit without info, so
        /// infos fill units in queue order. Example: with queue [A with info, B, C], B receives it.
        /// </summary>
        public static void LoadAdUnitInfo(AdUnitInfo info) {
            if(info.placementType == PlacementType.Interstitial) {
                Instance.interstitialAdUnitQueuesByPlacementId[info.placementId].LoadData(info);
            }
            else if(info.placementType == PlacementType.Object3d) {
                Instance.object3dAdUnitQueuesByPlacementId[info.placementId].First(o3au => o3au.info == null).LoadData(info);
            }
            else {
                QuarafenLogger.LogExternalError("Unexpected placement type: " + info.placementType);
            }
        }

		private void Start() {
            InitializeBase();
        }

		/// <summary>
		/// Example messages: if only appId is empty, "field appId was not specified"; if both are
		/// empty, "fields appId and apiKey were not specified".
		/// </summary>
		private bool MissingFields() {
			if (appId == string.Empty || apiKey == string.Empty) {
				bool missingAppId = appId == string.Empty;
				bool missingApiKey = apiKey == string.Empty;
				string appDisplay = missingAppId ? "appId" : string.Empty;
				string spacer = missingAppId && missingApiKey ? " and " : string.Empty;
				string apiDisplay = missingApiKey ? "apiKey" : string.Empty;
				string missingFields = string.Format("{0}{1}{2}", appDisplay, spacer, apiDisplay);
				string field = missingAppId && missingApiKey ? "fields" : "field";
				string were = missingAppId && missingApiKey ? "were" : "was";
				QuarafenLogger.LogExternalWarning(string.Format(
					"The AdManager {0} {1} {2} not specified. Please retrieve this information from the publisher portal and specify it in the AdManager object.", 
					field, missingFields, were));
				return true;
			}
			return false;
		}

        /// <summary>
        /// Always returns false, so it never blocks Initialize.
        /// </summary>
        private bool EditorLiveMode() {
            return false;
        }

        protected override void Initialize()
        {
            if(MissingFields() || EditorLiveMode())
                return;
            AcquirePrefabs();   // do this before initializing the FileManager, which deletes files.
            FileManager.Initialize();
            PlatformServices.Initialize();
            // Each scene load resets the map of scene placements, so placements must register
            // again in the new scene.
            SceneManager.sceneLoaded += (scene, mode) => HandleSceneLoaded();
            // Waits for advertising ID response before proceeding.
            if (!Application.RequestAdvertisingIdentifierAsync(HandleAdvertisingCallback)) {
                // When the platform cannot supply an ID, no callback will arrive, so setup
                // continues here with a null ID.
                QuarafenLogger.LogInternalInfo("Advertising ID not provided for platform");
                RemoteConnectionManager.Initialize(sandboxMode, null);
                SetState(AdManagerState.AcquiringConfigurationData);
            }
        }

		/// <summary>
		/// On error the state becomes FatalError and RemoteConnectionManager.Initialize is never
		/// called on this path; otherwise setup continues with the ID received.
		/// </summary>
		private void HandleAdvertisingCallback(string advertisingId, bool trackingEnabled, string error) {
			if (!string.IsNullOrEmpty(error)) {
			    QuarafenLogger.LogExternalError("Error while retrieving advertising ID: " + error);
                SetState(AdManagerState.FatalError);
				return;
			}
            RemoteConnectionManager.Initialize(sandboxMode, advertisingId);
			SetState(AdManagerState.AcquiringConfigurationData);
		}

        private void HandleSceneLoaded() {
            Instance.sceneInterstitialPlacementsByPlacementId =
                new Dictionary<string, InterstitialPlacement>();
        }

        /// <summary>
        /// Session events are sent only after validation, which is the point where the
        /// begin-session event was sent. Time.unscaledTime keeps timestamps unaffected by
        /// Time.timeScale.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if(currentState != AdManagerState.Validated)
                return;
            if (pauseStatus)
                RemoteConnectionManager.SubmitRemoteEvent(new PauseSessionEvent(Time.unscaledTime));
            else
                RemoteConnectionManager.SubmitRemoteEvent(new ResumeSessionEvent(Time.unscaledTime));
        }

        private void OnApplicationQuit()
        {
            if(currentState != AdManagerState.Validated)
                return;
            RemoteConnectionManager.SubmitRemoteEvent(new EndSessionEvent(Time.unscaledTime));
        }

        /// <summary>
        /// Finds the prefab by a path relative to this object, under the PREFAB_ROOT child.
        /// </summary>
        private GameObject GetPrefab(string prefabName) {
            return transform.Find(PREFAB_ROOT + "/" + prefabName).gameObject;
        }

        /// <summary>
        /// Both player prefabs are children of this object and are stored here for
        /// TryLoadPlayerScene to put into PlayOperationInfo.
        /// </summary>
        private void AcquirePrefabs() {
            _interstitialPlayer360Prefab = GetPrefab(INTERSTITIAL_360_PLAYER_NAME);
            _interstitialPlayer2dPrefab = GetPrefab(INTERSTITIAL_2D_PLAYER_NAME);
        }
    }
}

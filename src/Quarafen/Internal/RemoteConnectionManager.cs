/*
 * Handles the ad system's server traffic through coroutines started on the RemoteConnectionManager
 * instance. Initialize creates the session id and request headers. A configuration request then
 * supplies the ad server, tracking server and timeout, and moves AdManager to Validated or
 * FatalError. Placement requests made before validation are held, then posted to the ad server,
 * and their replies become AdUnitInfo; VAST placements are first resolved through a chain of
 * wrapper requests to an inline ad. Tracking events go to the tracking server and to VAST tracking
 * URLs, and asset bundle downloads run one at a time, cached by URL hash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using Quarafen.Internal.Ads;
using UnityEngine;
using UnityEngine.VR;

namespace Quarafen.Internal
{
    public class RemoteConnectionManager : DependentSingleton<RemoteConnectionManager>
    {
        const string STATUS_REGEX = @"\d{3}";

        static bool isSandbox = true;

        public static float gazeMinSize = 75f;
        public static float gazeMinDotProduct = 0.9f;

        static string _advertisingId = null;

        static string adServer = null;
        static string trackingServer = null;

        /// <summary>
        /// Seconds a request may wait before it is restarted; the configuration replaces it with
        /// "request-timeout-ms" divided by 1000, so 8000 gives 8.0.
        /// </summary>
        public static float requestTimeout = 10.0f;

        public delegate void ResponseHandler(RemoteResponseData response, RemoteOriginData origin);

        /// <summary>
        /// Placements requested before configuration is validated;
        /// ResolvePendingPlacementValidationRequests sends them and then sets the list to null.
        /// </summary>
        List<AdUnit> preconfigurationPlacementValidationRequests = new List<AdUnit>();

        /// <summary>
        /// Marks the one asset bundle load in progress; while it is non-null, other downloads wait.
        /// Every exit of LoadFromCacheOrDownload, and TerminateAllConnections, sets it back to
        /// null.
        /// </summary>
        public static IEnumerator loadFromCacheCoroutine = null;
        /// <summary>
        /// Prefabs keyed by the MD5 hash of their bundle URL; a later request for the same URL is
        /// answered from here without downloading.
        /// </summary>
        public static Dictionary<string, GameObject> cachedAssets = new Dictionary<string, GameObject>();

        public delegate void DownloadHandler(GameObject prefab);

        /// <summary>
        /// Must run before any request: it fixes the session id and builds both header sets, and
        /// the generic headers read apiKey and appId from AdManager at that moment.
        /// </summary>
        public static void Initialize(bool sandboxMode, string advertisingId)
        {
            _sessionId = System.Guid.NewGuid().ToString();

            isSandbox = sandboxMode;
            _advertisingId = advertisingId;

            InitializeHeaders();
        }

        #region Request Submission

        /// <summary>
        /// The URL is base/apiKey/appId.json, fetched with GET and only the Accept header; success
        /// and failure both settle AdManager's state.
        /// </summary>
        public static void SubmitConfigurationDataRequest(string configBaseUrl, string apiKey, string appId)
        {
            // Request remote configuration data from the Quarafen servers
            string url = configBaseUrl + "/" + apiKey + "/" + appId + ".json";
            DispatchInternalWebRequest(url, null, ProcessConfigurationData, HandleConfigurationError, isConfigRequest: true);
        }

        /// <summary>
        /// Before validation adServer has no value yet, so the request is held until
        /// ResolvePendingPlacementValidationRequests runs.
        /// </summary>
        public void SubmitAdUnitDataRequest(AdUnit adUnit)
        {
            if (Singleton<AdManager>.Instance.currentState == AdManager.AdManagerState.Validated) {
                DispatchAdUnitInfoRequest(adUnit); 
            }
            else {
                preconfigurationPlacementValidationRequests.Add(adUnit);
            }
        }

        /// <summary>
        /// Sends every placement request held back before validation, in the order the requests
        /// were made.
        /// </summary>
        public void ResolvePendingPlacementValidationRequests()
        {
            foreach (AdUnit adUnit in preconfigurationPlacementValidationRequests) {
                DispatchAdUnitInfoRequest(adUnit);
            }

            preconfigurationPlacementValidationRequests = null;
        }

        /// <summary>
        /// Request ids whose ad has loaded but has had no impression sent; HandleAdUnitInfoSuccess
        /// adds them and the first gaze on that ad removes them.
        /// </summary>
        public static List<string> unimpressedRequestIds = new List<string>();

        /// <summary>
        /// Posts a tracking event, first sending any events derived from it. The first
        /// EnterGazeEvent for a loaded request also sends an ImpressionEvent and, for VAST ads, the
        /// VAST impression, creativeView and start pings. Quartile events add the matching VAST
        /// pings. The event itself is always posted last.
        /// </summary>
        public static void SubmitRemoteEvent(RemoteEventData eventData)
        {
            var adUnitEvent = eventData as AdUnitEvent;

            if (adUnitEvent != null) {
                VastAdDataCollection vastData = adUnitEvent.adUnitData.vastAdData;

                var gazeEvent = eventData as EnterGazeEvent;

                // Because the id is removed below, later gazes on the same request send no second
                // impression.
                if (gazeEvent != null && unimpressedRequestIds.Contains(gazeEvent.adUnitData.requestId)) {
                    // We have yet to send an impression event for this request, (looked away and looked back)

                    var impressionEvent = new ImpressionEvent(gazeEvent.adUnitData);

                    DispatchInternalWebRequest(trackingServer + impressionEvent.destinationUrlSuffix, impressionEvent.Json, null, HandleSentEventError);

                    unimpressedRequestIds.Remove(gazeEvent.adUnitData.requestId);

                    if (vastData != null) {
                        SubmitVastEvent(new VastImpressionEvent(vastData));
                        SubmitVastEvent(new VastCreativeViewEvent(vastData));
                        SubmitVastEvent(new VastStartEvent(vastData));
                    }
                }

                if (vastData != null) {

                    if (eventData is FirstQuartileViewedEvent) {
                        SubmitVastEvent(new VastFirstQuartileEvent(vastData));
                    }
                    else if (eventData is SecondQuartileViewedEvent) {
                        SubmitVastEvent(new VastSecondQuartileEvent(vastData));
                        // The second quartile also counts as the VAST midpoint, and the fourth
                        // quartile also counts as complete.
                        SubmitVastEvent(new VastMidPointEvent(vastData));
                    }
                    else if (eventData is ThirdQuartileViewedEvent) {
                        SubmitVastEvent(new VastThirdQuartileEvent(vastData));
                    }
                    else if (eventData is FourthQuartileViewedEvent) {
                        SubmitVastEvent(new VastFourthQuartileEvent(vastData));
                        SubmitVastEvent(new VastCompleteEvent(vastData));
                    }
                }
            }

            DispatchInternalWebRequest(trackingServer + eventData.destinationUrlSuffix, eventData.Json, null, HandleSentEventError);
        }

        /// <summary>
        /// Pings each tracking URL with a plain GET that has no headers or callbacks, so its
        /// outcome is never checked.
        /// </summary>
        public static void SubmitVastEvent(IVastEvent vastEvent)
        {
            foreach (string url in vastEvent.trackingUrls) {
                Singleton<RemoteConnectionManager>.Instance.StartCoroutine(Singleton<RemoteConnectionManager>.Instance.SendWebRequest(url, null, null, null, null, null));
            }
        }

        public void SubmitPrefabDownload(string adId, string url, DownloadHandler callback)
        {
            StartCoroutine(StartPrefabAcquisition(adId, url, callback));
        }

        /// <summary>
        /// Stops every running request, retry and download on this instance; clearing the slot lets
        /// the next prefab download start instead of waiting on a stopped coroutine.
        /// </summary>
        public void TerminateAllConnections()
        {
            StopAllCoroutines();
            loadFromCacheCoroutine = null;
        }

        #endregion

        #region Download Coroutine handling

        /// <summary>
        /// Polls once per frame until no load holds the slot, then takes it. Bundle loads therefore
        /// run strictly one after another, and a second request for the same URL finds the first
        /// one's result in the cache.
        /// </summary>
        IEnumerator StartPrefabAcquisition(string adId, string url, DownloadHandler callback)
        {
            //Wait for any other asset downloads already in progress to finish
            while (loadFromCacheCoroutine != null) {
                yield return null;
            }
            loadFromCacheCoroutine = LoadFromCacheOrDownload(url, callback);
            yield return StartCoroutine(loadFromCacheCoroutine);
        }

        IEnumerator LoadFromCacheOrDownload(string dataSourceURL, DownloadHandler callback)
        {
            //download the asset bundle
            GameObject prefab = null;

            // The cache key is the URL's MD5 hash, so requests for the same URL share one entry.
            string urlMd5 = QuarafenUtils.GetMd5Hash(dataSourceURL);

            // A cache hit, even one that holds null, skips the download and passes that value to
            // the callback.
            if (cachedAssets.TryGetValue(urlMd5, out prefab)) {
                if (prefab != null) {
                    prefab = cachedAssets[urlMd5];
                }
            }
            else {

                // Unity's cached bundle download with version 0, so a bundle already in Unity's
                // cache for this URL is reused.
                var bundleLoader = WWW.LoadFromCacheOrDownload(dataSourceURL, 0);

                yield return bundleLoader;

                if (bundleLoader != null && bundleLoader.isDone && bundleLoader.error == null) {
                    AssetBundle bundle = bundleLoader.assetBundle;

                    // Only the first asset name in the bundle is loaded, and only as a GameObject.
                    AssetBundleRequest request = bundle.LoadAssetAsync(bundle.GetAllAssetNames()[0], typeof(GameObject));
                    yield return request;

                    cachedAssets[urlMd5] = request.asset as GameObject;

                    if (cachedAssets[urlMd5] == null) {
                        prefab = null;
                        loadFromCacheCoroutine = null;
                        yield break;
                    }
                    else {
                        prefab = cachedAssets[urlMd5];
                        // The stored prefab is deactivated before it is handed out.
                        cachedAssets[urlMd5].SetActive(false);
                    }
                    // Unload(false) frees the bundle but keeps the loaded prefab usable.
                    bundle.Unload(false);
                    bundleLoader.Dispose();
                }
                else if (bundleLoader.error != null) {
                    QuarafenLogger.LogInternalWarning("Error while downloading: " + bundleLoader.error);
                    loadFromCacheCoroutine = null;
                    callback(null);
                    yield break;
                }
            }

            // The slot is released before the callback, so a download started from the callback is
            // not blocked by this one.
            loadFromCacheCoroutine = null;
            callback(prefab);
        }


        #endregion

        #region Web Request Handling

        /// <summary>
        /// Configuration requests carry only Accept; all other requests carry the generic session
        /// headers. A non-null postJson makes the request a POST with that body.
        /// </summary>
        static void DispatchInternalWebRequest(string url, string postJson, ResponseHandler successCallback, ResponseHandler errorCallback, bool isConfigRequest = false)
        {
            Singleton<RemoteConnectionManager>.Instance.StartCoroutine(Singleton<RemoteConnectionManager>.Instance.SendWebRequest(url, isConfigRequest ? _configHeaders : _genericHeaders, postJson, successCallback, errorCallback, null));
        }

        /// <summary>
        /// VAST requests carry no headers; the AdUnitInfo travels in origin so the response
        /// handlers can fill it in.
        /// </summary>
        static void DispatchVastRequest(string url, AdUnitInfo info, ResponseHandler successCallback, ResponseHandler errorHandler)
        {
            Singleton<RemoteConnectionManager>.Instance.StartCoroutine(Singleton<RemoteConnectionManager>.Instance.SendWebRequest(url, null, null, successCallback, errorHandler, new RemoteOriginData(info)));
        }

        /// <summary>
        /// Waits frame by frame for the WWW request, counting Time.deltaTime against
        /// requestTimeout. It then passes the reply to successCallback only for status 200 and to
        /// errorCallback otherwise; either callback may be null.
        /// </summary>
        IEnumerator SendWebRequest(string url, Dictionary<string, string> headers, string postJson, ResponseHandler successCallback, ResponseHandler errorCallback, RemoteOriginData origin)
        {
            byte[] postData = null;

            if (postJson != null) {
                postData = new UTF8Encoding().GetBytes(postJson);
            }

            QuarafenLogger.LogInternalInfo(string.Format("Sending web request: {0}, {1}", url, postJson));
            var webRequest = new WWW(url, postData, headers);

            float waitTimer = 0.0f;
            while (!webRequest.isDone && waitTimer < requestTimeout) {
                waitTimer += Time.deltaTime;
                yield return null;
            }

            // The default when the reply has no STATUS header, so such replies go to
            // errorCallback.
            int status = 500;

            // A timed-out request is restarted as a new coroutine with the same arguments and this
            // one ends; each attempt gets a fresh timer.
            if (!webRequest.isDone) {
                QuarafenLogger.LogExternalInfo("Request timed out, retrying...");
                StartCoroutine(SendWebRequest(url, headers, postJson, successCallback, errorCallback, origin));
                yield break;
            }

            if (webRequest.responseHeaders.ContainsKey("STATUS")) {
                status = int.Parse(GetStatus(webRequest.responseHeaders["STATUS"]));
            }

            var response = new RemoteResponseData(status, webRequest.error, webRequest.text, webRequest.bytes);

            // Only exactly 200 counts as success; a 204, for example, goes to errorCallback.
            if (status == 200) {
                if (successCallback != null) {
                    successCallback(response, origin);
                }
            }
            else {
                if (errorCallback != null) {
                    errorCallback(response, origin);
                }
            }
        }

        public struct RemoteResponseData
        {
            public int status;
            public string error;
            public string text;
            public byte[] bytes;

            public RemoteResponseData(int status, string error, string text, byte[] bytes)
            {
                this.status = status;
                this.error = error;
                this.text = text;
                this.bytes = bytes;
            }

            public override string ToString()
            {
                return string.Format("({0}): {1}, {2}", status, error, text);
            }

            /// <summary>
            /// True when the body is JSON whose "message" is "invalid placement id"; placementId
            /// then comes from its "id" field.
            /// </summary>
            public bool IsInvalidPlacement(out string placementId)
            {
                JSONNode json;
                try {
                    json = JSON.Parse(text);
                }
                catch (Exception) {
                    // An empty or non-JSON body, such as a network error or an HTML error page.
                    placementId = null;
                    return false;
                }

                if (json["message"] == "invalid placement id") {
                    placementId = json["id"];
                    return true;
                }

                placementId = null;
                return false;
            }

            public bool IsAppPaused()
            {
                // Matches only a 400 whose body is exactly "app not live".
                return status == 400 && text.Equals("app not live");
            }
        }

        public class RemoteOriginData
        {
            public AdUnitInfo adUnitInfo;

            public RemoteOriginData(AdUnitInfo adUnitInfo)
            {
                this.adUnitInfo = adUnitInfo;
            }
        }
        #endregion

        #region VastResponse Handling

        /// <summary>
        /// Follows a VAST chain. A wrapper is recorded and its tag URI is requested with this same
        /// handler. An inline ad ends the chain with media resolution. An unparsable reply restarts
        /// the chain after 2 seconds.
        /// </summary>
        static void HandleVastDataResponse(RemoteResponseData response, RemoteOriginData origin)
        {
            VastData vastData = VastParser.Parse(System.Text.Encoding.UTF8.GetString(response.bytes));

            if (vastData == null) {
                // something went wrong in vast parsing
                int retryCount = origin.adUnitInfo.vastAdData.retryCount;

                // Starting from a count of 0, failures at counts 0 to 4 retry and are logged as
                // attempts 0 to 4, so the sixth failure gives up after five retries.
                if (retryCount < 5) {
                    origin.adUnitInfo.vastAdData.retryCount++;
                    // The retry follows the chain again from the first URL.
                    origin.adUnitInfo.vastAdData.wrappers.Clear();
                    QuarafenLogger.LogInternalInfo(string.Format("Retrying VAST request, Attempt {0}", retryCount));
                    Singleton<RemoteConnectionManager>.Instance.StartCoroutine(Singleton<RemoteConnectionManager>.Instance.DelayedVastRetry(origin.adUnitInfo.dataSourceUrl, origin.adUnitInfo));
                }
                else {
                    QuarafenLogger.LogExternalInfo(string.Format("Could not fill VAST request after {0} retries.", 5));
                    AdManager.HandleAdUnitFailure(origin.adUnitInfo.placementId);
                }
                return;
            }

            QuarafenLogger.LogInternalInfo(string.Format("Parsed VAST type:{0}", vastData.adType));

            if (vastData.adType == VastAdType.Wrapper) {
                // Wrappers are appended in the order they are followed, before the next hop is
                // requested.
                origin.adUnitInfo.vastAdData.wrappers.Add(vastData);
                DispatchVastRequest(vastData.vastAdTagUri, origin.adUnitInfo, HandleVastDataResponse, HandleVastRequestError);
            }
            else if (vastData.adType == VastAdType.InLine) {

                origin.adUnitInfo.vastAdData.inline = vastData;
                origin.adUnitInfo.vastAdData.InitTrackingUrls();

                if (origin.adUnitInfo.vastAdData.ResolveMediaFile()) {

                    // adId becomes the MD5 hash of the chosen media URL, so the same video always
                    // gets the same id.
                    origin.adUnitInfo.adId = QuarafenUtils.GetMd5Hash(origin.adUnitInfo.vastAdData.sourceUrl);
                    QuarafenLogger.LogInternalInfo(string.Format("Vast ad resolved to url: {0}", origin.adUnitInfo.vastAdData.sourceUrl));
                    // Resolved VAST ads continue on the same success path as non-VAST placements.
                    Singleton<RemoteConnectionManager>.Instance.HandleAdUnitInfoSuccess(origin.adUnitInfo);
                }
                else {
                    SubmitVastEvent(new VastErrorEvent(origin.adUnitInfo.vastAdData));
                    QuarafenLogger.LogInternalInfo("Could not resolve Vast media file. File types were not compatible, or bitrates too low.");
                    AdManager.HandleAdUnitFailure(origin.adUnitInfo.placementId);
                }
            }
            else {
                QuarafenLogger.LogInternalError("[HandleVastDataHandler] The adType returned in vast response is not Wrapper or Inline");
            }
        }

        /// <summary>
        /// Waits 2 seconds before requesting again; the reply returns through
        /// HandleVastDataResponse, so the retry count keeps climbing across attempts.
        /// </summary>
        IEnumerator DelayedVastRetry(string url, AdUnitInfo adUnitInfo)
        {
            yield return new WaitForSeconds(2f);
            DispatchVastRequest(url, adUnitInfo, HandleVastDataResponse, HandleVastRequestError);
        }

        void HandleVastAdError(AdUnitInfo info)
        {
            QuarafenLogger.LogInternalError("Could not resolve Vast media file, perhaps file types were not compatible, or bitrates too low.");
            SubmitVastEvent(new VastErrorEvent(info.vastAdData));
        }
        #endregion

        #region Configuration handling [App Start]
        /// <summary>
        /// "active" must parse as true; then the timeout and both server URLs are stored before
        /// AdManager becomes Validated. Any exception while reading these fields, such as a value
        /// that bool.Parse or float.Parse rejects, sets FatalError instead.
        /// </summary>
        static void ProcessConfigurationData(RemoteResponseData response, RemoteOriginData origin) {
            QuarafenLogger.LogInternalInfo("Configuration loaded: " + response.text);

            try {
                var json = JSON.Parse(response.text);

                if (!bool.Parse(json["active"])) {
                    QuarafenLogger.LogExternalWarning("This app has been disabled. Please contact Quarafen customer service to re-enable this app.");
                    Singleton<AdManager>.Instance.SetState(AdManager.AdManagerState.FatalError);
                    return;
                }

                requestTimeout = float.Parse(json["request-timeout-ms"]) / 1000.0f;

                trackingServer = json["tracking-server"];
                adServer = json["ad-server"];

                // Validated is set last, after adServer and trackingServer hold their values,
                // because held placement requests depend on them.
                Singleton<AdManager>.Instance.SetState(AdManager.AdManagerState.Validated);
            }
            catch (Exception ex) {
                QuarafenLogger.LogExternalError("Failed to parse application configuration: " + ex.Message);
                Singleton<AdManager>.Instance.SetState(AdManager.AdManagerState.FatalError);
            }
        }

        /// <summary>
        /// VAST placements need one more request to find the actual video; other placements load
        /// straight away. A parse failure reports the placement id if one was read.
        /// </summary>
        void ProcessAdUnitInfo(RemoteResponseData response, RemoteOriginData origin)
        {
            QuarafenLogger.LogInternalInfo("Placement validation received: " + response.text);

            AdUnitInfo info = null;
            string placementId;
            string parseError;

            if (TryParseAdUnitInfo(response.text, out info, out placementId, out parseError)) {
                if (info.isVast) { // we need to do one more request to download the video.
                    DispatchVastRequest(info.dataSourceUrl, info, HandleVastDataResponse, HandleVastRequestError);
                }
                else {
                    HandleAdUnitInfoSuccess(info);
                }
            }
            else {
                AdManager.HandleAdUnitFailure(placementId);
            }
        }

        /// <summary>
        /// Recording the request id lets SubmitRemoteEvent send the impression on the first gaze.
        /// </summary>
        void HandleAdUnitInfoSuccess(AdUnitInfo info)
        {
            AdManager.LoadAdUnitInfo(info);

            unimpressedRequestIds.Add(info.requestId);
        }

        static void HandleAdUnitInfoRemoteError(RemoteResponseData response, RemoteOriginData origin)
        {
            // Stays null unless the reply named an invalid placement, so in the other cases the
            // failure is reported with a null id.
            string placementId = null;

            if (response.IsAppPaused()) {
                QuarafenLogger.LogExternalWarning("App is not live. Please visit the publisher portal to set it to live.");
            }
            else if (response.IsInvalidPlacement(out placementId)) {
                QuarafenLogger.LogExternalWarning(string.Format("Invalid placement ID: [{0}]. Make sure your placement ID is correct and that your placement is live in the developer portal.", placementId));
            }
            else {
                QuarafenLogger.LogExternalError(string.Format("Placement validation failed - {0}", response.ToString()));
            }

            AdManager.HandleAdUnitFailure(placementId);
        }

        /// <summary>
        /// Returns false when the body is not JSON, carries a non-empty "message", has a type other
        /// than object3d or interstitial, or a field read throws. placementId is set from "id" as
        /// soon as the body parses.
        /// </summary>
        bool TryParseAdUnitInfo(string json, out AdUnitInfo successfulAdUnitInfo, out string placementId, out string parseError)
        {
            successfulAdUnitInfo = null;
            placementId = null;
            parseError = string.Empty;

            JSONNode placementDescriptor;
            try {
                placementDescriptor = JSON.Parse(json);
                placementId = placementDescriptor["id"];
            }
            catch (Exception ex) {
                parseError = ex.Message;
                return false;
            }

            if (!string.IsNullOrEmpty(placementDescriptor["message"])) {
                // error was already logged in response handler
                return false;
            }

            try {
                var requestId = placementDescriptor["requestId"];
                string type = placementDescriptor["type"];
                string dataSourceUrl = placementDescriptor["url"].Value;
                var adType = placementDescriptor["adType"];
                var adId = placementDescriptor["adId"];

                switch (type) {
                    case "object3d":
                        // Object3d placements have no click-through URL and are never VAST.
                        successfulAdUnitInfo = new AdUnitInfo(PlacementType.Object3d, placementId, adType, adId, requestId, dataSourceUrl, null, false);
                        break;
                    case "interstitial":
                        bool isVast = false;
                        // A missing or unparsable "vast" value leaves isVast false.
                        bool.TryParse(placementDescriptor["vast"], out isVast);
                        string ctaUrl = placementDescriptor["clickthroughUrl"];
                        successfulAdUnitInfo = new AdUnitInfo(PlacementType.Interstitial, placementId, adType, adId, requestId, dataSourceUrl, ctaUrl, isVast);
                        break;
                    default:
                        QuarafenLogger.LogInternalWarning("Unexpected placement type: " + type);
                        return false;
                }
            }
            catch (Exception ex) {
                QuarafenLogger.LogInternalError(string.Format("Received empty placement payload from server: {0}", ex.Message));
                return false;
            }

            return true;
        }

        void DispatchAdUnitInfoRequest(AdUnit adUnit)
        {
            // The body is a JSON array holding only this placement id, posted to adServer.
            var request = new JSONArray();
            request.Add(adUnit.PlacementId);

            DispatchInternalWebRequest(adServer, request.ToString(), ProcessAdUnitInfo, HandleAdUnitInfoRemoteError);
        }
        #endregion

        #region Web Response Error Handling

        /// <summary>
        /// Any non-200 reply to the configuration request, including one with no STATUS header, is
        /// fatal for the ad system.
        /// </summary>
        static void HandleConfigurationError(RemoteResponseData response, RemoteOriginData origin)
        {
            QuarafenLogger.LogExternalError(string.Format("Connection error sending configuration - {0}", response.ToString()));
            Singleton<AdManager>.Instance.SetState(AdManager.AdManagerState.FatalError);
        }

        /// <summary>
        /// Event failures are only logged; nothing is retried.
        /// </summary>
        static void HandleSentEventError(RemoteResponseData response, RemoteOriginData origin)
        {
            QuarafenLogger.LogInternalError("Connection error sending event - " + response.ToString());
        }

        /// <summary>
        /// A failed VAST hop fails the whole placement; unlike a parse failure, it is not retried.
        /// </summary>
        static void HandleVastRequestError(RemoteResponseData response, RemoteOriginData origin)
        {
            QuarafenLogger.LogInternalError("Error request vast data - " + response.ToString());
            AdManager.HandleAdUnitFailure(origin.adUnitInfo.placementId);
        }
        #endregion

        #region Internal Utils

        string GetStatus(string statusHeader)
        {
            // Takes the first run of three digits, so "HTTP/1.1 404 Not Found" gives "404", since
            // "1.1" has no three digits in a row.
            return Regex.Match(statusHeader, STATUS_REGEX).Value;
        }

        #endregion

        #region Session Initialization

        /// <summary>
        /// A new value on each Initialize call; it is sent with every generic request as
        /// session-id.
        /// </summary>
        static string _sessionId;
        static Dictionary<string, string> _configHeaders = null;
        static Dictionary<string, string> _genericHeaders = null;

        /// <summary>
        /// The headers are built once, so values read here, such as AdManager's keys, are not
        /// refreshed if they change later.
        /// </summary>
        static void InitializeHeaders()
        {
            _configHeaders = new Dictionary<string, string>();
            _configHeaders["Accept"] = "application/json";

            _genericHeaders = new Dictionary<string, string>();
            _genericHeaders["Accept"] = "application/json";
            _genericHeaders["apikey"] = Singleton<AdManager>.Instance.apiKey;
            _genericHeaders["appkey"] = Singleton<AdManager>.Instance.appId;
            _genericHeaders["Content-type"] = "application/json";
            _genericHeaders["device-id"] = SystemInfo.deviceUniqueIdentifier;
            // hmd joins the loaded VR device name and the device model with a space.
            _genericHeaders["hmd"] = VRSettings.loadedDeviceName + " " + VRDevice.model;
            _genericHeaders["platform"] = Application.platform.ToString();
            _genericHeaders["plugin-version"] = AdManager.PLUGIN_VERSION_NUMBER;
            _genericHeaders["sandbox"] = isSandbox ? "true" : "false";
            _genericHeaders["session-id"] = _sessionId;

            // The advertising-id header is sent only when Initialize received an id.
            if (_advertisingId != null) {
                _genericHeaders["advertising-id"] = _advertisingId;
            }
        }

        #endregion
    }
}

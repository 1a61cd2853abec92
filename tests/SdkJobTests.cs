/*
 * Runs the SDK inside the example's scenes against a local ad server started on a free port for
 * each test, then checks what that server logged, what the host logged and the SDK's state. Start
 * launches a scene through Game.Start and repoints the AdManager's config address, key and app id
 * before any time passes, so the launch's requests reach this test's server. Got counts matching
 * server lines, Events pulls tracked event types in order, and Scenes lists loaded scene names.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using AdServer;
using Quarafen.Demo;
using Quarafen.Internal;
using UnityEngine;
using Xunit;

// The SDK's jobs 17-23, played from the example's scenes against the ad service stand-in on a free port.
public class SdkJobTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own server and log, closed
    /// in Dispose.
    /// </summary>
    readonly Server ads = AdService.Start(0);

    public void Dispose()
    {
        ads.Dispose();
    }

    Player Start(string scene, string apiKey = "demo-key", string appId = "demo-app")
    {
        var p = Game.Start(scene);
        var m = UnityEngine.Object.FindObjectOfType<AdManager>();
        // Set before any wait, so the launch's config request goes to this server with this key
        // and app id.
        m.configBaseUrl = ads.BaseUrl + "/config";
        m.apiKey = apiKey;
        m.appId = appId;
        return p;
    }

    // What the stand-in received: the requests whose line holds the text, and the tracked event types in order.
    int Got(string text)
    {
        return ads.Log.Count(l => l.Contains(text));
    }

    string[] Events()
    {
        // Lines without an eventType field give an empty group and are dropped. The rest keep the
        // server's order.
        return ads.Log.Select(l => Regex.Match(l, "\"eventType\":\"(\\w+)\"").Groups[1].Value).Where(e => e != "").ToArray();
    }

    static string[] Scenes()
    {
        // 15 is the length of "[scene] Loaded ", so only the scene name is kept.
        return Host.Log.Where(l => l.StartsWith("[scene] Loaded ")).Select(l => l.Substring(15)).ToArray();
    }

    static InterstitialPlacement Placement()
    {
        return Game.Get<InterstitialPlacement>("Interstitial Placement");
    }

    [Fact]
    public void StartUpReachesValidatedAndTracksTheSession()
    {
        var p = Start("TitleScreen");
        p.Play("wait 0.1");
        Assert.Equal(AdManager.AdManagerState.Validated, AdManager.Instance.currentState);
        Assert.Contains("[QuarafenDev] AdManager: Validated", Host.Log);
        // The config is fetched once, at a path built from the key and the app id.
        Assert.Equal(1, Got("GET /config/demo-key/demo-app.json"));
        p.Play("pause", "wait 0.1", "resume", "wait 0.1", "quit");
        // Pause, resume and quit each add one session event after the one begun at start.
        Assert.Equal(new[] { "BeginSession", "PauseSession", "ResumeSession", "EndSession" }, Events());
    }

    [Fact]
    public void InterstitialLoadsItsVideoIntoTheCacheFolder()
    {
        var p = Start("TitleScreen");
        p.Play("wait 0.2");
        var unit = Placement().loadedAdUnit;
        // Cached videos are named by the MD5 hash of their URL, inside a Quarafen folder under the
        // save path.
        string file = Path.Combine(Game.Data, "Quarafen", QuarafenUtils.GetMd5Hash(ads.BaseUrl + "/media/title.mp4") + ".mp4");
        Assert.True(Game.Get<InterstitialPlacementControl>("Interstitial Placement").VideoIsReady);
        Assert.Equal(AdType.Video360, unit.info.adType);
        Assert.Equal(file, unit.fileLocation);
        Assert.Equal(24, new FileInfo(file).Length);
        // The same ad written again is the same cache file.
        Assert.Equal(file, FileManager.WriteAdToFile(QuarafenUtils.GetMd5Hash(ads.BaseUrl + "/media/title.mp4"), new byte[24], e => Assert.Fail(e)));
        // The placement's next unit is queued at once and finds the video in the cache.
        Assert.Equal(2, Got("POST /ads [\"title-interstitial\"]"));
        Assert.Equal(1, Got("GET /media/title.mp4"));
        Assert.Contains(Host.Log, l => l.Contains("already exists in cache"));
        // A new launch that keeps the save folder leaves no cached video behind.
        Game.Start("TitleScreen", true).Play("wait 0.1");
        Assert.False(File.Exists(file));
    }

    [Fact]
    public void VastWrapperLeadsToTheInlineAdWhoseMediaPlaysAndPingsItsTrackers()
    {
        var p = Start("Quarafen_Ad");
        p.Play("wait 0.2");
        var vast = Placement().loadedAdUnit.info.vastAdData;
        string media = ads.BaseUrl + "/media/vast.mp4";
        // The wrapper's tag URI points to the inline document, which is fetched next. The four
        // requests go out in the order asserted.
        Assert.Equal(ads.BaseUrl + "/vast/vast-interstitial/inline.xml", vast.wrappers.Single().vastAdTagUri);
        Assert.Equal("Stand-in ad vast-interstitial", vast.inline.adTitle);
        Assert.Equal(media, vast.sourceUrl);
        Assert.Equal(new[] { "POST /ads [\"vast-interstitial\"]", "GET /vast/vast-interstitial/wrapper.xml", "GET /vast/vast-interstitial/inline.xml", "GET /media/vast.mp4" },
            ads.Log.Where(l => l.StartsWith("POST /ads") || l.StartsWith("GET /vast/") || l.StartsWith("GET /media/")).Take(4));
        p.Play("wait 2.5");
        Assert.Equal("QuarafenPlayer", Game.Scene);
        Assert.True(GameObject.Find("InterstitialPlayer2d(Clone)").activeInHierarchy);
        string file = Path.Combine(Game.Data, "Quarafen", QuarafenUtils.GetMd5Hash(media) + ".mp4");
        // The Java calls show the cached file, not the remote URL, handed to the Android media
        // player.
        Assert.Contains("[java] java.lang.String.<init>(\"" + file + "\")", Host.Log);
        Assert.Contains("[java] android.media.MediaPlayer.setDataSource(java.lang.Object, android.net.Uri(\"" + file + "\"))", Host.Log);
        p.Play("wait 10.5");
        // After the play, each of these events is pinged once on the inline trackers and once on
        // the wrapper trackers.
        foreach (var e in new[] { "impression", "creativeView", "start", "firstQuartile", "midpoint", "thirdQuartile", "complete" })
        {
            Assert.Equal(1, Got("GET /vast-event/vast-interstitial/inline/" + e));
            Assert.Equal(1, Got("GET /vast-event/vast-interstitial/wrapper/" + e));
        }
        Assert.Equal(0, Got("/vast-event/vast-interstitial/inline/error"));
    }

    // The SDK's player prefab, destroyed before its video starts, or playing one to its end with nobody subscribed to its events.
    [Fact]
    public void MoviePlayerWithoutSubscribersPlaysToTheEndAndShutsDown()
    {
        var p = Start("QuarafenDemo");
        var prefab = GameObject.Find("Quarafen_AdManager").transform.Find("QuarafenPrefabs_DoNotModify/InterstitialPlayer2d").gameObject;
        // This instance is destroyed in the same frame it is enabled, before its video can start.
        // The second one plays to its end.
        var early = UnityEngine.Object.Instantiate(prefab);
        early.SetActive(true);
        UnityEngine.Object.Destroy(early);
        var player = UnityEngine.Object.Instantiate(prefab);
        player.SetActive(true);
        player.GetComponent<MoviePlayer>().InitializeMovie(Path.Combine(Game.Data, "ad.mp4"));
        // InitializeMovie is called directly, so no ad unit or player scene is involved.
        p.Play("wait 10.5");
        UnityEngine.Object.Destroy(player);
        p.Play("wait 0.1");
        // Each of the two instances shuts its video down once, and neither throws.
        Assert.Equal(2, Host.Log.Count(l => l == "Shutting down video"));
        Assert.Contains("[java] android.media.MediaPlayer.release()", Host.Log);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void AFailedDownloadLeavesTheNextOneToCompleteOnce()
    {
        var p = Start("TitleScreen");
        // Renamed before the first wait, so the placement's first request uses this id.
        Placement().placementId = "lost-media";
        p.Play("wait 17.5", "look UI Root (3D)/UIMenu/Start", "wait 4.3");
        Assert.Contains("[QuarafenDev] An error occurred while attempting to download an interstitial", Host.Log);
        // The house's VAST placement loads its video through the same loader.
        Assert.Equal("main2", Game.Scene);
        p.Play("wait 0.2");
        Assert.True(Game.Get<InterstitialPlacementControl>("Interstitial Placement").VideoIsReady);
        Assert.Equal(1, Got("GET /media/vast.mp4"));
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
        // Each load, downloaded or found in the cache, completes one unit: not the one that failed.
        Assert.Equal(Host.Log.Count(l => l.Contains("bytes loaded") || l.Contains("already exists in cache")), Host.Log.Count(l => l.Contains("Video load complete")));
        // An empty download is an error, and no ad is ready.
        p = Start("TitleScreen");
        Placement().placementId = "empty-media";
        p.Play("wait 0.2");
        Assert.False(Game.Get<InterstitialPlacementControl>("Interstitial Placement").VideoIsReady);
        Assert.Contains("[QuarafenDev] File downloaded with no data", Host.Log);
    }

    [Fact]
    public void RequestsThatFindNoServerAreReportedAndFreeThePlacement()
    {
        var p = Start("TitleScreen");
        Placement().placementId = "vast-nofill";
        p.Play("wait 1");
        // Closing the server after one second makes the VAST retry, and the new request that
        // follows it, fail.
        ads.Dispose();
        // The VAST retry fails and frees the placement for a new unit, whose request fails too.
        p.Play("wait 2");
        AdManager.TryEnqueueInterstitialAdUnit("vast-nofill");
        p.Play("wait 0.1");
        Assert.Contains(Host.Log, l => l.StartsWith("[QuarafenDev] Error request vast data - (500)"));
        Assert.Contains(Host.Log, l => l.StartsWith("[Quarafen] Placement validation failed - (500)"));
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void VastWithoutFillIsRetriedFiveTimesThenGivenUp()
    {
        var p = Start("TitleScreen");
        Placement().placementId = "vast-nofill";
        p.Play("wait 11");
        // Six fetches of each document: the first try and five retries, all within 11 s.
        Assert.Equal(6, Got("GET /vast/vast-nofill/wrapper.xml"));
        Assert.Equal(6, Got("GET /vast/vast-nofill/inline.xml"));
        Assert.Contains("[Quarafen] Could not fill VAST request after 5 retries.", Host.Log);
        // Giving up leaves the placement with no unit.
        Assert.Null(Placement().loadedAdUnit);
    }

    [Fact]
    public void LeavingTheTitleScreenBreaksForTheAdAndGoesOnToTheHouse()
    {
        var p = Start("TitleScreen");
        p.Play("wait 17.5", "look UI Root (3D)/UIMenu/Start", "wait 4.3");
        // Left as set in the scene, the title interstitial plays in its own scenes between the
        // title screen and main2.
        Assert.Equal("Quarafen_Ad", Game.Scene);
        Assert.Equal(1, Got("GET /media/title.mp4"));
        p.Play("wait 2.5");
        Assert.Equal("QuarafenPlayer", Game.Scene);
        p.Play("wait 10.5");
        // Into the ad scene, on to the player, back to the ad scene, then on to main2.
        Assert.Equal(new[] { "TitleScreen", "Quarafen_Ad", "QuarafenPlayer", "Quarafen_Ad", "main2" }, Scenes());
        // Sorting makes the check independent of which event came first; each appears once.
        Assert.Equal(new[] { "Impression", "StartGaze" }, Events().Where(e => e == "Impression" || e == "StartGaze").OrderBy(e => e));
        // The four quartile events arrive in play order.
        Assert.Equal(new[] { "DisplayFirstQuartile", "DisplaySecondQuartile", "DisplayThirdQuartile", "DisplayFourthQuartile" },
            Events().Where(e => e.StartsWith("Display")));
        Assert.Contains("[java] android.media.MediaPlayer.release()", Host.Log);
    }

    [Fact]
    public void GazingAtTheCallToActionForOneAndAHalfSecondsSendsItsNotification()
    {
        var p = Start("Quarafen_Ad");
        // Set after Start, so the launch's host reset comes first, and before the first wait.
        Host.Platform = RuntimePlatform.Android;
        p.Play("wait 2.5", "look CtaButton", "wait 1");
        var fill = Game.Get<CtaButton>("CtaButton").fillRenderer.material;
        // One second of a 1.5-second gaze; looking away then returns the fill to zero.
        Assert.InRange(fill.mainTextureOffset.x, 0.3f, 0.36f);
        p.Play("look Main Camera", "wait 0.1");
        Assert.Equal(0, fill.mainTextureOffset.x);
        p.Play("look CtaButton", "wait 1.4");
        // At 1.4 s of a fresh gaze nothing is sent. By 1.6 s the button is gone, and its event,
        // click tracker and notification have each been sent once.
        Assert.Equal(0, Got("CallToAction"));
        p.Play("wait 0.2");
        Assert.Null(GameObject.Find("CtaButton"));
        Assert.Equal(1, Got("POST /track/cta {\"eventType\":\"CallToAction\",\"placementId\":\"vast-interstitial\""));
        Assert.Equal(1, Got("GET /vast-event/vast-interstitial/wrapper/click"));
        Assert.Contains(Host.Log, l => l.StartsWith("[java] io.quarafen.notificationhelper.NotificationHelper.SendNotification(")
            && l.EndsWith(", \"Stand-in ad vast-interstitial\", \"Tap to visit sponsored content\", \"https://example.com/vast\", \"com.unity3d.player.UnityPlayerNativeActivity\")"));
        p.Play("wait 10");
        Assert.Equal("main2", Game.Scene);
        // A desktop player has no notifications: the call to action says so.
        Start("Quarafen_Ad").Play("wait 2.5", "look CtaButton", "wait 1.6");
        Assert.Contains("[Quarafen] Current platform doesn't support local notifications", Host.Log);
        Assert.DoesNotContain(Host.Log, l => l.Contains("NotificationHelper"));
    }

    [Fact]
    public void ObjectAdFitsItsBoxAndTracksViewAndGaze()
    {
        var p = Start("QuarafenDemo");
        p.Play("wait 0.2");
        var box = GameObject.Find("Object3d Placement");
        var bounds = box.GetComponentInChildren<MeshRenderer>().bounds;
        // The ad is fitted so its renderer bounds fill the placement box: the same centre, and a
        // size equal to the box's scale.
        Assert.Equal(0, Vector3.Distance(box.transform.position, bounds.center), 3);
        Assert.Equal(0, Vector3.Distance(box.transform.localScale, bounds.size), 3);
        Assert.Equal(new[] { "BeginSession" }, Events());
        p.Play("look Object3d Placement", "wait 0.5", "look Wall", "wait 0.5", "look Object3d Placement", "wait 0.5");
        var seen = Events().GroupBy(e => e).ToDictionary(g => g.Key, g => g.Count());
        // Two looks at the ad give two view entries and two gazes but only one impression. The
        // single look away gives one leave and one gaze end.
        Assert.Equal(new[] { 1, 2, 1, 2, 1, 1 }, new[] { "BeginSession", "EnterView", "Impression", "StartGaze", "LeaveView", "EndGaze" }.Select(e => seen[e]));
        Assert.Equal(1, Got("\"eventType\":\"LeaveView\",\"placementId\":\"demo-object3d\",\"adType\":\"image3d\",\"adId\":\"ad-demo-object3d\""));
        // A revolved ad is a new request: the cached model comes back, and its first gaze is a new impression.
        // Given a child mesh four times its size and a skinned part, it is fitted to the child mesh.
        var prefab = ((Object3dAdUnit)typeof(Object3dPlacement).GetField("loadedAdUnit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box.GetComponent<Object3dPlacement>())).Prefab;
        new GameObject("Skin").AddComponent<SkinnedMeshRenderer>().transform.SetParent(prefab.transform);
        var part = new GameObject("Part");
        part.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one * 4) };
        part.AddComponent<MeshRenderer>().transform.SetParent(prefab.transform);
        p.Play("send Object3d Placement RevolveAd", "wait 0.5");
        Assert.Equal(0.5f, GameObject.Find("Object3d Placement/" + prefab.name + "(Clone)").transform.lossyScale.x, 3);
        Assert.Equal(2, Events().Count(e => e == "Impression"));
        Assert.Equal(2, Got("POST /ads [\"demo-object3d\"]"));
        // The second request takes the bundle from the cache, with no second download.
        Assert.Equal(1, Got("GET /media/cube.bundle"));
    }

    [Fact]
    public void ErrorAnswersAreLoggedAndTheGameGoesOnWithoutAnAd()
    {
        var p = Start("TitleScreen");
        Placement().placementId = "no-such-placement";
        p.Play("wait 0.2");
        // An unknown placement is logged, and the title menu still leads on to main2 once the
        // menu's 17.5 s wait is done.
        Assert.Contains("[Quarafen] Invalid placement ID: [no-such-placement]. Make sure your placement ID is correct and that your placement is live in the developer portal.", Host.Log);
        p.Play("wait 17.3", "look UI Root (3D)/UIMenu/Start", "wait 4.3");
        Assert.Equal("main2", Game.Scene);
        // Each Start resets the host and relaunches, while the server and its log stay the same
        // for the whole test.
        Start("TitleScreen", "idle-key", "idle-app").Play("wait 0.2");
        Assert.Contains("[Quarafen] App is not live. Please visit the publisher portal to set it to live.", Host.Log);
        Assert.Null(Placement().loadedAdUnit);
        // A key the server does not know leaves the manager in FatalError, with the server's 404
        // text logged.
        Start("TitleScreen", "wrong-key").Play("wait 0.2");
        Assert.Equal(AdManager.AdManagerState.FatalError, AdManager.Instance.currentState);
        Assert.Contains("[Quarafen] Connection error sending configuration - (404): 404 Not Found, unknown app", Host.Log);
    }
}

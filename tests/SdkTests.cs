/*
 * Checks the SDK's VAST parsing, tracking-URL merging and media choice, the JSON its tracked
 * events carry, and the warning given when the ad player scene is missing from the build. The VAST
 * and JSON checks call the SDK directly on fixed inputs. The last test launches once with every
 * scene registered and once with only the demo scene.
 */
using System;
using System.Linq;
using System.Text.Json;
using Quarafen.Internal;
using Quarafen.Internal.Ads;
using UnityEngine;
using Xunit;

public class SdkTests
{
    /// <summary>
    /// Wrapper document: points on to a next tag and carries its own impression, midpoint and
    /// click-tracking URLs.
    /// </summary>
    const string Wrapper = "<VAST version=\"3.0\"><Ad><Wrapper><VASTAdTagURI>http://w/next.xml</VASTAdTagURI><Impression>http://w/imp</Impression>"
        + "<Creatives><Creative><Linear><TrackingEvents><Tracking event=\"midpoint\">http://w/mid</Tracking></TrackingEvents>"
        + "<VideoClicks><ClickTracking>http://w/click</ClickTracking></VideoClicks></Linear></Creative></Creatives></Wrapper></Ad></VAST>";
    /// <summary>
    /// Inline document: a title, a click-through, its own trackers, an impression wrapped in CDATA
    /// with spaces, and three media files of two types and bitrates.
    /// </summary>
    const string Inline = "<VAST version=\"3.0\"><Ad><InLine><AdTitle>Spot</AdTitle><Impression><![CDATA[ http://i/imp ]]></Impression>"
        + "<Creatives><Creative><Linear><TrackingEvents><Tracking event=\"midpoint\">http://i/mid</Tracking></TrackingEvents>"
        + "<VideoClicks><ClickThrough>http://i/site</ClickThrough><ClickTracking>http://i/click</ClickTracking></VideoClicks><MediaFiles>"
        + "<MediaFile type=\"video/webm\" bitrate=\"900\">http://i/a.webm</MediaFile><MediaFile type=\"video/mp4\" bitrate=\"500\">http://i/lo.mp4</MediaFile>"
        + "<MediaFile type=\"video/mp4\" bitrate=\"800\">http://i/hi.mp4</MediaFile></MediaFiles></Linear></Creative></Creatives></InLine></Ad></VAST>";

    [Fact]
    public void VastEventsCarryTheUrlsOfWrapperAndInline()
    {
        var data = new VastAdDataCollection();
        data.wrappers.Add(VastParser.Parse(Wrapper));
        data.inline = VastParser.Parse(Inline);
        // Tracking URLs are gathered once the wrapper and the inline are both in place. Each event
        // below then holds one URL from each.
        data.InitTrackingUrls();

        Assert.Equal(VastAdType.Wrapper, data.wrappers[0].adType);
        Assert.Equal("http://w/next.xml", data.wrappers[0].vastAdTagUri);
        Assert.Equal(VastAdType.InLine, data.inline.adType);
        Assert.Equal("Spot", data.inline.adTitle);
        Assert.Equal("http://i/site", data.inline.clickThroughUri);
        // The CDATA impression comes back without its spaces.
        Assert.Equal(new[] { "http://i/imp", "http://w/imp" }, new VastImpressionEvent(data).trackingUrls.OrderBy(u => u));
        Assert.Equal(new[] { "http://i/click", "http://w/click" }, new VastClickTrackingEvent(data).trackingUrls.OrderBy(u => u));
        Assert.Equal(new[] { "http://i/mid", "http://w/mid" }, new VastMidPointEvent(data).trackingUrls.OrderBy(u => u));
        // Neither document tracks complete, so that event has no URLs.
        Assert.Empty(new VastCompleteEvent(data).trackingUrls);
        Assert.True(data.ResolveMediaFile());
        // Of these three files, the 800-bitrate mp4 is chosen, not the 900-bitrate webm or the
        // 500-bitrate mp4.
        Assert.Equal("http://i/hi.mp4", data.sourceUrl);
        Assert.Null(VastParser.Parse("not xml"));
        // Text that is not XML, and a VAST root with no ad, both parse to null.
        Assert.Null(VastParser.Parse("<VAST version=\"3.0\"/>"));
    }

    static JsonElement Json(RemoteEventData e)
    {
        return JsonSerializer.Deserialize<JsonElement>(e.Json);
    }

    static string Keys(JsonElement json)
    {
        // Ordinal sorting makes the key list independent of serialisation order.
        return string.Join(",", json.EnumerateObject().Select(p => p.Name).OrderBy(n => n, StringComparer.Ordinal));
    }

    [Fact]
    public void EventJsonHasItsKeysAndVastOnlyWhenTrue()
    {
        var vast = Json(new ImpressionEvent(new AdUnitInfo(PlacementType.Interstitial, "p", "video2d", "a", "r", "u", "c", true)));
        Assert.Equal("adId,adType,eventType,placementId,requestId,vast", Keys(vast));
        Assert.Equal("Impression", vast.GetProperty("eventType").GetString());
        Assert.Equal("video2d", vast.GetProperty("adType").GetString());
        // JsonElement.ToString gives True for a JSON true, hence the lower-casing.
        Assert.Equal("true", vast.GetProperty("vast").ToString().ToLowerInvariant());

        // Without the last flag the vast key is absent, not false.
        var view = Json(new LeaveViewEvent(new AdUnitInfo(PlacementType.Object3d, "p", "image3d", "a", "r", "u", null), 3f));
        Assert.Equal("adId,adType,eventType,placementId,requestId,timeMeasured", Keys(view));
        Assert.Equal("LeaveView", view.GetProperty("eventType").GetString());
        // 3f serialises as 3, with no decimal part.
        Assert.Equal("3", view.GetProperty("timeMeasured").ToString());

        var session = Json(new BeginSessionEvent(2f));
        Assert.Equal("eventType,timeMeasured", Keys(session));
        Assert.Equal("BeginSession", session.GetProperty("eventType").GetString());
    }

    // The SDK's public check that the ad player scene is in the build: it warns at most once until reset, never when told not to.
    [Fact]
    public void PlayerSceneCheckWarnsOnceWhenThePlayerSceneIsNotInTheBuild()
    {
        Func<int> warnings = () => Host.Log.Count(l => l.Contains("QuarafenPlayer scene is not in the build settings"));
        var p = Game.Start("QuarafenDemo");
        PlayerSceneCheck.CheckPlayerScene();
        p.Play("wait 0.1");
        // With all of the example's scenes registered, the check stays silent.
        Assert.Equal(0, warnings());

        Host.Reset();
        Host.Echo = false;
        // Only the demo scene is registered now, so the player scene is missing from the build.
        Host.RegisterScene("QuarafenDemo", QuarafenDemo.Build);
        Host.LoadFirst(null);
        PlayerSceneCheck.CheckPlayerScene();
        PlayerSceneCheck.CheckPlayerScene();
        p.Play("wait 0.1");
        // Two checks give one warning, until ResetWarning is called.
        Assert.Equal(1, warnings());
        PlayerSceneCheck.ResetWarning();
        PlayerSceneCheck.CheckPlayerScene();
        p.Play("wait 0.1");
        Assert.Equal(2, warnings());
        PlayerSceneCheck.ResetWarning();
        PlayerPrefs.SetInt("dontShowAgain", 0);
        // With dontShowAgain set, here to 0, no further warning is given.
        PlayerSceneCheck.CheckPlayerScene();
        p.Play("wait 0.1");
        Assert.Equal(2, warnings());
    }
}

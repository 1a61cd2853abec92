/*
 * Holds one parsed VAST document: whether it is a Wrapper or an InLine ad, its title,
 * next-document URI and click-through link, its tracking URLs by event type, and its media files.
 * AddTrackingUrl makes a type's list on first use, so types the document never names have no key.
 */
using System.Collections.Generic;

namespace Quarafen.Internal.Ads
{
    public enum VastAdType
    {
        Wrapper,
        InLine
    }

    /// <summary>
    /// One parsed VAST document: an InLine ad, or a Wrapper that points to the next document.
    /// </summary>
    public class VastData
    {
        public VastAdType adType;
        public string adTitle;
        public string vastAdTagUri;
        public string clickThroughUri;
        public Dictionary<VastEventType, List<string>> trackingUrls = new Dictionary<VastEventType, List<string>>();
        public List<VastMediaFile> mediaFiles = new List<VastMediaFile>();

        public void AddTrackingUrl(VastEventType type, string url)
        {
            if (!trackingUrls.ContainsKey(type))
            {
                trackingUrls[type] = new List<string>();
            }
            trackingUrls[type].Add(url);
        }
    }

    public class VastMediaFile
    {
        public string type;
        public int bitrate;
        public string url;
    }
}

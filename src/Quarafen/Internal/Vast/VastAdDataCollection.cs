using System;
using System.Collections.Generic;
using Quarafen.Internal.Ads;

namespace Quarafen.Internal
{
    public interface IVastEvent
    {
        List<string> trackingUrls { get; }
    }

    public enum VastEventType
    {
        Impression,
        ClickTracking,
        Error,
        CreativeView,
        Start,
        FirstQuartile,
        Midpoint,
        SecondQuartile,
        ThirdQuartile,
        FourthQuartile,
        Complete
    }

    /// <summary>
    /// The VAST chain of one ad unit: the wrappers in the order they were followed, then the inline ad.
    /// </summary>
    public class VastAdDataCollection
    {
        public List<VastData> wrappers = new List<VastData>();
        public VastData inline;
        public int retryCount;
        public string sourceUrl;
        public Dictionary<VastEventType, List<string>> trackingUrlsByType = new Dictionary<VastEventType, List<string>>();

        /// <summary>
        /// Every type gets a list, empty when no document names it, since each VastTrackingEvent
        /// looks up its own type.
        /// </summary>
        public void InitTrackingUrls()
        {
            foreach (VastEventType type in Enum.GetValues(typeof(VastEventType)))
            {
                var urls = new List<string>();
                AddUrls(urls, inline, type);
                foreach (VastData wrapper in wrappers)
                {
                    AddUrls(urls, wrapper, type);
                }
                trackingUrlsByType[type] = urls;
            }
        }

        /// <summary>
        /// Picks the highest-bitrate video/mp4 file of the inline ad, the one type the player plays.
        /// </summary>
        public bool ResolveMediaFile()
        {
            VastMediaFile best = null;
            foreach (VastMediaFile file in inline.mediaFiles)
            {
                if (file.type == "video/mp4" && (best == null || file.bitrate > best.bitrate))
                {
                    best = file;
                }
            }
            if (best == null)
            {
                return false;
            }
            sourceUrl = best.url;
            return true;
        }

        static void AddUrls(List<string> urls, VastData data, VastEventType type)
        {
            List<string> found;
            if (data.trackingUrls.TryGetValue(type, out found))
            {
                urls.AddRange(found);
            }
        }
    }
}

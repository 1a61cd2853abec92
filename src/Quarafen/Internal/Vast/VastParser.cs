/*
 * Parses one VAST XML string into a VastData with XPath, reading only the first InLine or Wrapper
 * element under /VAST/Ad. Title, wrapper URI and click-through come from the first matching node,
 * trimmed, or are null when there is none. Impression, error and click-tracking URLs come from
 * every matching node. Linear tracking URLs are kept when their event attribute names a
 * VastEventType, case ignored. Each Linear media file adds its type, bitrate and URL.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace Quarafen.Internal.Ads
{
    public static class VastParser
    {
        /// <summary>
        /// Reads the first ad of a VAST document. Returns null when the text is not XML or holds no
        /// InLine or Wrapper ad (an empty VAST response is a no-fill).
        /// </summary>
        public static VastData Parse(string xml)
        {
            XPathNavigator ad;
            try
            {
                // The paths are matched without namespaces, so a document whose elements sit in a
                // default namespace matches nothing and gives null.
                ad = new XPathDocument(new StringReader(xml)).CreateNavigator().SelectSingleNode("/VAST/Ad/*[self::InLine or self::Wrapper]");
            }
            catch (XmlException)
            {
                return null;
            }
            if (ad == null)
            {
                return null;
            }

            var data = new VastData();
            data.adType = ad.LocalName == "Wrapper" ? VastAdType.Wrapper : VastAdType.InLine;
            data.adTitle = Text(ad, "AdTitle");
            data.vastAdTagUri = Text(ad, "VASTAdTagURI");
            data.clickThroughUri = Text(ad, ".//Linear/VideoClicks/ClickThrough");
            AddUrls(data, VastEventType.Impression, ad, "Impression");
            AddUrls(data, VastEventType.Error, ad, "Error");
            AddUrls(data, VastEventType.ClickTracking, ad, ".//Linear/VideoClicks/ClickTracking");

            foreach (XPathNavigator tracking in ad.Select(".//Linear/TrackingEvents/Tracking"))
            {
                VastEventType type;
                // An event name that no VastEventType matches, such as progress, is dropped; case
                // is ignored, so firstQuartile maps to FirstQuartile.
                if (Enum.TryParse(tracking.GetAttribute("event", ""), true, out type))
                {
                    data.AddTrackingUrl(type, tracking.Value.Trim());
                }
            }

            foreach (XPathNavigator file in ad.Select(".//Linear/MediaFiles/MediaFile"))
            {
                var mediaFile = new VastMediaFile();
                mediaFile.type = file.GetAttribute("type", "");
                // A missing or non-numeric bitrate leaves 0, since TryParse writes 0 on failure.
                int.TryParse(file.GetAttribute("bitrate", ""), out mediaFile.bitrate);
                mediaFile.url = file.Value.Trim();
                data.mediaFiles.Add(mediaFile);
            }
            return data;
        }

        static string Text(XPathNavigator ad, string path)
        {
            XPathNavigator node = ad.SelectSingleNode(path);
            return node == null ? null : node.Value.Trim();
        }

        static void AddUrls(VastData data, VastEventType type, XPathNavigator ad, string path)
        {
            foreach (XPathNavigator node in ad.Select(path))
            {
                data.AddTrackingUrl(type, node.Value.Trim());
            }
        }
    }
}

// Stand-in of the ad service that the SDK talks to: configuration, ad server, media and tracking, from a data file.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace AdServer
{
    public static class AdService
    {
        // Port 0 picks a free port; the data file defaults to ads.json beside the assembly.
        public static Server Start(int port, string dataFile = null)
        {
            return new Server(port, dataFile ?? Path.Combine(AppContext.BaseDirectory, "ads.json"));
        }
    }

    public class Server : IDisposable
    {
        class App { public string apiKey, appId; public bool live; }
        class Placement { public string id, type, adType, media, clickthroughUrl; public bool vast; }
        class Data { public App[] apps; public Placement[] placements; }

        static readonly string[] VastEvents = { "creativeView", "start", "firstQuartile", "midpoint", "thirdQuartile", "complete" };
        // An empty MP4 header: the media player stand-in plays a blank placeholder whatever the bytes.
        static readonly byte[] BlankVideo = { 0, 0, 0, 24, 102, 116, 121, 112, 105, 115, 111, 109, 0, 0, 2, 0, 105, 115, 111, 109, 109, 112, 52, 49 };

        readonly HttpListener listener = new HttpListener();
        readonly Data data;

        public string BaseUrl { get; }
        public ConcurrentQueue<string> Log { get; } = new ConcurrentQueue<string>();

        internal Server(int port, string dataFile)
        {
            data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), new JsonSerializerOptions { IncludeFields = true });
            if (port == 0) {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            Print("listening on " + BaseUrl + " with " + dataFile);
            Task.Run(Loop);
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Print(string line)
        {
            Log.Enqueue(line);
            Console.WriteLine("[adserver] " + line);
        }

        async Task Loop()
        {
            while (listener.IsListening) {
                HttpListenerContext context;
                try {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext c)
        {
            var request = c.Request;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            Print(request.HttpMethod + " " + request.Url.PathAndQuery + (body.Length > 0 ? " " + body : ""));
            string[] parts = request.Url.AbsolutePath.Trim('/').Split('/');
            try {
                switch (parts[0]) {
                    case "config": Config(c, parts); break;
                    case "ads": Ads(c, body); break;
                    case "track": Reply(c, 200, "application/json", "{}"); break;
                    case "vast-event":
                        Print("VAST tracking url called: " + request.Url);
                        Reply(c, 200, "text/plain", "");
                        break;
                    case "vast": Vast(c, parts); break;
                    case "media": Media(c, parts); break;
                    default: Reply(c, 404, "text/plain", "not found"); break;
                }
            }
            catch (Exception e) {
                Print("error: " + e.Message);
                Reply(c, 500, "text/plain", e.Message);
            }
        }

        // GET /config/{apiKey}/{appId}.json
        void Config(HttpListenerContext c, string[] parts)
        {
            App app = parts.Length == 3 ? FindApp(parts[1], Path.GetFileNameWithoutExtension(parts[2])) : null;
            if (app == null) {
                Reply(c, 404, "text/plain", "unknown app");
                return;
            }
            var config = new JsonObject {
                ["active"] = true,
                ["request-timeout-ms"] = 10000,
                ["tracking-server"] = BaseUrl + "/track",
                ["ad-server"] = BaseUrl + "/ads"
            };
            Reply(c, 200, "application/json", config.ToJsonString());
        }

        // POST /ads with ["placement id"]; the app is named by the apikey and appkey headers.
        void Ads(HttpListenerContext c, string body)
        {
            App app = FindApp(c.Request.Headers["apikey"], c.Request.Headers["appkey"]);
            if (app == null) {
                Reply(c, 403, "application/json", "{\"message\":\"unknown app\"}");
                return;
            }
            if (!app.live) {
                Reply(c, 400, "text/plain", "app not live");
                return;
            }
            string id = null;
            try {
                id = (string)JsonNode.Parse(body)[0];
            }
            catch (Exception) {
            }
            Placement p = data.placements.FirstOrDefault(x => x.id == id);
            if (p == null) {
                Reply(c, 400, "application/json", new JsonObject { ["message"] = "invalid placement id", ["id"] = id }.ToJsonString());
                return;
            }
            var descriptor = new JsonObject {
                ["id"] = p.id,
                ["requestId"] = Guid.NewGuid().ToString(),
                ["type"] = p.type,
                ["url"] = p.vast ? BaseUrl + "/vast/" + p.id + "/wrapper.xml" : BaseUrl + "/media/" + p.media,
                ["adType"] = p.adType,
                ["adId"] = "ad-" + p.id,
                ["vast"] = p.vast
            };
            if (p.clickthroughUrl != null) {
                descriptor["clickthroughUrl"] = p.clickthroughUrl;
            }
            Reply(c, 200, "application/json", descriptor.ToJsonString());
        }

        // GET /vast/{id}/wrapper.xml (points to inline.xml) and /vast/{id}/inline.xml (empty when the placement has no media).
        void Vast(HttpListenerContext c, string[] parts)
        {
            Placement p = parts.Length == 3 ? data.placements.FirstOrDefault(x => x.vast && x.id == parts[1]) : null;
            if (p == null || (parts[2] != "wrapper.xml" && parts[2] != "inline.xml")) {
                Reply(c, 404, "text/plain", "not found");
                return;
            }
            bool wrapper = parts[2] == "wrapper.xml";
            if (!wrapper && p.media == null) {
                // A VAST placement without media has no fill: an empty VAST answer.
                Reply(c, 200, "application/xml", "<VAST version=\"3.0\"/>");
                return;
            }
            string track = BaseUrl + "/vast-event/" + p.id + "/" + (wrapper ? "wrapper" : "inline") + "/";
            string linear = (wrapper ? "" : "<Duration>00:00:10</Duration>")
                + "<TrackingEvents>" + string.Concat(VastEvents.Select(e => "<Tracking event=\"" + e + "\">" + track + e + "</Tracking>")) + "</TrackingEvents>"
                + "<VideoClicks>" + (wrapper ? "" : "<ClickThrough>" + WebUtility.HtmlEncode(p.clickthroughUrl) + "</ClickThrough>")
                + "<ClickTracking>" + track + "click</ClickTracking></VideoClicks>"
                + (wrapper ? "" : "<MediaFiles><MediaFile delivery=\"progressive\" type=\"video/mp4\" bitrate=\"4000\" width=\"1920\" height=\"1080\">"
                    + BaseUrl + "/media/" + p.media + "</MediaFile></MediaFiles>");
            string ad = (wrapper ? "<Wrapper><AdSystem>AdServer</AdSystem><VASTAdTagURI>" + BaseUrl + "/vast/" + p.id + "/inline.xml</VASTAdTagURI>"
                    : "<InLine><AdSystem>AdServer</AdSystem><AdTitle>Stand-in ad " + p.id + "</AdTitle>")
                + "<Error>" + track + "error</Error><Impression>" + track + "impression</Impression>"
                + "<Creatives><Creative><Linear>" + linear + "</Linear></Creative></Creatives>"
                + (wrapper ? "</Wrapper>" : "</InLine>");
            Reply(c, 200, "application/xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<VAST version=\"3.0\"><Ad id=\"" + p.id + "\">" + ad + "</Ad></VAST>\n");
        }

        // GET /media/{name}: a blank video for .mp4 names, placeholder bytes for the 3D object's bundle, nothing for empty.*.
        void Media(HttpListenerContext c, string[] parts)
        {
            Placement p = parts.Length == 2 ? data.placements.FirstOrDefault(x => x.media == parts[1]) : null;
            if (p == null) {
                Reply(c, 404, "text/plain", "not found");
                return;
            }
            bool video = p.media.EndsWith(".mp4");
            byte[] body = p.media.StartsWith("empty.") ? new byte[0] : video ? BlankVideo : Encoding.UTF8.GetBytes("placeholder bundle " + p.media);
            Reply(c, 200, video ? "video/mp4" : "application/octet-stream", body);
        }

        App FindApp(string apiKey, string appId)
        {
            return data.apps.FirstOrDefault(a => a.apiKey == apiKey && a.appId == appId);
        }

        void Reply(HttpListenerContext c, int status, string type, string body)
        {
            if (status != 200) {
                Print("  -> " + status + " " + body);
            }
            Reply(c, status, type, Encoding.UTF8.GetBytes(body));
        }

        void Reply(HttpListenerContext c, int status, string type, byte[] body)
        {
            c.Response.StatusCode = status;
            c.Response.ContentType = type;
            c.Response.ContentLength64 = body.Length;
            c.Response.OutputStream.Write(body, 0, body.Length);
            c.Response.Close();
        }
    }
}

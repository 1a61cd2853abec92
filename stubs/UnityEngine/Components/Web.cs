// Stand-in of the engine's web requests and asset bundles, written from the callers and the engine's documented behaviour.
// Requests run on HttpClient in the background; an asset bundle holds a blank placeholder prefab.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        static readonly Dictionary<string, WWW> cache = new Dictionary<string, WWW>();
        readonly string url;
        readonly int frame = Time.frameCount;
        volatile bool done;
        AssetBundle bundle;

        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; }
        // As in the engine, the answer shows from the next frame on, never in the frame the request starts.
        public bool isDone { get { return done && Time.frameCount > frame; } }
        public string text { get { return isDone ? Encoding.UTF8.GetString(bytes) : ""; } }
        public override bool keepWaiting { get { return !isDone; } }

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            bytes = new byte[0];
            responseHeaders = new Dictionary<string, string>();
            Interlocked.Increment(ref Host.requests);
            Task.Run(() => Send(postData, headers));
        }

        async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
                {
                    if (request.Headers.TryAddWithoutValidation(h.Key, h.Value) || request.Content == null) continue;
                    request.Content.Headers.Remove(h.Key);
                    request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    var heads = new Dictionary<string, string>();
                    foreach (var h in response.Headers) heads[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (var h in response.Content.Headers) heads[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    int code = (int)response.StatusCode;
                    heads["STATUS"] = "HTTP/" + response.Version + " " + code + " " + response.ReasonPhrase;
                    responseHeaders = heads;
                    if (code < 200 || code > 299) error = code + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            done = true;
            Interlocked.Decrement(ref Host.requests);
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && done && error == null)
                {
                    string[] parts = url.Split('?')[0].Split('/');
                    bundle = new AssetBundle(parts[parts.Length - 1]);
                }
                return bundle;
            }
        }

        // A URL that downloaded once comes from the cache afterwards.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            // The version is ignored, so a cached URL is not fetched again for a newer version,
            // unlike Unity, which downloads again when the version differs from the cached one.
            WWW w;
            if (!cache.TryGetValue(url, out w) || (w.done && w.error != null)) cache[url] = w = new WWW(url);
            return w;
        }

        /// <summary>
        /// Does nothing and leaves a running request going, unlike Unity's, which aborts a download
        /// in progress.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AssetBundle : Object
    {
        GameObject prefab;

        internal AssetBundle(string assetName)
        {
            name = assetName;
        }

        public string[] GetAllAssetNames()
        {
            return new[] { name };
        }

        // The one asset: a blank cube prefab, inactive and kept across scene loads, as loaded assets are.
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            if (prefab == null)
            {
                prefab = new GameObject(this.name);
                prefab.SetActive(false);
                DontDestroyOnLoad(prefab);
                prefab.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Cube", bounds = new Bounds(Vector3.zero, Vector3.one) };
                prefab.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            }
            return new AssetBundleRequest { asset = type.IsInstanceOfType(prefab) ? prefab : null, isDone = true };
        }

        /// <summary>
        /// Does nothing; Unity frees the bundle's data and, when the argument is true, also
        /// destroys the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}

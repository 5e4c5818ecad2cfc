// Stand-in for the Unity 4 engine: WWW does real HTTP (to this machine's servers) and reads file:// URLs.
// Asset bundles are JSON files here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient s_client = new HttpClient();
        private readonly bool _isAssetBundle;
        private Task _request;
        private byte[] _bytes = new byte[0];
        private string _error;
        private AssetBundle _assetBundle;

        public string url { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, false)
        {
        }

        private WWW(string url, byte[] postData, Dictionary<string, string> headers, bool isAssetBundle)
        {
            this.url = url;
            _isAssetBundle = isAssetBundle;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                ReadFile(url.Substring("file://".Length));
            else
                _request = Send(postData, headers);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            // The version is ignored and nothing is cached in this stub; each call downloads
            // again, whereas Unity keeps the bundle in a cache keyed by URL and version.
            return new WWW(url, null, null, true);
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }

        private void ReadFile(string path)
        {
            try
            {
                _bytes = File.ReadAllBytes(path);
                Loaded();
            }
            catch (Exception e)
            {
                _error = "Couldn't open file " + path + ": " + e.Message;
            }
        }

        private async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                    message.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                        if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                            message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (HttpResponseMessage response = await s_client.SendAsync(message).ConfigureAwait(false))
                {
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                        responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    responseHeaders["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    _bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    else
                        Loaded();
                }
            }
            catch (Exception e)
            {
                _error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        private void Loaded()
        {
            if (!_isAssetBundle)
                return;
            _assetBundle = AssetBundle.FromJson(Encoding.UTF8.GetString(_bytes));
            if (_assetBundle == null)
                _error = "The asset bundle '" + url + "' can't be loaded because it is not a valid asset bundle.";
        }

        public bool isDone
        {
            get { return _request == null || _request.IsCompleted; }
        }

        public float progress
        {
            // Only 0 or 1 here, whereas Unity reports the fraction downloaded so far.
            get { return isDone ? 1f : 0f; }
        }

        public string error
        {
            get { return isDone ? _error : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? _bytes : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>The downloaded image; images are art, so a blank placeholder named after the address.</summary>
        public Texture2D texture
        {
            get { return isDone && _error == null ? new Texture2D(1, 1) { name = url } : null; }
        }

        public AssetBundle assetBundle
        {
            get { return isDone ? _assetBundle : null; }
        }

        /// <summary>
        /// Does nothing in this stub; in Unity, Dispose stops an unfinished download and frees its
        /// resources.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// An asset bundle, held as the JSON object it was read from: {"type": the main asset's class,
    /// "asset": its members as in a Resources JSON asset}. A type without "asset" is art: a placeholder.
    /// </summary>
    public class AssetBundle : Object
    {
        internal System.Text.Json.JsonElement root;
        private Object _mainAsset;

        public Object mainAsset
        {
            get
            {
                System.Text.Json.JsonElement e;
                if (_mainAsset == null && root.TryGetProperty("type", out e))
                {
                    Type t = PlayerLoop.FindType(e.GetString()) ?? PlayerLoop.FindType("UnityEngine." + e.GetString());
                    if (t != null && root.TryGetProperty("asset", out e))
                    {
                        _mainAsset = (Object)Activator.CreateInstance(t, true);
                        ViewLoader.Fill(_mainAsset, e, null);
                    }
                    else if (t != null)
                        _mainAsset = Resources.Placeholder(t);
                }
                return _mainAsset;
            }
        }

        /// <summary>Done at once; its assetBundle is null when the bytes are not a bundle.</summary>
        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            return new AssetBundleCreateRequest { assetBundle = FromJson(Encoding.UTF8.GetString(binary)) };
        }

        internal static AssetBundle FromJson(string json)
        {
            try
            {
                using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(json))
                {
                    if (doc.RootElement.ValueKind != System.Text.Json.JsonValueKind.Object)
                        return null;
                    return new AssetBundle { root = doc.RootElement.Clone() };
                }
            }
            catch (System.Text.Json.JsonException)
            {
                return null;
            }
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}

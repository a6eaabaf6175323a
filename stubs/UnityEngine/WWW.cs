// Stand-in of UnityEngine.WWW and Caching for running the game's scripts outside Unity (not Unity's code).
// A request runs to its end when the WWW is created, so no frame passes while it is in flight.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Reads a file path or file URL, or sends a GET (or a form POST when data is given) into bytes
    /// before the constructor returns, with any failure put in error. HTTP requests go to
    /// Host.ServerUrl, keeping only the URL's path and query.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient Http = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(60) };
        readonly string _url;
        AssetBundle _bundle;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, byte[] postData)
        {
            _url = url;
            try { Fetch(postData); }
            catch (Exception e) { error = e.Message; bytes = new byte[0]; }
        }

        /// <summary>
        /// The version is ignored and nothing is cached.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public string error { get; private set; }
        public bool isDone => true;
        public float progress => 1f;
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd();
        public Texture2D texture => new Texture2D { name = _url };
        public AssetBundle assetBundle => _bundle ??= error == null ? AssetBundle.FromBytes(bytes) : null;
        public void Dispose() { }

        void Fetch(byte[] post)
        {
            if (Path.IsPathRooted(_url) || _url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                var path = Path.IsPathRooted(_url) ? _url : new Uri(_url).LocalPath;
                if (File.Exists(path)) bytes = File.ReadAllBytes(path);
                else error = "WWW: no file " + path;
                return;
            }
            var uri = new Uri(_url);
            if (!string.IsNullOrEmpty(Host.ServerUrl)) uri = new Uri(Host.ServerUrl.TrimEnd('/') + uri.PathAndQuery);
            else if (!uri.IsLoopback) { error = "WWW: no server set for " + uri.Host; return; }
            using var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (post != null)
            {
                req.Content = new ByteArrayContent(post);
                req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            }
            using var res = Http.Send(req);
            var ms = new MemoryStream();
            res.Content.ReadAsStream().CopyTo(ms);
            bytes = ms.ToArray();
            if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
        }
    }

    public static class Caching
    {
        public static bool ready => true;
    }
}

// Headless stand-in for the Unity engine (4.6 API shape): WWW as a real GET in the background (file:// reads a file) to this
// machine only, any other host failing at once (no network beyond it); AssetBundle and Caching records.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Fetches on a background task, and progress, error and bytes show results only after isDone
    /// has read the finished flag, while Caching records each url and version pair that
    /// LoadFromCacheOrDownload fetched without error.
    /// </summary>
    public class WWW : IDisposable
    {
        static HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly string address;
        // Set by the fetch; isDone passes it on to the main thread's reads, so progress, error and
        // bytes agree with the isDone that the game read before them.
        volatile bool fetched;
        bool done;
        byte[] data;
        string err;
        readonly int cacheVersion;
        AssetBundle bundle;

        public WWW(string url) : this(url, -1) { }

        WWW(string url, int version)
        {
            address = url;
            cacheVersion = version;
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && !uri.IsFile && uri.Host != "localhost" && uri.Host != "127.0.0.1")
            {
                err = "Could not resolve host: " + uri.Host;
                fetched = true;
                return;
            }
            HttpClient client = http;
            Task.Run(() => Fetch(client));
        }

        void Fetch(HttpClient client)
        {
            try
            {
                Uri uri = new Uri(address);
                if (uri.IsFile)
                {
                    data = File.ReadAllBytes(uri.LocalPath);
                }
                else
                {
                    HttpResponseMessage response = client.GetAsync(address).GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                    {
                        err = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                    else
                    {
                        data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    }
                }
                if (err == null && cacheVersion >= 0)
                {
                    Caching.Add(address, cacheVersion);
                }
            }
            catch (Exception e)
            {
                err = (e.InnerException ?? e).Message;
            }
            finally
            {
                fetched = true;
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, version); }
        public string url { get { return address; } }
        public bool isDone { get { return done = done || fetched; } }
        /// <summary>
        /// Progress jumps from 0 to 1 in this stub, whereas Unity reports fractional progress while
        /// the download runs.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        // A blank texture when bytes came.
        public Texture2D texture { get { return bytes.Length == 0 ? null : new Texture2D(8, 8); } }
        public Texture2D textureNonReadable { get { return texture; } }

        public AssetBundle assetBundle
        {
            get
            {
                if (done && err == null && bundle == null)
                {
                    bundle = new AssetBundle { url = address };
                }
                return bundle;
            }
        }

        /// <summary>
        /// Dispose does nothing here, unlike Unity's, which aborts a running download and frees its
        /// resources.
        /// </summary>
        public void Dispose() { }
    }

    public class AssetBundle : Object
    {
        public string url;

        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    // Url + version pairs that LoadFromCacheOrDownload fetched without error.
    public static class Caching
    {
        static HashSet<string> cached = new HashSet<string>();

        internal static void Add(string url, int version)
        {
            lock (cached)
            {
                cached.Add(url + "\n" + version);
            }
        }

        public static bool IsVersionCached(string url, int version)
        {
            lock (cached)
            {
                return cached.Contains(url + "\n" + version);
            }
        }

        public static bool CleanCache()
        {
            lock (cached)
            {
                cached.Clear();
            }
            return true;
        }
    }
}

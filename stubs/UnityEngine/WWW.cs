// Stands in for Unity's WWW downloads, the bundle cache and asset bundles (zip files whose entries are the assets).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IYieldWait, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task<(byte[], string)> task;
        AssetBundle bundle;
        volatile float received;

        /// <summary>http(s) loads on a background task; file:// URLs and plain paths are read at once.</summary>
        public WWW(string url) : this(url, null)
        {
        }

        WWW(string url, string cacheFile)
        {
            if (cacheFile != null && File.Exists(cacheFile))
                task = Task.FromResult(ReadFile(cacheFile));
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                task = Task.Run(() => Download(url, cacheFile));
            else
            {
                task = Task.FromResult(ReadFile(url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url));
                if (cacheFile != null && task.Result.Item1 != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                    File.WriteAllBytes(cacheFile, task.Result.Item1);
                }
            }
        }

        /// <summary>Reads the cached copy of url at this version, or downloads it and keeps a copy.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string dir = Environment.GetEnvironmentVariable("UNITY_CACHE_DIR");
            if (string.IsNullOrEmpty(dir))
            {
                string prefs = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                dir = Path.Combine(string.IsNullOrEmpty(prefs) ? AppContext.BaseDirectory : Path.GetDirectoryName(Path.GetFullPath(prefs)), "Cache");
            }
            string key = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url))).Substring(0, 24);
            return new WWW(url, Path.Combine(dir, key + "_" + version));
        }

        /// <summary>A pending download holds the asking frame up to a frame's time, so frames keep the real pace meanwhile.</summary>
        public bool isDone { get { return task.IsCompleted || Task.WhenAny(task).Wait(TimeSpan.FromSeconds(Host.FrameTime)); } }
        /// <summary>The share of the download received so far (when the server sends its length), 1 when done.</summary>
        public float progress { get { return task.IsCompleted ? 1f : received; } }
        public string error { get { return isDone ? task.Result.Item2 : null; } }
        /// <summary>
        /// This stub reports 0 bytes until the load is done, whereas Unity's WWW counts bytes as
        /// they arrive.
        /// </summary>
        public int bytesDownloaded { get { return Bytes == null ? 0 : Bytes.Length; } }
        public string text { get { return Bytes == null ? "" : Decode(Bytes); } }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && Bytes != null)
                    bundle = AssetBundle.Read(Bytes);
                return bundle;
            }
        }

        bool IYieldWait.KeepWaiting { get { return !isDone; } }

        void IDisposable.Dispose()
        {
        }

        byte[] Bytes { get { return isDone ? task.Result.Item1 : null; } }

        internal static string Decode(byte[] bytes)
        {
            using (StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
                return reader.ReadToEnd();
        }

        static (byte[], string) ReadFile(string path)
        {
            try
            {
                return (File.ReadAllBytes(path), null);
            }
            catch (Exception e)
            {
                return (null, "Couldn't open file " + path + ": " + e.Message);
            }
        }

        async Task<(byte[], string)> Download(string url, string cacheFile)
        {
            try
            {
                using (HttpResponseMessage response = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                {
                    if (!response.IsSuccessStatusCode)
                        return (null, (int)response.StatusCode + " " + response.ReasonPhrase);
                    long length = response.Content.Headers.ContentLength ?? 0;
                    MemoryStream got = new MemoryStream();
                    using (Stream body = await response.Content.ReadAsStreamAsync())
                    {
                        byte[] buffer = new byte[8192];
                        int n;
                        while ((n = await body.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            got.Write(buffer, 0, n);
                            if (length > 0) received = Math.Min(1f, (float)got.Length / length);
                        }
                    }
                    byte[] data = got.ToArray();
                    if (cacheFile != null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                        File.WriteAllBytes(cacheFile, data);
                    }
                    return (data, null);
                }
            }
            catch (Exception e)
            {
                return (null, e.Message);
            }
        }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
        /// <summary>Scene names from the bundle's .unity entries.</summary>
        internal string[] SceneNames = new string[0];
        /// <summary>The bundles loaded and not unloaded: Application.LoadLevel can load the scenes they list.</summary>
        internal static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        internal static bool ListsScene(string name)
        {
            return loaded.Exists(b => b && Array.IndexOf(b.SceneNames, name) >= 0);
        }

        /// <summary>The bundle in a zip, or null (with a logged error) when the data is no zip.</summary>
        internal static AssetBundle Read(byte[] data)
        {
            AssetBundle bundle = new AssetBundle();
            List<string> scenes = new List<string>();
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        string name = entry.FullName.ToLowerInvariant();
                        if (name.EndsWith("/"))
                            continue;
                        if (name.EndsWith(".unity"))
                        {
                            scenes.Add(Path.GetFileNameWithoutExtension(entry.FullName));
                            continue;
                        }
                        using (Stream s = entry.Open())
                        using (MemoryStream m = new MemoryStream())
                        {
                            s.CopyTo(m);
                            bundle.entries[name] = m.ToArray();
                        }
                    }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("The downloaded data is not an asset bundle.");
                return null;
            }
            bundle.SceneNames = scenes.ToArray();
            loaded.Add(bundle);
            return bundle;
        }

        public string[] GetAllAssetNames()
        {
            return new List<string>(entries.Keys).ToArray();
        }

        /// <summary>The asset by entry name, file name or file name without extension (any case); text becomes a TextAsset.</summary>
        public Object LoadAsset(string name)
        {
            string n = name.ToLowerInvariant();
            foreach (KeyValuePair<string, byte[]> e in entries)
            {
                string file = Path.GetFileNameWithoutExtension(e.Key);
                if (e.Key != n && Path.GetFileName(e.Key) != n && file != n)
                    continue;
                if (file == "assetbundlemanifest")
                    return new AssetBundleManifest();
                TextAsset asset = new TextAsset(WWW.Decode(e.Value));
                asset.name = Path.GetFileNameWithoutExtension(e.Key);
                return asset;
            }
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name) as T;
        }

        /// <summary>
        /// The argument is ignored in this stub, so assets already handed out stay usable; in
        /// Unity, true also destroys the objects loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            entries.Clear();
            loaded.Remove(this);
        }
    }

    public class AssetBundleManifest : Object
    {
    }

    public class AsyncOperation : IYieldWait
    {
        /// <summary>
        /// Starts as done, so unless something sets it false, a yield on it ends at once; Unity's
        /// operations are not done until their work finishes.
        /// </summary>
        public bool isDone { get; internal set; } = true;
        bool IYieldWait.KeepWaiting { get { return !isDone; } }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
    }
}

// Stand-in for Unity's WWW, WWWForm, Caching and AssetBundle. HTTP goes through one shared HttpClient (which honours the
// http_proxy setting), file:// reads from disk. An asset bundle is the stand-in format: a JSON document
// {"name": ..., "prefabs": {"Name": view}, "scenes": {"Name": [root views]}} (see DESIGN.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The result of one request: status, headers and body, or the error text Unity gives.</summary>
    public sealed class WebResult
    {
        public long status;
        public string error;
        public byte[] data = new byte[0];
        public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    public static class WebTransport
    {
        /// <summary>The shared client; it takes its proxy from http_proxy.</summary>
        public static readonly HttpClient Http = new HttpClient(new SocketsHttpHandler { UseCookies = false, AutomaticDecompression = System.Net.DecompressionMethods.All })
        { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>Sends a request on the pool; file:// URLs are read from disk.</summary>
        public static async Task<WebResult> Send(string method, string url, byte[] body, string contentType, IDictionary<string, string> headers)
        {
            var r = new WebResult();
            try
            {
                if (url.StartsWith("file://"))
                {
                    var path = Uri.UnescapeDataString(url.Substring(7));
                    if (!File.Exists(path)) { r.error = "Couldn't open file " + path; return r; }
                    r.data = File.ReadAllBytes(path); r.status = 200;
                    return r;
                }
                var req = new HttpRequestMessage(new HttpMethod(method), url);
                if (body != null)
                {
                    req.Content = new ByteArrayContent(body);
                    if (contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                        {
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using (var resp = await Http.SendAsync(req).ConfigureAwait(false))
                {
                    r.status = (long)resp.StatusCode;
                    r.data = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    foreach (var h in resp.Headers.Concat(resp.Content.Headers)) r.headers[h.Key] = string.Join(",", h.Value);
                    if (r.status >= 400) r.error = r.status + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                r.error = e is TaskCanceledException ? "Request timeout" : "Cannot resolve destination host: " + e.Message;
            }
            return r;
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        internal readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();
        readonly string boundary = "----UnityBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { files.Add(Tuple.Create(fieldName, contents, fileName, mimeType)); }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", ContentType } }; }
        }
        internal string ContentType { get { return files.Count > 0 ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded"; } }

        public byte[] data
        {
            get
            {
                if (files.Count == 0)
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
                var ms = new MemoryStream();
                Action<string> w = s => { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
                foreach (var f in fields) w("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                foreach (var f in files)
                {
                    w("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4 + "\r\n\r\n");
                    ms.Write(f.Item2, 0, f.Item2.Length);
                    w("\r\n");
                }
                w("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        WebResult result;
        AssetBundle bundle;
        string cacheFile;

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public override bool keepWaiting { get { return !isDone; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }
        public int bytesDownloaded { get { return result == null ? 0 : result.data.Length; } }
        public string error { get { return result == null ? null : result.error; } }
        public byte[] bytes { get { return result == null || result.error != null && result.data.Length == 0 ? new byte[0] : result.data; } }
        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
        public Dictionary<string, string> responseHeaders
        {
            get { return result == null ? new Dictionary<string, string>() : result.headers.ToDictionary(h => h.Key.ToUpperInvariant(), h => h.Value); }
        }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public Texture2D textureNonReadable { get { return texture; } }
        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
        public AudioClip GetAudioClip() { return new AudioClip(); }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && isDone && error == null) bundle = AssetBundle.LoadFromMemory(bytes);
                return bundle;
            }
        }

        public WWW(string url) : this(url, null, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.ContentType, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, "application/x-www-form-urlencoded", null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, null, headers) { }

        WWW(string url, byte[] postData, string contentType, Dictionary<string, string> headers, string cacheFile = null)
        {
            this.url = url;
            this.cacheFile = cacheFile;
            if (cacheFile != null && File.Exists(cacheFile))
            {
                result = new WebResult { status = 200, data = File.ReadAllBytes(cacheFile) };
                isDone = true;
                return;
            }
            var task = WebTransport.Send(postData == null ? "GET" : "POST", url, postData, contentType, headers);
            HeadlessPlayer.Track(task, () =>
            {
                result = task.Result;
                if (this.cacheFile != null && result.error == null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(this.cacheFile));
                    File.WriteAllBytes(this.cacheFile, result.data);
                }
                isDone = true;
            });
        }

        /// <summary>Takes the bundle from the cache when this URL and version are there, else downloads and caches it.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, null, null, null, Caching.FileFor(url, version.ToString())); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return LoadFromCacheOrDownload(url, version); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url, null, null, null, Caching.FileFor(url, hash.ToString())); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return LoadFromCacheOrDownload(url, hash); }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace("+", " ")); }

        public void Dispose() { }
    }

    public struct Hash128
    {
        readonly string text;
        public Hash128(uint a, uint b, uint c, uint d) { text = a.ToString("x8") + b.ToString("x8") + c.ToString("x8") + d.ToString("x8"); }
        Hash128(string t) { text = t; }
        public static Hash128 Parse(string hashString) { return new Hash128(hashString); }
        public bool isValid { get { return !string.IsNullOrEmpty(text); } }
        public override string ToString() { return text ?? "00000000000000000000000000000000"; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    /// <summary>The bundle cache, as files under persistentDataPath/UnityCache named from the URL and version.</summary>
    public static class Caching
    {
        public static bool enabled { get; set; } = true;
        public static bool ready { get { return true; } }
        public static bool compressionEnabled { get; set; } = true;
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
        public static int expirationDelay { get; set; } = 150 * 24 * 3600;
        static string Folder { get { return Application.persistentDataPath + "/UnityCache"; } }
        public static long spaceOccupied
        {
            get { return Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length) : 0; }
        }
        internal static string FileFor(string url, string version)
        {
            if (!enabled) return null;
            using (var sha = System.Security.Cryptography.SHA1.Create())
            {
                var h = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(url))).Replace("-", "");
                return Folder + "/" + h + "_" + version;
            }
        }
        public static bool IsVersionCached(string url, int version) { var f = FileFor(url, version.ToString()); return f != null && File.Exists(f); }
        public static bool IsVersionCached(string url, Hash128 hash) { var f = FileFor(url, hash.ToString()); return f != null && File.Exists(f); }
        public static bool MarkAsUsed(string url, int version) { return IsVersionCached(url, version); }
        public static bool CleanCache()
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            return true;
        }
        public static bool ClearCache() { return CleanCache(); }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets { get; internal set; }
    }
    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public sealed class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly Dictionary<string, JsonElement> prefabs = new Dictionary<string, JsonElement>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> built = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> scenes = new List<string>();
        string main;

        public bool isStreamedSceneAssetBundle { get { return scenes.Count > 0; } }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            JsonElement doc;
            try { doc = JsonDocument.Parse(binary).RootElement; }
            catch (Exception) { Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'."); return null; }
            var b = new AssetBundle();
            JsonElement v;
            b.name = doc.TryGetProperty("name", out v) ? v.GetString() : "bundle";
            if (loaded.Any(x => x.name == b.name))
            {
                Debug.LogError("The AssetBundle '" + b.name + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            if (doc.TryGetProperty("prefabs", out v)) foreach (var p in v.EnumerateObject()) b.prefabs[p.Name] = p.Value.Clone();
            if (doc.TryGetProperty("mainAsset", out v)) b.main = v.GetString();
            if (doc.TryGetProperty("scenes", out v))
                foreach (var s in v.EnumerateObject())
                {
                    b.scenes.Add(s.Name);
                    SceneViews.FromBundles[s.Name] = new SceneView { Name = s.Name, Path = "Assets/" + s.Name + ".unity", Origin = b.name + ":" + s.Name, Json = s.Value.Clone() };
                }
            loaded.Add(b);
            return b;
        }
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc) { return LoadFromMemory(binary); }
        public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null; }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            var r = new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) };
            r.Finish();
            return r;
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            r.Finish();
            return r;
        }
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return loaded.ToArray(); }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (var b in loaded.ToArray()) b.Unload(unloadAllObjects); }

        public Object mainAsset { get { return main == null ? (prefabs.Count > 0 ? LoadAsset(prefabs.Keys.First()) : null) : LoadAsset(main); } }

        public string[] GetAllAssetNames() { return prefabs.Keys.Select(k => "assets/" + k.ToLowerInvariant() + ".prefab").ToArray(); }
        public string[] GetAllScenePaths() { return scenes.Select(s => "Assets/" + s + ".unity").ToArray(); }
        public bool Contains(string name) { return Key(name) != null; }

        string Key(string name)
        {
            if (name == null) return null;
            if (prefabs.ContainsKey(name)) return name;
            var file = Path.GetFileNameWithoutExtension(name.Replace('\\', '/'));
            return prefabs.ContainsKey(file) ? file : null;
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type)
        {
            if (destroyed) { Debug.LogError("AssetBundle has been unloaded"); return null; }
            var key = Key(name);
            if (key == null) return null;
            Object o;
            if (!built.TryGetValue(key, out o) || o == null)
                built[key] = o = ViewLoader.BuildPrefab(prefabs[key], name + " in bundle " + this.name);
            if (type == typeof(Object) || type == typeof(GameObject)) return o;
            if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)o).GetComponent(type);
            return null;
        }
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var r = new AssetBundleRequest { asset = LoadAsset(name, type) };
            r.Finish();
            return r;
        }
        public Object[] LoadAllAssets() { return prefabs.Keys.Select(k => LoadAsset(k)).ToArray(); }
        public T[] LoadAllAssets<T>() where T : Object { return prefabs.Keys.Select(k => LoadAsset(k, typeof(T))).OfType<T>().ToArray(); }

        /// <summary>Frees the bundle; with true, the objects loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in built.Values) if (o != null) DestroyImmediate(o);
            foreach (var s in scenes) SceneViews.FromBundles.Remove(s);
            loaded.Remove(this);
            destroyed = true;
        }

        internal static void Reset() { loaded.Clear(); SceneViews.FromBundles.Clear(); }
    }
}

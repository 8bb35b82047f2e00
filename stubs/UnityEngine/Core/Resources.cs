// Stand-in for Unity's Resources: assets are files under the Resources folders copied beside the program —
// <path>.prefab.json (a GameObject view), <path>.png/.jpg (Texture2D or Sprite), <path>.txt/.json/.csv/.bytes/.xml (TextAsset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".txt", ".json", ".csv", ".bytes", ".xml", ".html", ".htm" };
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };

        /// <summary>The folders searched, first match wins: Resources beside the program, then any added.</summary>
        public static readonly List<string> Roots = new List<string> { Path.Combine(AppContext.BaseDirectory, "Resources") };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = path.Replace('\\', '/').TrimStart('/');
            foreach (var root in Roots)
            {
                var file = Path.Combine(root, path);
                var asset = LoadFile(file, path, systemTypeInstance);
                if (asset != null) return asset;
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded synchronously and the request is finished before it is returned,
            // whereas Unity's request completes in a later frame.
            var r = new ResourceRequest { asset = Load(path, type) };
            r.Finish();
            return r;
        }

        static Object LoadFile(string file, string key, Type type)
        {
            bool wantGo = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (wantGo && File.Exists(file + ".prefab.json"))
            {
                var go = (GameObject)Cached("prefab:" + file, () => ViewLoader.BuildPrefab(JsonDocument.Parse(File.ReadAllText(file + ".prefab.json")).RootElement, key + ".prefab.json"));
                if (type == typeof(Object) || type == typeof(GameObject)) return go;
                return go.GetComponent(type);
            }
            if (type == typeof(Object) || typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite))
                foreach (var ext in imageExtensions)
                    if (File.Exists(file + ext))
                    {
                        var tex = (Texture2D)Cached("tex:" + file, () => Texture2D.FromFile(file + ext, Path.GetFileName(key)));
                        if (type == typeof(Sprite)) return Cached("sprite:" + file, () => Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)));
                        return tex;
                    }
            if (type == typeof(Object) || type == typeof(TextAsset))
                foreach (var ext in textExtensions)
                    if (File.Exists(file + ext))
                        return Cached("text:" + file, () => new TextAsset(File.ReadAllBytes(file + ext)) { name = Path.GetFileName(key) });
            return null;
        }

        static Object Cached(string key, Func<Object> make)
        {
            Object o;
            if (cache.TryGetValue(key, out o) && o != null) return o;
            o = make();
            cache[key] = o;
            return o;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type type)
        {
            var result = new List<Object>();
            foreach (var root in Roots)
            {
                var dir = Path.Combine(root, path);
                if (!Directory.Exists(dir)) continue;
                foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
                {
                    var rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                    var name = rel.EndsWith(".prefab.json") ? rel.Substring(0, rel.Length - 12) : Path.ChangeExtension(rel, null);
                    var asset = Load(name, type);
                    if (asset != null && !result.Contains(asset)) result.Add(asset);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Only scene GameObjects and their live components from GameObject.AllObjects are
        /// searched. Unity also returns loaded assets such as textures, materials and meshes, and
        /// those never appear here.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in GameObject.AllObjects)
            {
                if (go is T) list.Add((T)(Object)go);
                foreach (var c in go.components) if (c is T && !c.destroyed) list.Add((T)(Object)c);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Nothing is released from the load cache, which only Reset clears, while Unity frees
        /// assets that nothing references. The operation finishes before it is returned.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
        /// <summary>
        /// Beyond the error for GameObjects and Components, nothing is unloaded, whereas Unity
        /// unloads the given asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload is GameObject || assetToUnload is Component)
                Debug.LogError("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components or AssetBundles");
        }

        internal static void Reset() { cache.Clear(); }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text ?? "")) { }
        internal TextAsset(byte[] data) { this.data = data; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }
}

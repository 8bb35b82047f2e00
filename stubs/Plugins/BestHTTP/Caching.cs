// Stand-in for the BestHTTP plugin's HTTP cache (BestHTTP.Caching): GET answers with validators or a lifetime kept on disk, reused while fresh, revalidated after.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace BestHTTP.Caching
{
    public static class HTTPCacheService
    {
        static readonly object gate = new object();
        static string Folder { get { return Path.Combine(Application.persistentDataPath, "HTTPCache"); } }

        /// <summary>Deletes every cached answer.</summary>
        public static void Clear()
        {
            lock (gate) if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }

        internal sealed class Entry
        {
            public long Status;
            public long StoredTicks;
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            internal byte[] Body;

            string Header(string name) { string v; return Headers.TryGetValue(name, out v) ? v : null; }

            /// <summary>Usable without asking the server: within max-age, or before Expires, and not marked no-cache.</summary>
            internal bool IsFresh
            {
                get
                {
                    var cc = (Header("Cache-Control") ?? "").ToLowerInvariant();
                    if (cc.Contains("no-cache")) return false;
                    var age = DateTime.UtcNow - new DateTime(StoredTicks, DateTimeKind.Utc);
                    long maxAge = MaxAge(cc);
                    if (maxAge >= 0) return age.TotalSeconds < maxAge;
                    DateTime expires;
                    return DateTime.TryParse(Header("Expires"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out expires)
                        && expires > DateTime.UtcNow;
                }
            }

            internal void AddValidators(Dictionary<string, string> headers)
            {
                if (Header("ETag") != null) headers["If-None-Match"] = Header("ETag");
                if (Header("Last-Modified") != null) headers["If-Modified-Since"] = Header("Last-Modified");
            }

            internal WebResult ToResult()
            {
                var r = new WebResult { status = Status, data = Body };
                foreach (var h in Headers) r.headers[h.Key] = h.Value;
                return r;
            }
        }

        static long MaxAge(string cacheControl)
        {
            foreach (var part in cacheControl.Split(','))
            {
                var p = part.Trim();
                long v;
                if (p.StartsWith("max-age=") && long.TryParse(p.Substring(8).Trim('"'), out v)) return v;
            }
            return -1;
        }

        static string PathFor(Uri uri)
        {
            using (var sha = SHA1.Create())
                return Path.Combine(Folder, Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(uri.AbsoluteUri))));
        }

        internal static Entry Load(Uri uri)
        {
            var file = PathFor(uri);
            lock (gate)
            {
                if (!File.Exists(file + ".json") || !File.Exists(file + ".body")) return null;
                try
                {
                    var e = JsonSerializer.Deserialize<Entry>(File.ReadAllText(file + ".json"), new JsonSerializerOptions { IncludeFields = true });
                    var headers = new Dictionary<string, string>(e.Headers, StringComparer.OrdinalIgnoreCase);
                    e.Headers = headers;
                    e.Body = File.ReadAllBytes(file + ".body");
                    return e;
                }
                catch (Exception) { return null; }
            }
        }

        /// <summary>Keeps a 200 answer that says how to reuse it (ETag, Last-Modified, max-age or Expires) and does not forbid it (no-store).</summary>
        internal static void Store(Uri uri, WebResult r)
        {
            var h = new Dictionary<string, string>(r.headers, StringComparer.OrdinalIgnoreCase);
            string cc; h.TryGetValue("Cache-Control", out cc); cc = (cc ?? "").ToLowerInvariant();
            bool reusable = h.ContainsKey("ETag") || h.ContainsKey("Last-Modified") || h.ContainsKey("Expires") || MaxAge(cc) >= 0;
            if (r.status != 200 || cc.Contains("no-store") || !reusable) return;
            Write(uri, new Entry { Status = r.status, StoredTicks = DateTime.UtcNow.Ticks, Headers = h, Body = r.data });
        }

        /// <summary>After a 304: the kept answer is good again, with the validators and lifetime the server sent now.</summary>
        internal static void Refresh(Uri uri, Entry e, WebResult notModified)
        {
            foreach (var name in new[] { "ETag", "Last-Modified", "Cache-Control", "Expires", "Date" })
            {
                string v;
                if (notModified.headers.TryGetValue(name, out v)) e.Headers[name] = v;
            }
            e.StoredTicks = DateTime.UtcNow.Ticks;
            Write(uri, e);
        }

        static void Write(Uri uri, Entry e)
        {
            var file = PathFor(uri);
            lock (gate)
            {
                try
                {
                    Directory.CreateDirectory(Folder);
                    File.WriteAllBytes(file + ".body", e.Body);
                    File.WriteAllText(file + ".json", JsonSerializer.Serialize(e, new JsonSerializerOptions { IncludeFields = true }));
                }
                catch (IOException ex) { Debug.LogWarning("BestHTTP: could not write the cache: " + ex.Message); }
            }
        }
    }
}

// Stand-in for the app's web server (api.example, mall.example, design.example, assets.example, models.example,
// tools.example, updates.example): a proxy-style HTTP server that takes the absolute URL of each request and answers
// by host and path from its in-memory state, seeded from data.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Server
{
    /// <summary>One request: where it went and its fields (query and form), with any uploaded files.</summary>
    public sealed class Req
    {
        public string Host, Path, Method;
        public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public string this[string key] { get { string v; return Fields.TryGetValue(key, out v) ? v : null; } }
        public int Int(string key, int fallback) { int v; return int.TryParse(this[key], out v) ? v : fallback; }
    }

    /// <summary>A reply that is not JSON: bytes with a content type and status.</summary>
    public sealed class Raw
    {
        public byte[] Data; public string ContentType = "application/octet-stream"; public int Status = 200;
    }

    public sealed partial class ServerApp
    {
        WebApplication app;
        readonly Dictionary<string, Func<Req, object>> routes = new Dictionary<string, Func<Req, object>>();
        readonly string dataFile;
        /// <summary>One request at a time changes the state.</summary>
        readonly object gate = new object();
        public State State { get; private set; }
        /// <summary>Every request answered, as "host/path", for tests to see what the app asked.</summary>
        public readonly List<string> Requests = new List<string>();
        /// <summary>"host/path" keys whose connection a test's own call drops, as a network failure with no answer.</summary>
        public readonly HashSet<string> Dropped = new HashSet<string>();

        ServerApp(string dataFile)
        {
            this.dataFile = dataFile;
            State = State.Load(dataFile);
            RegisterAccountRoutes();
            RegisterCatalogueRoutes();
            RegisterMessageRoutes();
            RegisterListRoutes();
            RegisterFavorRoutes();
            RegisterDetailRoutes();
            RegisterFavorListRoutes();
            RegisterDesignRoutes();
            RegisterOrderRoutes();
            RegisterSaveRoutes();
        }

        public static ServerApp Start(int port, string dataFile)
        {
            var server = new ServerApp(dataFile);
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            server.app = builder.Build();
            server.app.Run(server.Handle);
            server.app.StartAsync().GetAwaiter().GetResult();
            return server;
        }

        /// <summary>Back to the seed state, for a new test.</summary>
        public void Reset()
        {
            lock (gate) { State = State.Load(dataFile); }
            lock (Requests) Requests.Clear();
            lock (Dropped) Dropped.Clear();
        }

        public void WaitForShutdown() { app.WaitForShutdownAsync().GetAwaiter().GetResult(); }
        public void Stop() { app.StopAsync().GetAwaiter().GetResult(); }

        void Route(string hostAndPath, Func<Req, object> handler) { routes[hostAndPath.ToLowerInvariant()] = handler; }

        /// <summary>The handler of the longest "prefix/*" route (a whole host is "host/*") that the key lies under, or null.</summary>
        Func<Req, object> PrefixRoute(string key)
        {
            return routes.Where(p => p.Key.EndsWith("/*") && key.StartsWith(p.Key.Substring(0, p.Key.Length - 1)))
                .OrderByDescending(p => p.Key.Length).Select(p => p.Value).FirstOrDefault();
        }

        static string Key(string host, string path)
        {
            while (path.Contains("//")) path = path.Replace("//", "/");
            return (host + path).ToLowerInvariant().TrimEnd('/', ' ');
        }

        async Task Handle(HttpContext ctx)
        {
            var r = new Req { Host = ctx.Request.Host.Host.ToLowerInvariant(), Path = Uri.UnescapeDataString(ctx.Request.Path.Value ?? "/").Trim(), Method = ctx.Request.Method };
            foreach (var q in ctx.Request.Query) r.Fields[q.Key] = q.Value.ToString();
            if (ctx.Request.HasFormContentType)
            {
                var form = await ctx.Request.ReadFormAsync();
                foreach (var f in form) r.Fields[f.Key] = f.Value.ToString();
                foreach (var file in form.Files)
                    using (var ms = new MemoryStream()) { await file.CopyToAsync(ms); r.Files[file.Name] = ms.ToArray(); }
            }
            object reply;
            var key = Key(r.Host, r.Path);
            lock (Dropped) if (Dropped.Contains(key)) { ctx.Abort(); return; }
            lock (gate)
            {
                lock (Requests) Requests.Add(key);
                Func<Req, object> handler;
                if (routes.TryGetValue(key, out handler) || (handler = PrefixRoute(key)) != null) reply = handler(r);
                else if (IsImage(r.Path)) reply = new Raw { Data = Images.Blank, ContentType = "image/png" };
                else reply = new Raw { Data = Encoding.UTF8.GetBytes("no such page: " + key), ContentType = "text/plain", Status = 404 };
            }
            var raw = reply as Raw;
            if (raw == null)
                raw = new Raw { Data = Encoding.UTF8.GetBytes(reply as string ?? JsonSerializer.Serialize(reply, JsonOut)), ContentType = "application/json; charset=utf-8" };
            ctx.Response.StatusCode = raw.Status;
            ctx.Response.ContentType = raw.ContentType;
            await ServeBytes(ctx, raw.Data);
        }

        /// <summary>Sends the body, honouring a Range request with 206 as downloads that resume need.</summary>
        static async Task ServeBytes(HttpContext ctx, byte[] data)
        {
            long start = 0;
            var range = ctx.Request.Headers["Range"].ToString();
            if (range.StartsWith("bytes=") && ctx.Response.StatusCode == 200)
            {
                long.TryParse(range.Substring(6).Split('-')[0], out start);
                start = Math.Min(start, data.Length);
                ctx.Response.StatusCode = 206;
                ctx.Response.Headers["Content-Range"] = "bytes " + start + "-" + (data.Length - 1) + "/" + data.Length;
            }
            ctx.Response.ContentLength = data.Length - start;
            await ctx.Response.Body.WriteAsync(data, (int)start, (int)(data.Length - start));
        }

        static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static bool IsImage(string path)
        {
            var p = path.ToLowerInvariant();
            return p.EndsWith(".png") || p.EndsWith(".jpg") || p.EndsWith(".jpeg") || p.EndsWith(".gif");
        }

        // ---- replies in the app's shapes: code and message as strings ----
        internal static JsonObject Reply(string code, string message, JsonNode data = null)
        {
            var o = new JsonObject { ["code"] = code, ["message"] = message };
            if (data != null) o["data"] = data;
            return o;
        }

        /// <summary>The user a request's user_id and token stand for, or null when they do not match a login.</summary>
        internal JsonObject Authed(Req r)
        {
            var id = r["user_id"];
            var token = r["token"];
            if (id == null || token == null) return null;
            string issued;
            if (!State.Tokens.TryGetValue(id, out issued) || issued != token) return null;
            return State.User(id);
        }

        /// <summary>1009, "invalid access": the lists and pages send the user back to the login page on it.</summary>
        internal static JsonObject NotLoggedIn() { return Reply("1009", "无效访问，请重新登录"); }
    }
}

// Stand-in for the app server's database: the state in memory, seeded from data.json; what requests change stays
// until the server stops.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
    public sealed class State
    {
        public readonly JsonObject Root;
        /// <summary>The token issued at each user's last login, by user id.</summary>
        public readonly Dictionary<string, string> Tokens = new Dictionary<string, string>();
        int nextId = 1000;

        State(JsonObject root) { Root = root; }

        public static State Load(string file) { return new State(JsonNode.Parse(File.ReadAllText(file)).AsObject()); }

        /// <summary>A list of the state ("users", "messages", ...), made empty when the seed has none.</summary>
        public JsonArray List(string name)
        {
            if (!(Root[name] is JsonArray)) Root[name] = new JsonArray();
            return Root[name].AsArray();
        }

        public JsonObject User(string id) { return Find(List("users"), "user_id", id); }

        public static JsonObject Find(JsonArray list, string key, string value)
        {
            return list.OfType<JsonObject>().FirstOrDefault(o => (string)o[key] == value);
        }

        public string NewId() { return (++nextId).ToString(); }

        /// <summary>Items of one page: page counts from 0, page_num items a page.</summary>
        public static JsonArray Page(IEnumerable<JsonNode> items, int page, int pageNum)
        {
            if (pageNum <= 0) pageNum = 20;
            return new JsonArray(items.Skip(Math.Max(0, page) * pageNum).Take(pageNum).Select(i => i.DeepClone()).ToArray());
        }
    }
}

// Stand-in for the iBoxDB embedded database (iBoxDB.LocalServer): keyed tables of records kept as JSON in a file under the DB's path.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace iBoxDB.LocalServer
{
    /// <summary>
    /// A database numbered id in a folder: its tables live in "iBoxDB_&lt;id&gt;.json" there, as
    /// {"table": {"key": record}} (a key of several fields joined by "|"). Every call reads the file and every change rewrites it, so what one DB
    /// object writes another sees, and it survives a restart. Records are serialized with System.Text.Json, fields included.
    /// </summary>
    public class DB
    {
        static string rootPath;
        static readonly object fileLock = new object();
        internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            IncludeFields = true, WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        readonly string folder, file;
        readonly Config config = new Config();

        /// <summary>The folder for databases made without one.</summary>
        public static void Root(string path, object unused) { rootPath = path; }

        public DB(long id, string path)
        {
            folder = path ?? rootPath ?? Directory.GetCurrentDirectory();
            file = Path.Combine(folder, "iBoxDB_" + id + ".json");
        }

        public Config GetConfig() { return config; }

        /// <summary>Asks for the smallest caches; a JSON file has none, so this only hands back the config.</summary>
        public Config MinConfig() { return config; }

        public AutoBox Open()
        {
            Directory.CreateDirectory(folder);
            return new AutoBox(this);
        }

        /// <summary>The tables a database holds and the names of their key fields.</summary>
        public class Config
        {
            internal readonly System.Collections.Generic.Dictionary<string, string[]> keys = new System.Collections.Generic.Dictionary<string, string[]>();

            /// <summary>Declares a table of T records keyed on these fields or properties (in this order).</summary>
            public Config EnsureTable<T>(string tableName, params string[] keyNames)
            {
                if (keyNames == null || keyNames.Length == 0) throw new ArgumentException("iBoxDB: table '" + tableName + "' needs a key");
                keys[tableName] = keyNames;
                return this;
            }
        }

        /// <summary>Reads and writes records of the tables by key.</summary>
        public class AutoBox
        {
            readonly DB db;
            internal AutoBox(DB db) { this.db = db; }

            /// <summary>Adds the record; false when the table already has one with its key.</summary>
            public bool Insert(string tableName, object value) { return db.Write(tableName, value, true); }

            /// <summary>Replaces the record with the same key; false when there is none.</summary>
            public bool Update(string tableName, object value) { return db.Write(tableName, value, false); }

            /// <summary>A fresh copy of the record with this key (one value a key field), or default when there is none.</summary>
            public T SelectKey<T>(string tableName, params object[] key)
            {
                var names = db.KeysOf(tableName);
                if (key == null || key.Length != names.Length) throw new ArgumentException("iBoxDB: table '" + tableName + "' has " + names.Length + " key field(s)");
                string text = KeyText(key.Select(k => JsonSerializer.SerializeToNode(k, k == null ? typeof(object) : k.GetType(), Json)).ToArray());
                lock (fileLock)
                {
                    var table = db.Load()[tableName] as JsonObject;
                    JsonNode row;
                    if (table == null || !table.TryGetPropertyValue(text, out row) || row == null) return default(T);
                    return row.Deserialize<T>(Json);
                }
            }
        }

        string[] KeysOf(string table)
        {
            string[] names;
            if (!config.keys.TryGetValue(table, out names)) throw new ArgumentException("iBoxDB: no table '" + table + "'; declare it with EnsureTable");
            return names;
        }

        static string KeyText(JsonNode[] parts)
        {
            return string.Join("|", parts.Select(p =>
            {
                string text;
                var v = p as JsonValue;
                return v != null && v.TryGetValue(out text) ? text : p == null ? "null" : p.ToJsonString();
            }));
        }

        bool Write(string tableName, object value, bool insert)
        {
            if (value == null) throw new ArgumentNullException("value");
            var names = KeysOf(tableName);
            var row = JsonSerializer.SerializeToNode(value, value.GetType(), Json) as JsonObject;
            if (row == null) throw new ArgumentException("iBoxDB: a record must be an object with fields");
            var parts = names.Select(n =>
            {
                JsonNode v;
                if (!row.TryGetPropertyValue(n, out v)) throw new ArgumentException("iBoxDB: the record has no key field '" + n + "'");
                return v;
            }).ToArray();
            string key = KeyText(parts);
            lock (fileLock)
            {
                var data = Load();
                var table = data[tableName] as JsonObject;
                if (table == null) { table = new JsonObject(); data[tableName] = table; }
                if (table.ContainsKey(key) == insert) return false;
                table[key] = row;
                Directory.CreateDirectory(folder);
                string tmp = file + ".tmp";
                File.WriteAllText(tmp, data.ToJsonString(Json));
                File.Move(tmp, file, true);
                return true;
            }
        }

        JsonObject Load()
        {
            if (!File.Exists(file)) return new JsonObject();
            return JsonNode.Parse(File.ReadAllText(file)) as JsonObject ?? new JsonObject();
        }
    }
}

// Stand-in for Unity's build settings and bundle scenes: where a scene's view comes from.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneView
    {
        public string Name, Path, Origin;
        public int BuildIndex = -1;
        public JsonElement Json;
    }

    internal static class SceneViews
    {
        /// <summary>Scenes of loaded asset bundles, by name.</summary>
        internal static readonly Dictionary<string, SceneView> FromBundles = new Dictionary<string, SceneView>();

        /// <summary>The scenes in Resources/Scenes, Main first then by name: the build settings.</summary>
        static List<string> BuildList()
        {
            var names = new List<string>();
            foreach (var root in Resources.Roots)
            {
                var dir = System.IO.Path.Combine(root, "Scenes");
                if (!Directory.Exists(dir)) continue;
                names.AddRange(Directory.GetFiles(dir, "*.scene.json").Select(f => System.IO.Path.GetFileName(f).Replace(".scene.json", "")));
            }
            // Build indices here come from file names, Main first and then ordinal order; in Unity
            // they follow the order of scenes listed in the build settings.
            return names.Distinct().OrderBy(n => n == "Main" ? "" : n, System.StringComparer.Ordinal).ToList();
        }

        internal static string NameOfIndex(int index)
        {
            var list = BuildList();
            return index >= 0 && index < list.Count ? list[index] : "#" + index;
        }

        internal static SceneView Find(string name)
        {
            SceneView v;
            if (FromBundles.TryGetValue(name, out v)) return v;
            foreach (var root in Resources.Roots)
            {
                var file = System.IO.Path.Combine(root, "Scenes", name + ".scene.json");
                if (!File.Exists(file)) continue;
                return new SceneView
                {
                    Name = name, Path = "Assets/Scenes/" + name + ".unity", Origin = "Scenes/" + name + ".scene.json",
                    BuildIndex = BuildList().IndexOf(name), Json = JsonDocument.Parse(File.ReadAllText(file)).RootElement
                };
            }
            return null;
        }
    }
}

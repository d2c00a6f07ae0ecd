// Stand-in engine internals (UnityEngine): the project settings (version, scene list, layers, layer collisions) read from Resources/ProjectSettings.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Settings from &lt;AppContext.BaseDirectory&gt;/Resources/ProjectSettings.json:
    /// {"version": "...", "scenes": [...], "layers": [... 32 max, index = layer],
    /// "layerCollisionIgnores": [["LayerA", "LayerB"], ...]}.
    /// </summary>
    static class ProjectSettings
    {
        static bool loaded;
        static string version;
        static List<string> scenes, layers;
        static List<string[]> layerCollisionIgnores;

        public static string Version => Get(ref version);

        /// <summary>Scene names in build order (build index = position).</summary>
        public static List<string> Scenes => Get(ref scenes);

        /// <summary>Layer names by layer number ("" for unnamed).</summary>
        public static List<string> Layers => Get(ref layers);

        /// <summary>Pairs of layer names that do not collide (the physics layer matrix).</summary>
        public static List<string[]> LayerCollisionIgnores => Get(ref layerCollisionIgnores);

        static T Get<T>(ref T field)
        {
            if (!loaded)
            {
                Load();
            }
            return field;
        }

        public static void Reload() => loaded = false;

        static void Load()
        {
            loaded = true;
            string path = Path.Combine(Resources.RootDirectory, "ProjectSettings.json");
            JObject json = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
            version = (string)json["version"] ?? "1.0";
            scenes = Strings(json["scenes"]);
            layers = Strings(json["layers"]);
            if (layers.Count == 0)
            {
                layers.AddRange(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" });
            }
            layerCollisionIgnores = json["layerCollisionIgnores"] is JArray pairs ? pairs.ToObject<List<string[]>>() : new List<string[]>();
        }

        static List<string> Strings(JToken token) => token is JArray a ? a.ToObject<List<string>>() : new List<string>();
    }
}

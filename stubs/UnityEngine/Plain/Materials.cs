// Stand-in for the engine's materials and shaders (UnityEngine.Material, MaterialPropertyBlock, Shader): plain holders of named values.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Shader access: only property name ids here.</summary>
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        Shader()
        {
        }

        /// <summary>A stable id per property name.</summary>
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id))
                {
                    id = ids.Count + 1;
                    ids.Add(name, id);
                }
                return id;
            }
        }
    }

    /// <summary>
    /// A material: holds the colors set on it by property name. The table is replaced, never changed
    /// in place, so a copy made by Instantiate keeps its own values.
    /// </summary>
    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        internal Material()
        {
        }

        public void SetColor(string name, Color value)
        {
            var copy = new Dictionary<string, Color>(colors);
            copy[name] = value;
            colors = copy;
        }
    }

    /// <summary>Per-renderer material values, applied with Renderer.SetPropertyBlock.</summary>
    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

        public void SetColor(int nameID, Color value) => colors[nameID] = value;

        internal void CopyTo(Dictionary<int, Color> target)
        {
            target.Clear();
            foreach (KeyValuePair<int, Color> pair in colors)
            {
                target[pair.Key] = pair.Value;
            }
        }
    }

    /// <summary>Sprite art: a blank placeholder named by its resource path.</summary>
    public sealed class Sprite : Object
    {
        internal Sprite()
        {
        }
    }
}

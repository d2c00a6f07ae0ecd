// Stand-in for the engine's layer mask (UnityEngine.LayerMask) over the settings' layer names, and SendMessageOptions.
namespace UnityEngine
{
    /// <summary>A bit mask of layers; layer names come from ProjectSettings.json "layers".</summary>
    public struct LayerMask
    {
        public int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : ProjectSettings.Layers.IndexOf(layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }
}

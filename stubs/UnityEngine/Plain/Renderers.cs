// Stand-in for the engine's renderers (UnityEngine.Renderer, SpriteRenderer, MeshRenderer): plain holders; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of the renderers: holds enabled, sorting layer, material and property block.</summary>
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private string m_SortingLayerName = "Default";
        [SerializeField] private Material m_Material;

        readonly Dictionary<int, Color> blockColors = new Dictionary<int, Color>();

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public string sortingLayerName
        {
            get => m_SortingLayerName;
            set => m_SortingLayerName = value;
        }

        public Material material
        {
            get => m_Material;
            set => m_Material = value;
        }

        /// <summary>World bounds: a point at the transform's position (a plain renderer has no geometry).</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>Keeps a copy of the block's values.</summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.CopyTo(blockColors);
        }
    }

    /// <summary>Draws a sprite: holds sprite, color and size.</summary>
    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Vector2 m_Size = Vector2.zero;

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        /// <summary>World bounds: the drawn size (m_Size, zero unless set: the sprite art has no size here) scaled by the transform, centred on its position.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(m_Size.x * scale.x), Mathf.Abs(m_Size.y * scale.y), 0f));
            }
        }
    }

    /// <summary>Draws a mesh: nothing beyond the renderer here.</summary>
    public class MeshRenderer : Renderer
    {
    }
}

// Stand-in for the engine's UI graphics (UnityEngine.UI Graphic, MaskableGraphic, Text, Image): plain holders of what the code sets.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>Where text sits in its rectangle.</summary>
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }
}

namespace UnityEngine.UI
{
    /// <summary>Base of the drawn UI elements: holds color and material; draws nothing.</summary>
    public class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;

        [NonSerialized] Material defaultMaterial;

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        /// <summary>The material set on this graphic, else a default material of its own.</summary>
        public Material material
        {
            get
            {
                if (m_Material != null)
                {
                    return m_Material;
                }
                if (defaultMaterial == null)
                {
                    defaultMaterial = new Material { name = "Default UI Material" };
                }
                return defaultMaterial;
            }
            set => m_Material = value;
        }
    }

    /// <summary>A graphic that a mask may clip (no clipping here).</summary>
    public class MaskableGraphic : Graphic
    {
    }

    /// <summary>A text label: holds its string, size and alignment.</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }

        public int fontSize
        {
            get => m_FontSize;
            set => m_FontSize = value;
        }

        public TextAnchor alignment
        {
            get => m_Alignment;
            set => m_Alignment = value;
        }
    }

    /// <summary>An image: holds its sprite.</summary>
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }
    }
}

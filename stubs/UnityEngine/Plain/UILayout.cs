// Stand-in for the engine's canvas and UI layout (UnityEngine.Canvas, CanvasGroup; UnityEngine.UI Outline, LayoutRebuilder): plain holders.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>The root of a UI: holds its camera; draws nothing.</summary>
    public class Canvas : Behaviour
    {
        [SerializeField] private Camera m_Camera;

        public Camera worldCamera
        {
            get => m_Camera;
            set => m_Camera = value;
        }

        /// <summary>Would bring every canvas's layout up to date; nothing to do here.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    /// <summary>Group settings for the UI below it: holds alpha and raycast blocking.</summary>
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = Mathf.Clamp01(value);
        }

        public bool blocksRaycasts
        {
            get => m_BlocksRaycasts;
            set => m_BlocksRaycasts = value;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>A text/graphic outline effect: only switched on and off here.</summary>
    public class Outline : UIBehaviour
    {
    }

    /// <summary>Layout rebuilding: there is no layout here.</summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}

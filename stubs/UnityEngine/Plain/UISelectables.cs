// Stand-in for the engine's UI controls (UnityEngine.UI Selectable, SpriteState, Button, Slider, Dropdown): plain holders; events are real.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>The sprites a selectable swaps in per state.</summary>
    [Serializable]
    public struct SpriteState
    {
        [SerializeField] private Sprite m_HighlightedSprite;
        [SerializeField] private Sprite m_PressedSprite;
        [SerializeField] private Sprite m_DisabledSprite;

        public Sprite pressedSprite
        {
            get => m_PressedSprite;
            set => m_PressedSprite = value;
        }
    }

    /// <summary>Base of the UI controls: holds its target graphic and state sprites.</summary>
    public class Selectable : UIBehaviour
    {
        [SerializeField] private SpriteState m_SpriteState;
        [SerializeField] private Graphic m_TargetGraphic;

        public SpriteState spriteState
        {
            get => m_SpriteState;
            set => m_SpriteState = value;
        }

        /// <summary>The target graphic as an Image; if none is set, the Image on the same object.</summary>
        public Image image
        {
            get => m_TargetGraphic != null ? m_TargetGraphic as Image : GetComponent<Image>();
            set => m_TargetGraphic = value;
        }
    }

    /// <summary>A button. Nothing clicks it here: the host calls the click handler itself.</summary>
    public class Button : Selectable
    {
        /// <summary>The click event type.</summary>
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
    }

    /// <summary>A slider: holds a value between its minimum and maximum.</summary>
    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value = 0f;

        /// <summary>The value, clamped to the slider's range.</summary>
        public float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue);
        }

        /// <summary>The value as a fraction 0..1 of the range.</summary>
        public float normalizedValue
        {
            get => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value);
            set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
        }
    }

    /// <summary>A drop-down list: holds its options and the selected index.</summary>
    public class Dropdown : Selectable
    {
        /// <summary>One entry of the list.</summary>
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get => m_Text;
                set => m_Text = value;
            }
        }

        /// <summary>The selection-changed event type (argument: the new index).</summary>
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get => m_Options;
            set => m_Options = value;
        }

        public DropdownEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        /// <summary>The selected index, clamped to the options; a change invokes <see cref="onValueChanged"/>.</summary>
        public int value
        {
            get => m_Value;
            set
            {
                int index = Mathf.Clamp(value, 0, Math.Max(0, m_Options.Count - 1));
                if (index == m_Value)
                {
                    return;
                }
                m_Value = index;
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }

        public void AddOptions(List<string> options)
        {
            foreach (string text in options)
            {
                m_Options.Add(new OptionData(text));
            }
        }

        /// <summary>Would redraw the caption; nothing is drawn here.</summary>
        public void RefreshShownValue()
        {
        }
    }
}

// Stand-in for the engine's Component and Behaviour (UnityEngine.Component, UnityEngine.Behaviour): the parts of a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A part of a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject m_GameObject;
        // Life-cycle state kept by the engine loop.
        internal bool awoken;
        internal bool enabledCalled;
        internal bool started;

        public GameObject gameObject
        {
            get => m_GameObject;
            internal set => m_GameObject = value;
        }

        public Transform transform => m_GameObject?.transform;

        internal override string GetName() => m_GameObject != null ? m_GameObject.name : base.GetName();

        internal override void SetName(string value)
        {
            if (m_GameObject != null)
            {
                m_GameObject.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            m_GameObject.SendMessage(methodName, value, options);

        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, null, options);

        /// <summary>True when the engine treats this component as enabled (Behaviours only can be disabled).</summary>
        internal virtual bool IsEnabledForMessages => true;
    }

    /// <summary>A component that can be enabled and disabled; OnEnable/OnDisable run at once.</summary>
    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (m_GameObject != null && m_GameObject.isLive)
                {
                    Lifecycle.Refresh(this);
                }
            }
        }

        /// <summary>Sets the flag without messages (prefab loading and cloning).</summary>
        internal void SetEnabledSilently(bool value) => m_Enabled = value;

        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;

        internal override bool IsEnabledForMessages => m_Enabled;
    }

    /// <summary>Component look-ups over a hierarchy (also for interface types).</summary>
    static class ComponentSearch
    {
        public static Component First(GameObject root, Type type, bool children, bool includeInactive)
        {
            List<Component> found = Collect(root, type, children, includeInactive, false, true);
            return found.Count > 0 ? found[0] : null;
        }

        public static List<Component> Collect(GameObject root, Type type, bool children, bool includeInactive, bool selfOnly, bool firstOnly = false)
        {
            var result = new List<Component>();
            Walk(root, type, !selfOnly && children, includeInactive || selfOnly, firstOnly, result);
            return result;
        }

        static void Walk(GameObject go, Type type, bool children, bool includeInactive, bool firstOnly, List<Component> result)
        {
            if (!includeInactive && go.isLive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (type.IsInstanceOfType(c))
                {
                    result.Add(c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            if (!children)
            {
                return;
            }
            foreach (Transform child in go.transform.children)
            {
                Walk(child.gameObject, type, true, includeInactive, firstOnly, result);
                if (firstOnly && result.Count > 0)
                {
                    return;
                }
            }
        }

        public static T[] ToArray<T>(List<Component> list)
        {
            var result = new T[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                result[i] = (T)(object)list[i];
            }
            return result;
        }
    }
}

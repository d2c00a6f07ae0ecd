// Stand-in for the engine's GameObject (UnityEngine.GameObject): components, activation, tag, layer, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An object in a scene (or a dormant prefab template): a Transform plus components.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>True for scene objects; false for prefab templates loaded from Resources (they get no messages).</summary>
        internal bool isLive;
        /// <summary>Scene of this object when it is a root.</summary>
        internal int sceneHandle;
        bool m_Active = true;
        Transform m_Transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            Type transformType = typeof(Transform);
            foreach (Type t in components)
            {
                if (typeof(Transform).IsAssignableFrom(t))
                {
                    transformType = t;
                }
            }
            Init(name, transformType, true);
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        GameObject(string name, Type transformType, bool live)
        {
            Init(name, transformType, live);
        }

        /// <summary>Creates a dormant template object (prefab node): not in a scene, no messages.</summary>
        internal static GameObject CreateTemplate(string name, bool rectTransform) =>
            new GameObject(name, rectTransform ? typeof(RectTransform) : typeof(Transform), false);

        void Init(string objectName, Type transformType, bool live)
        {
            name = objectName;
            isLive = live;
            m_Transform = (Transform)Activator.CreateInstance(transformType, true);
            m_Transform.gameObject = this;
            components.Add(m_Transform);
            if (live)
            {
                sceneHandle = SceneManagement.SceneManager.CreationSceneHandle;
                Engine.Objects.Add(this);
                Engine.Components.Add(m_Transform);
            }
        }

        public GameObject gameObject => this;

        public Transform transform => m_Transform;

        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the
        /// assigned tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool CompareTag(string tag) => this.tag == tag;

        public bool activeSelf => m_Active;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.parentTransform)
                {
                    if (!t.gameObject.m_Active)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>Activates or deactivates the object; OnEnable/OnDisable run at once.</summary>
        public void SetActive(bool value)
        {
            if (m_Active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_Active = value;
            if (isLive && !isDestroyed && was != activeInHierarchy)
            {
                Lifecycle.Propagate(this);
            }
        }

        /// <summary>Sets the active flag without messages (prefab loading).</summary>
        internal void SetActiveSilently(bool value) => m_Active = value;

        // ---- Components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a component; on a scene object Awake (and OnEnable when active) run at once.</summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && !typeof(Transform).IsAssignableFrom(t) && GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            Component c = AttachNew(componentType);
            if (isLive)
            {
                Lifecycle.Refresh(c);
            }
            return c;
        }

        /// <summary>Creates and attaches a component without running messages (registered if the object is live).</summary>
        internal Component AttachNew(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                throw new ArgumentException("A Transform cannot be added as a component: " + componentType.Name);
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            Serializer.FillDefaults(c);
            components.Add(c);
            if (isLive)
            {
                Engine.Register(c);
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() => ComponentSearch.ToArray<T>(ComponentSearch.Collect(this, typeof(T), false, false, true));

        public Component[] GetComponents(Type type) => ComponentSearch.Collect(this, type, false, false, true).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            (T)(object)ComponentSearch.First(this, typeof(T), true, includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            ComponentSearch.ToArray<T>(ComponentSearch.Collect(this, typeof(T), true, includeInactive, false));

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_Transform; t != null; t = t.parentTransform)
            {
                if (t.gameObject.activeInHierarchy || !t.gameObject.isLive)
                {
                    Component c = t.gameObject.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        // ---- Messages ----

        /// <summary>Calls the named method (private too, 0 or 1 parameter) on every script of this object; inactive objects get nothing.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (isLive && !activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!c.isDestroyed && Messages.Send(c, methodName, value))
                {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}

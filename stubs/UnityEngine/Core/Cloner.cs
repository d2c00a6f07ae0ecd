// Stand-in engine internals (UnityEngine): Object.Instantiate — deep copies of object trees, scriptable objects and plain engine objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate: a GameObject (or a component's GameObject) is copied with its whole subtree; serialized fields are
    /// deep-copied and references into the copied tree point at the copies; other engine objects (ScriptableObjects,
    /// assets) stay shared. The copy then joins the scene: Awake/OnEnable run where it is active.
    /// </summary>
    static class Cloner
    {
        public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldSpace)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source != null)
            {
                var map = new Dictionary<Object, Object>();
                GameObject root = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        Serializer.CopyFields(c, pair.Value, map);
                        Serializer.FillDefaults(pair.Value);
                        if (c is Behaviour b)
                        {
                            ((Behaviour)pair.Value).SetEnabledSilently(b.enabled);
                        }
                    }
                }
                root.name = source.name + "(Clone)";
                Transform t = root.transform;
                if (parent != null)
                {
                    t.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (parent == null || worldSpace)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
                Lifecycle.GoLive(root);
                return map[original];
            }
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = ScriptableObject.CreateInstance(so.GetType());
                Serializer.CopyFields(so, copy, null);
                Serializer.FillDefaults(copy);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            Object plain = original.CloneShallow();
            plain.name = original.name + "(Clone)";
            return plain;
        }

        /// <summary>Copies the objects and components of a subtree as dormant templates, recording original -> copy.</summary>
        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            Transform st = source.transform;
            GameObject copy = GameObject.CreateTemplate(source.name, st is RectTransform);
            copy.SetActiveSilently(source.activeSelf);
            copy.layer = source.layer;
            copy.tag = source.tag;
            Transform ct = copy.transform;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            if (st is RectTransform sr)
            {
                var cr = (RectTransform)ct;
                cr.pivot = sr.pivot;
                cr.sizeDelta = sr.sizeDelta;
            }
            map[source] = copy;
            map[st] = ct;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.isDestroyed)
                {
                    map[c] = copy.AttachNew(c.GetType());
                }
            }
            foreach (Transform child in st.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(ct, false);
            }
            return copy;
        }
    }
}

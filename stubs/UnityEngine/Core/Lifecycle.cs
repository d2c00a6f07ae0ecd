// Stand-in engine internals (UnityEngine): Awake/OnEnable/Start/OnDisable/OnDestroy as objects are created, (de)activated and destroyed.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keeps each component's messages in step with its object's active state and its enabled flag.</summary>
    static class Lifecycle
    {
        /// <summary>Runs Awake/OnEnable/OnDisable as the component's state requires (idempotent).</summary>
        public static void Refresh(Component c)
        {
            GameObject go = c.gameObject;
            if (c.isDestroyed || go == null || !go.isLive)
            {
                return;
            }
            if (!go.activeInHierarchy)
            {
                if (c.enabledCalled)
                {
                    c.enabledCalled = false;
                    Messages.Send(c, "OnDisable", null);
                }
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Send(c, "Awake", null);
            }
            bool wanted = !c.isDestroyed && go.activeInHierarchy && c.IsEnabledForMessages;
            if (wanted && !c.enabledCalled)
            {
                c.enabledCalled = true;
                Messages.Send(c, "OnEnable", null);
            }
            else if (!wanted && c.enabledCalled)
            {
                c.enabledCalled = false;
                Messages.Send(c, "OnDisable", null);
            }
        }

        /// <summary>Brings a subtree in step after its activeInHierarchy changed; inactive objects lose their coroutines.</summary>
        public static void Propagate(GameObject go)
        {
            if (go.isDestroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Refresh(c);
            }
            if (!go.activeInHierarchy)
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        Coroutines.Stop(mb, co => true);
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Propagate(child.gameObject);
                }
            }
        }

        /// <summary>Makes a template tree (fresh clone) a scene object and runs Awake/OnEnable where active.</summary>
        public static void GoLive(GameObject root)
        {
            var all = new List<GameObject>();
            Collect(root, all);
            foreach (GameObject go in all)
            {
                go.isLive = true;
                Engine.Objects.Add(go);
                foreach (Component c in go.components)
                {
                    Engine.Register(c);
                }
            }
            if (root.transform.parent == null)
            {
                root.sceneHandle = SceneManagement.SceneManager.CreationSceneHandle;
            }
            Propagate(root);
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, into);
            }
        }

        /// <summary>Start for every behaviour that is awake, active and enabled and has not started (also those created by a Start).</summary>
        public static void RunStarts()
        {
            bool progress = true;
            while (progress)
            {
                progress = false;
                Component[] pending = Engine.PendingStart.ToArray();
                Engine.PendingStart.Clear();
                foreach (Component c in pending)
                {
                    if (c.isDestroyed || c.started)
                    {
                        continue;
                    }
                    if (!c.enabledCalled)
                    {
                        Engine.PendingStart.Add(c);
                        continue;
                    }
                    c.started = true;
                    progress = true;
                    Messages.Send(c, "Start", null);
                }
            }
        }

        /// <summary>Calls a per-frame message on every started, active and enabled component.</summary>
        public static void Broadcast(string message)
        {
            List<Component> list = Engine.Components;
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                Component c = list[i];
                if (c.started && c.enabledCalled && !c.isDestroyed)
                {
                    Messages.SendFrameMessage(c, message);
                }
            }
        }

        /// <summary>Sends a one-argument message (OnApplicationPause/Focus) to the components of active objects.</summary>
        public static void BroadcastToActive(string message, object arg)
        {
            foreach (Component c in Engine.Components.ToArray())
            {
                if (!c.isDestroyed && c.awoken && c.gameObject.activeInHierarchy)
                {
                    Messages.Send(c, message, arg);
                }
            }
        }

        /// <summary>Destroys the objects whose Destroy time has come (also those destroyed meanwhile by OnDestroy).</summary>
        public static void ProcessDestroyQueue()
        {
            for (int round = 0; round < 100 && Engine.DestroyQueue.Count > 0; round++)
            {
                var due = new List<Object>();
                Engine.DestroyQueue.RemoveAll(p =>
                {
                    if (p.time <= Time.time || p.target.isDestroyed)
                    {
                        due.Add(p.target);
                        return true;
                    }
                    return false;
                });
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object o in due)
                {
                    DestroyNow(o);
                }
            }
        }

        /// <summary>Destroys at once: OnDisable then OnDestroy through the subtree, then marks everything destroyed.</summary>
        public static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Collect(go, all);
                // A template object is destroyed here without messages and without an error. Unity
                // refuses to destroy an asset unless DestroyImmediate is given
                // allowDestroyingAssets as true.
                if (go.isLive)
                {
                    foreach (GameObject g in all)
                    {
                        foreach (Component c in g.components.ToArray())
                        {
                            if (c.enabledCalled)
                            {
                                c.enabledCalled = false;
                                Messages.Send(c, "OnDisable", null);
                            }
                        }
                    }
                    foreach (GameObject g in all)
                    {
                        foreach (Component c in g.components.ToArray())
                        {
                            if (c.awoken && !c.isDestroyed)
                            {
                                Messages.Send(c, "OnDestroy", null);
                            }
                        }
                    }
                }
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
                foreach (GameObject g in all)
                {
                    g.isDestroyed = true;
                    foreach (Component c in g.components)
                    {
                        MarkDestroyed(c);
                    }
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component comp)
            {
                if (comp.gameObject != null && comp.gameObject.isLive)
                {
                    if (comp.enabledCalled)
                    {
                        comp.enabledCalled = false;
                        Messages.Send(comp, "OnDisable", null);
                    }
                    if (comp.awoken)
                    {
                        Messages.Send(comp, "OnDestroy", null);
                    }
                }
                comp.gameObject?.components.Remove(comp);
                MarkDestroyed(comp);
            }
            else
            {
                obj.isDestroyed = true;
            }
        }

        static void MarkDestroyed(Component c)
        {
            c.isDestroyed = true;
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(mb, co => true);
                Invokes.Cancel(mb, null);
            }
        }
    }
}

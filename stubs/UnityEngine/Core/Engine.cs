// Stand-in engine internals (UnityEngine): the registry of live scene objects and the pending Start/Destroy lists.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Live scene objects and components in creation order (destroyed ones are dropped at the end of each frame).</summary>
    static class Engine
    {
        public struct PendingDestroy
        {
            public Object target;
            public float time;
        }

        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly List<Component> Components = new List<Component>();
        public static readonly List<Component> PendingStart = new List<Component>();
        public static readonly List<PendingDestroy> DestroyQueue = new List<PendingDestroy>();

        /// <summary>Registers a component of a live object: it joins the frame loop and waits for Start.</summary>
        public static void Register(Component c)
        {
            Components.Add(c);
            if (!(c is Transform))
            {
                PendingStart.Add(c);
            }
        }

        public static void Compact()
        {
            Objects.RemoveAll(o => o.isDestroyed);
            Components.RemoveAll(c => c.isDestroyed);
        }

        public static void Clear()
        {
            Objects.Clear();
            Components.Clear();
            PendingStart.Clear();
            DestroyQueue.Clear();
        }
    }
}

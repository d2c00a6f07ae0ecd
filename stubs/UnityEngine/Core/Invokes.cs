// Stand-in engine internals (UnityEngine): the delayed calls behind MonoBehaviour.Invoke.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Delayed calls by method name (private too), run after Update once their scaled time has come.</summary>
    static class Invokes
    {
        sealed class Entry
        {
            public MonoBehaviour owner;
            public string name;
            public float time;
        }

        static readonly List<Entry> entries = new List<Entry>();

        public static void Add(MonoBehaviour owner, string name, float delay) =>
            entries.Add(new Entry { owner = owner, name = name, time = Time.time + delay });

        public static void Cancel(MonoBehaviour owner, string name) =>
            entries.RemoveAll(e => e.owner == (object)owner && (name == null || e.name == name));

        public static void Run()
        {
            foreach (Entry e in entries.ToArray())
            {
                if (e.owner.isDestroyed)
                {
                    entries.Remove(e);
                }
                else if (Time.time >= e.time && entries.Remove(e))
                {
                    Messages.Invoke(e.owner, e.name, null, out bool found);
                    if (!found)
                    {
                        Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
                    }
                }
            }
        }

        public static void Clear() => entries.Clear();
    }
}

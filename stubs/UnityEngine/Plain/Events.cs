// Stand-in for the engine's UnityEngine.Events (UnityEvent, UnityAction): real listener lists, invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>A parameterless callback.</summary>
    public delegate void UnityAction();

    /// <summary>A one-parameter callback.</summary>
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// An event with run-time listeners. Serializable so that a serialized field of this type is an
    /// object of its own; listeners are not serialized (an Instantiate copy starts without them).
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        /// <summary>Calls every listener in the order added (a listener may change the list).</summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    /// <summary>An event whose listeners take one argument.</summary>
    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);

        /// <summary>Calls every listener in the order added (a listener may change the list).</summary>
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

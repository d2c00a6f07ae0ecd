// Stand-in for the engine's state-machine animator (UnityEngine.Animator): keeps the parameters set; no states run.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An animator: a plain holder of its bool parameters. Animation events are sent by the host.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;

        /// <summary>The value last set, else false.</summary>
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }
}

// Stand-in for the engine's script base class (UnityEngine.MonoBehaviour): coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>Base of the game's scripts. Messages (Awake, Start, Update...) are found by name by the engine loop.</summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Starts a coroutine owned by this behaviour; its first step runs at once.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);

        /// <summary>Stops the coroutines started by this name; those started from an IEnumerator (all of them here) go on, as in the engine.</summary>
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.methodName == methodName);

        public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

        /// <summary>Calls the named method (private too) after <paramref name="time"/> seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time);

        public void CancelInvoke() => Invokes.Cancel(this, null);
    }
}

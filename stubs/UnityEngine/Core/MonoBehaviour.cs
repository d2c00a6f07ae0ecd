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

        /// <summary>Starts the named IEnumerator method (private too) as a coroutine that StopCoroutine(string) can stop.</summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            object result = Messages.Invoke(this, methodName, value, out bool found);
            if (!found)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Coroutines.Start(this, result as IEnumerator, methodName);
        }

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);

        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.routine == routine);

        /// <summary>Stops the coroutines started by this name (not those started from an IEnumerator).</summary>
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.methodName == methodName);

        public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

        /// <summary>Calls the named method (private too) after <paramref name="time"/> seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time);

        public void CancelInvoke() => Invokes.Cancel(this, null);

        public void CancelInvoke(string methodName) => Invokes.Cancel(this, methodName);

        public bool IsInvoking() => Invokes.IsInvoking(this, null);

        public bool IsInvoking(string methodName) => Invokes.IsInvoking(this, methodName);
    }
}

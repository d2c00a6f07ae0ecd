// Stand-in engine internals (UnityEngine): the coroutine scheduler behind MonoBehaviour.StartCoroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Runs coroutines. A step resumes: after the next Update for null and unknown values; once scaled time has passed
    /// for WaitForSeconds; at the end of the frame for WaitForEndOfFrame; when done for an AsyncOperation; at once when a
    /// waited Coroutine or nested IEnumerator (including CustomYieldInstruction) ends.
    /// </summary>
    static class Coroutines
    {
        static readonly List<Coroutine> all = new List<Coroutine>();
        static int endOfFramePhase;

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.isDestroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            all.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs the routine until it yields something to wait for, or ends.</summary>
        static void Step(Coroutine co)
        {
            co.running = true;
            try
            {
                StepLoop(co);
            }
            finally
            {
                co.running = false;
            }
        }

        static void StepLoop(Coroutine co)
        {
            while (true)
            {
                bool more;
                try
                {
                    more = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    Finish(co);
                    return;
                }
                object value = co.routine.Current;
                co.waitValue = value;
                co.yieldFrame = Time.frameCount;
                if (value is WaitForSeconds wait)
                {
                    co.waitUntilTime = Time.time + wait.seconds;
                }
                else if (value is WaitForEndOfFrame)
                {
                    co.yieldFrame = endOfFramePhase;
                }
                else if (value is Coroutine other && !other.done)
                {
                    co.waitingFor = other;
                    other.parent = co;
                }
                else if (value is IEnumerator nested)
                {
                    var child = new Coroutine { owner = co.owner, routine = nested, parent = co, nested = true };
                    co.waitingFor = child;
                    all.Add(child);
                    Step(child);
                    if (co.waitingFor == child)
                    {
                        return;
                    }
                    continue;
                }
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            Coroutine parent = co.parent;
            if (parent != null && !parent.done && parent.waitingFor == co)
            {
                parent.waitingFor = null;
                if (!parent.running)
                {
                    Step(parent);
                }
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.waitingFor != null || co.waitValue is WaitForEndOfFrame || Time.frameCount <= co.yieldFrame)
            {
                return false;
            }
            switch (co.waitValue)
            {
                case WaitForSeconds _:
                    return Time.time >= co.waitUntilTime;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    // Any other yielded value resumes after the next Update here, so a
                    // WaitForFixedUpdate is not held for a physics step, unlike Unity, which
                    // resumes it after the next FixedUpdate.
                    return true;
            }
        }

        /// <summary>The coroutine phase of a frame (after Update).</summary>
        public static void RunPhase()
        {
            foreach (Coroutine co in all.ToArray())
            {
                if (!co.done && Ready(co))
                {
                    Step(co);
                }
            }
            all.RemoveAll(c => c.done);
        }

        /// <summary>Resumes the routines that yielded WaitForEndOfFrame before this point.</summary>
        public static void RunEndOfFrame()
        {
            endOfFramePhase++;
            foreach (Coroutine co in all.ToArray())
            {
                if (!co.done && co.waitingFor == null && co.waitValue is WaitForEndOfFrame && co.yieldFrame < endOfFramePhase)
                {
                    Step(co);
                }
            }
        }

        /// <summary>Stops the owner's coroutines that match (and the nested routines they wait for).</summary>
        public static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in all.ToArray())
            {
                if (co.owner == (object)owner && !co.done && match(co))
                {
                    for (Coroutine c = co; c != null && !c.done; c = c.waitingFor != null && c.waitingFor.nested ? c.waitingFor : null)
                    {
                        c.done = true;
                    }
                }
            }
        }

        public static void Clear()
        {
            all.Clear();
            endOfFramePhase = 0;
        }
    }
}

// Stand-in for the engine's math type UnityEngine.Keyframe: one key of an AnimationCurve.
using System;

namespace UnityEngine
{
    /// <summary>A curve key: time, value and the slopes going in and out of it.</summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
    }
}

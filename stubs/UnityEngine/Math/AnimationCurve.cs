// Stand-in for the engine's math type UnityEngine.AnimationCurve: Hermite curves over keyframes.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A curve through keys sorted by time, cubic Hermite between neighbours using their tangents;
    /// before the first key and after the last one it holds the end value. Serialized as
    /// {"m_Curve":[{"time":0,"value":0,"inTangent":0,"outTangent":0}]}.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Curve;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve()
        {
            m_Curve = new Keyframe[0];
        }

        /// <summary>A copy of the keys; setting sorts them by time.</summary>
        public Keyframe[] keys
        {
            get { return (Keyframe[])Curve.Clone(); }
            set
            {
                Keyframe[] copy = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(copy, (l, r) => l.time.CompareTo(r.time));
                m_Curve = copy;
            }
        }

        public int length => Curve.Length;

        public Keyframe this[int index] => Curve[index];

        private Keyframe[] Curve => m_Curve ?? (m_Curve = new Keyframe[0]);

        /// <summary>The curve's value at <paramref name="time"/> (0 for a curve without keys).</summary>
        public float Evaluate(float time)
        {
            Keyframe[] curve = Curve;
            if (curve.Length == 0)
            {
                return 0f;
            }
            if (curve.Length == 1 || time <= curve[0].time)
            {
                return curve[0].value;
            }
            Keyframe last = curve[curve.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }

            int i = 0;
            while (i < curve.Length - 2 && time >= curve[i + 1].time)
            {
                i++;
            }
            Keyframe k0 = curve[i];
            Keyframe k1 = curve[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                // A stepped key holds its value until the next key.
                return k0.value;
            }

            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float m0 = k0.outTangent * dt;
            float m1 = k1.inTangent * dt;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * m0 + h01 * k1.value + h11 * m1;
        }
    }
}

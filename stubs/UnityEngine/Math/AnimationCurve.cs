// Stand-in for UnityEngine (the Unity engine, not available here): AnimationCurve, a keyframed float curve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve()
        {
            preWrapMode = WrapMode.ClampForever;
            postWrapMode = WrapMode.ClampForever;
        }

        public AnimationCurve(params Keyframe[] keys)
            : this()
        {
            this.keys = keys;
        }

        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }

        public Keyframe[] keys
        {
            get
            {
                return m_Keys.ToArray();
            }
            set
            {
                m_Keys.Clear();
                if (value != null)
                {
                    m_Keys.AddRange(value);
                    SortKeys();
                }
            }
        }

        public int length => m_Keys.Count;

        public Keyframe this[int index] => m_Keys[index];

        // Returns the index of the new key, or -1 when a key already sits at that time.
        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < m_Keys.Count && m_Keys[index].time < key.time)
            {
                index++;
            }
            if (index < m_Keys.Count && m_Keys[index].time == key.time)
            {
                return -1;
            }
            m_Keys.Insert(index, key);
            return index;
        }

        private void SortKeys()
        {
            // Stable sort by time.
            Keyframe[] sorted = new Keyframe[m_Keys.Count];
            m_Keys.CopyTo(sorted);
            int[] order = new int[sorted.Length];
            float[] times = new float[sorted.Length];
            for (int i = 0; i < sorted.Length; i++)
            {
                order[i] = i;
                times[i] = sorted[i].time;
            }
            Array.Sort(order, (a, b) => times[a] != times[b] ? times[a].CompareTo(times[b]) : a.CompareTo(b));
            for (int i = 0; i < order.Length; i++)
            {
                m_Keys[i] = sorted[order[i]];
            }
        }

        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0)
            {
                return 0f;
            }
            Keyframe first = m_Keys[0];
            Keyframe last = m_Keys[count - 1];
            if (count == 1)
            {
                return first.value;
            }
            float start = first.time;
            float span = last.time - start;
            if (time < start)
            {
                if (span <= 0f || !Wraps(preWrapMode))
                {
                    return first.value;
                }
                time = WrapTime(time, start, span, preWrapMode);
            }
            else if (time > last.time)
            {
                if (span <= 0f || !Wraps(postWrapMode))
                {
                    return last.value;
                }
                time = WrapTime(time, start, span, postWrapMode);
            }
            int i = 1;
            while (i < count - 1 && m_Keys[i].time < time)
            {
                i++;
            }
            return Interpolate(m_Keys[i - 1], m_Keys[i], time);
        }

        private static bool Wraps(WrapMode mode) => mode == WrapMode.Loop || mode == WrapMode.PingPong;

        private static float WrapTime(float time, float start, float span, WrapMode mode)
        {
            float local = mode == WrapMode.Loop ? Mathf.Repeat(time - start, span) : Mathf.PingPong(time - start, span);
            return start + local;
        }

        // Cubic Hermite segment using the outgoing tangent of a and the incoming tangent of b.
        private static float Interpolate(Keyframe a, Keyframe b, float time)
        {
            float dt = b.time - a.time;
            if (dt <= 0f || time >= b.time)
            {
                return b.value;
            }
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
            {
                return a.value;
            }
            float s = Mathf.Clamp01((time - a.time) / dt);
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, slope),
                new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, 0f),
                new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}

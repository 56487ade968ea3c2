// Stand-in for UnityEngine (the Unity engine, not available here): UnityEngine.Animations ParentConstraint, PositionConstraint, ConstraintSource.
// Plain: an active ParentConstraint moves its transform to the weighted pose of its sources when it is switched on or its
// sources or offsets change, and again in the loop's animation step each frame, so it follows sources that move.
using System;
using System.Collections.Generic;

namespace UnityEngine.Animations
{
    [Serializable]
    public struct ConstraintSource
    {
        public Transform sourceTransform { get; set; }

        public float weight { get; set; }
    }

    public class ParentConstraint : Behaviour
    {
        private static readonly List<ParentConstraint> s_Constraints = new List<ParentConstraint>();

        [SerializeField]
        private List<ConstraintSource> m_Sources = new List<ConstraintSource>();
        [SerializeField]
        private List<Vector3> m_TranslationOffsets = new List<Vector3>();
        [SerializeField]
        private List<Vector3> m_RotationOffsets = new List<Vector3>();
        [SerializeField]
        private bool m_Active;

        public bool constraintActive
        {
            get { return m_Active; }
            set
            {
                m_Active = value;
                Apply();
            }
        }

        public ParentConstraint()
        {
            lock (s_Constraints)
            {
                s_Constraints.Add(this);
            }
        }

        public Vector3 translationAtRest { get; set; }

        public Vector3 rotationAtRest { get; set; }

        public int sourceCount
        {
            get { return m_Sources.Count; }
        }

        public int AddSource(ConstraintSource source)
        {
            m_Sources.Add(source);
            m_TranslationOffsets.Add(Vector3.zero);
            m_RotationOffsets.Add(Vector3.zero);
            Apply();
            return m_Sources.Count - 1;
        }

        public ConstraintSource GetSource(int index)
        {
            return m_Sources[index];
        }

        public void SetSource(int index, ConstraintSource source)
        {
            m_Sources[index] = source;
            Apply();
        }

        public void RemoveSource(int index)
        {
            m_Sources.RemoveAt(index);
            m_TranslationOffsets.RemoveAt(index);
            m_RotationOffsets.RemoveAt(index);
            Apply();
        }

        public void SetRotationOffset(int index, Vector3 value)
        {
            m_RotationOffsets[index] = value;
            Apply();
        }

        // The loop's animation step, once a frame after the animators.
        internal static void ApplyAll()
        {
            ParentConstraint[] constraints;
            lock (s_Constraints)
            {
                s_Constraints.RemoveAll(c => !IsAlive(c));
                constraints = s_Constraints.ToArray();
            }
            foreach (ParentConstraint constraint in constraints)
            {
                if (IsAlive(constraint))
                {
                    constraint.Apply();
                }
            }
        }

        // Each source acts as a parent: its position and rotation carry the offsets; the results are blended by weight.
        private void Apply()
        {
            if (!m_Active || !isActiveAndEnabled)
            {
                return;
            }
            float total = 0f;
            Vector3 position = Vector3.zero;
            Quaternion rotation = Quaternion.identity;
            for (int i = 0; i < m_Sources.Count; i++)
            {
                Transform source = m_Sources[i].sourceTransform;
                float weight = m_Sources[i].weight;
                if (source == null || weight <= 0f)
                {
                    continue;
                }
                total += weight;
                position += (source.position + source.rotation * m_TranslationOffsets[i]) * weight;
                Quaternion r = source.rotation * Quaternion.Euler(m_RotationOffsets[i]);
                rotation = total == weight ? r : Quaternion.Slerp(rotation, r, weight / total);
            }
            if (total <= 0f)
            {
                transform.localPosition = translationAtRest;
                transform.localEulerAngles = rotationAtRest;
                return;
            }
            transform.SetPositionAndRotation(position / total, rotation);
        }
    }

    public class PositionConstraint : Behaviour
    {
    }
}

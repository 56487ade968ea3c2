using UnityEngine;
using UnityEngine.Animations;
namespace SelneRo.Scene
{
    /// <summary>
    /// Holds a ParentConstraint on this object that follows one source transform.
    /// </summary>
    public class EtConstraintAgent : MonoBehaviour
    {
        ParentConstraint constraint;
        private void Awake()
        {
            constraint = gameObject.GetComponent<ParentConstraint>();
            if (constraint == null)
                constraint = gameObject.AddComponent<ParentConstraint>();
        }
        /// <summary>
        /// Replaces the first source, or adds one when there is none; the
        /// first source is only copied as a starting point.
        /// </summary>
        public void OnSetSource(Transform target)
        {
            var source = constraint.sourceCount > 0 ? constraint.GetSource(0) : new ConstraintSource();
            source.sourceTransform = target.transform;
            source.weight = 1;
            if (constraint.sourceCount > 0)
                constraint.SetSource(0, source);
            else
                constraint.AddSource(source);
            constraint.constraintActive = true;
        }

        /// <summary>
        /// Only turns the constraint off; the sources stay in place.
        /// </summary>
        public virtual void Resetx()
        {
            if (constraint)
                constraint.constraintActive = false;
        }
    }
}

/*
 * Pins this object to a stored world position and rotation. LateUpdate writes them every frame,
 * whatever SetStatic was given. SetStatic captures the current pose one frame later and switches
 * any ParentConstraint on this object on or off. Until something sets them, both values stay zero,
 * so the object sits at the world origin with no rotation.
 */
using System.Collections;
using UnityEngine;

namespace PelviZa
{
    public class EntityAvatarPartStatic : MonoBehaviour
    {
        public void SetStatic(bool b)
        {
            StartCoroutine(ActiveParentConstraintCo(!b));
        }

        void Start()
        {

        }
       
        /// <summary>
        /// The first yield waits one frame before capturing the pose. The constraint is set to the
        /// inverse of SetStatic's argument, so SetStatic(true) turns it off.
        /// </summary>
        IEnumerator ActiveParentConstraintCo(bool b)
        {
            yield return null;

            staticPos = gameObject.transform.position;
            staticAngles = gameObject.transform.eulerAngles;

            var pc = gameObject.transform.GetComponent<UnityEngine.Animations.ParentConstraint>();
            if(pc != null)
            {
                pc.constraintActive = b;
            }
            yield return null;
        }

        private Vector3 staticPos = Vector3.zero;
        private Vector3 staticAngles = Vector3.zero;
        public void SetStaticPos(Vector3 pos)
        {
            staticPos = pos;
        }
        public void SetStaticAngles(Vector3 angles)
        {
            staticAngles = angles;
        }
        void LateUpdate()
        {
            gameObject.transform.position = staticPos;
            gameObject.transform.eulerAngles = staticAngles;
        }

        void OnDestroy()
        {
        }
    }
}

/*
 * Moves the entity's local position either with a DOTween tween or with a CurveMotion component.
 * Each start call resets the curve and kills the tween, so only one of them drives the entity.
 * Both write through Motion_OnDoTweenSet, which puts the entity on the floor when Motion_isGround
 * is set and stops all motion when no floor is found. isMotioning is set on start, cleared when
 * the tween completes, and otherwise copied from the curve in Motion_Update.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

namespace PelviZa
{
    public partial class GMEntity : IDisposable, XCullingGroup.ICulling
    {
        public DG.Tweening.Tweener tweener { get; private set; }

        public bool isMotioning { get; private set; }

        public bool Motion_isGround { get; private set; }

        /// <summary>
        /// Fetched on first use, and the position callback is hooked at that time. Motion_Release
        /// nulls the cache, so the next access hooks it again.
        /// </summary>
        public CurveMotion curveMotion
        {
            get
            {
                if (m_CurveMotion == null)
                {
                    m_CurveMotion = gameObject.TryGetComponent<CurveMotion>();
                    m_CurveMotion.onPositionSet= Motion_OnDoTweenSet;
                }
                return m_CurveMotion;
            }
        }

        public void StopAllMotion()
        {
            if (m_CurveMotion!=null)
            {
                m_CurveMotion.Resert();
            }
            if (tweener != null)
            {
                tweener.Kill();
                tweener = null;
            }
        }

        public void Motion_DoTweenPosition(float x, float y, float z, float duration, bool isGround = true, int ease = 6, float delay = 0f)
        {
            Motion_isGround = isGround;
            if (m_CurveMotion != null)
            {
                m_CurveMotion.Resert();
            }
            if (tweener != null)
            {
                tweener.Kill();
                tweener = null;
            }
            this.isMotioning = true;
            tmpVector3.Set(x, y, z);
            // The tween starts from the current local position, because the getter reads it.
            // SetTarget ties the tween to the transform as its DOTween target.
            tweener = DOTween.To(new DOGetter<Vector3>(Motion_OnDoTweenGet), new DOSetter<Vector3>(Motion_OnDoTweenSet), tmpVector3, duration).SetTarget(transform).SetEase((Ease)ease).OnComplete(Motion_OnComplete);
            if (delay > 0f)
            {
                tweener.SetDelay(delay);
            }
        }

        public void Motion_CurvePosition(float x, float y, float z, float duration, int curveId, bool isGround = true, bool useCurveScale = false, int curveType = 0, float mirror = 1f)
        {
            Motion_isGround = isGround;
            if (m_CurveMotion != null)
            {
                m_CurveMotion.Resert();
            }
            if (tweener != null)
            {
                tweener.Kill();
                tweener = null;
            }
            this.isMotioning = true;
            tmpVector3.Set(x, y, z);
            curveMotion.targetPos = tmpVector3;
            curveMotion.totalTime = duration;
            curveMotion.useCurveScale = useCurveScale;
            curveMotion.curveType = (CurveMotion.CurveType)curveType;
            // A single mirror value is applied to all three axes.
            curveMotion.mirror = new Vector3(mirror, mirror, mirror);
            curveMotion.SetSportData(curveId);
            curveMotion.Play();
            curveMotion.enabled = true;
        }

        public void Motion_Curve_FollowTarget(Transform target, float duration, int curveId, bool isGround = true, bool useCurveScale = false, int curveType = 0, float mirror = 1f)
        {
            Motion_isGround = isGround;
            if (m_CurveMotion != null)
            {
                m_CurveMotion.Resert();
            }
            if (tweener != null)
            {
                tweener.Kill();
                tweener = null;
            }
            this.isMotioning = true;
            curveMotion.target = target;
            curveMotion.totalTime = duration;
            curveMotion.useCurveScale = useCurveScale;
            curveMotion.curveType = (CurveMotion.CurveType)curveType;
            curveMotion.mirror = new Vector3(mirror, mirror, mirror);
            curveMotion.SetSportData(curveId);
            curveMotion.Play();
            curveMotion.enabled = true;
        }

        private Vector3 Motion_OnDoTweenGet()
        {
            return transform.localPosition;
        }

        private void Motion_OnDoTweenSet(Vector3 pos)
        {
            Vector3 lastPos = transform.localPosition;
            if (Motion_isGround)
            {
                float y;
                // Probes at the new x and z but the old y. The probe also refreshes
                // m_Move_GroundNormal, which useGroundNormal reads.
                if (PelviZaUtility.GetFloorHeightEx(pos.x, lastPos.y, pos.z, out y, out m_Move_GroundNormal))
                {
                    pos.y = y;
                    transform.localPosition = pos;
                }
                else
                {
                    // With no floor, the position stays as it was and both motions stop. Kill does
                    // not run OnComplete, so Motion_Update clears isMotioning on a later frame.
                    if (tweener != null)
                    {
                        tweener.Kill();
                        tweener = null;
                    }
                    if (m_CurveMotion != null)
                    {
                        m_CurveMotion.Resert();
                    }
                }
            }
            else
            {
                transform.localPosition = pos;
            }
        }

        /// <summary>
        /// The tween has finished, so only the reference is dropped.
        /// </summary>
        private void Motion_OnComplete()
        {
            isMotioning = false;
            if (tweener != null)
            {
                tweener = null;
            }
        }

        /// <summary>
        /// A running DOTween keeps isMotioning set until it completes or is killed; otherwise the
        /// curve component's flag, once it exists, replaces isMotioning every frame.
        /// </summary>
        private void Motion_Update(float deltaTime)
        {
            if (tweener != null)
            {
                return;
            }
            if (m_CurveMotion!=null)
            {
                isMotioning = m_CurveMotion.isMotioning;
                return;
            }
            isMotioning = false;
        }

        /// <summary>
        /// Disables and forgets the curve component, so the next curveMotion access fetches and
        /// hooks it again.
        /// </summary>
        private void Motion_Release()
        {
            isMotioning = false;
            if (tweener != null)
            {
                tweener.Kill();
                tweener = null;
            }
            if (m_CurveMotion != null)
            {
                m_CurveMotion.Resert();
                m_CurveMotion.enabled = false;
                m_CurveMotion = null;
            }
        }
    }
}

/*
 * Rotates a target in response to drags using DOTween. In head mode each drag adds yaw and pitch
 * to an accumulated angle, clamps the pitch and tweens the target to that absolute rotation.
 * Otherwise each drag adds a yaw tween, and OnUpdateAxis can clamp the resulting angle.
 * SetHeadRotate swaps the tuning values in and out when head mode is switched.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace XGUI
{
    /// <summary>
    /// 触摸拖动旋转目标
    /// </summary>
    public class XTouchRotTarget : MonoBehaviour, IDragHandler
    {
        public Transform target;
        public float time = 1;
        public float speed = 1;
        public Ease ease = Ease.OutExpo;
        public bool isHeadRotate;
        /// <summary>
        /// Accumulated absolute Euler angles in head mode; reset to zero by SetHeadRotate.
        /// </summary>
        private Vector3 headRotate = Vector3.zero;
        private Vector3 headAngles;
        public float UpBound = 10;
        public float DownBound = -10;

        public float boundleft= 0;
        public float boundright = 0;

        public bool limitRotate = false;
        public float limitRight = 0;
        public float limitLeft = 0;

        private Ease oldEase;
        private float oldSpeed;
        private float oldTime;

        public void OnDrag(PointerEventData eventData)
        {
            if(null == target)
            {
                return;
            }
            float h = eventData.delta.x;
            float v = eventData.delta.y;
            if (isHeadRotate)
            {
                // Wraps the accumulated yaw back by 360 once it passes ±360, so the value stays
                // bounded across long drags.
                if (headRotate.y < -360)
                {
                    headRotate.y += 360f;
                }
                else if (headRotate.y > 360)
                {
                    headRotate.y -= 360f;
                }
                headAngles = headRotate;
                // Drag deltas are scaled by time, and the Slerp then moves headRotate only part of
                // the way toward the new angles, by speed * Time.deltaTime.
                headAngles.y += h * time;
                headAngles.x += v * time;
                headRotate = Vector3.Slerp(headRotate, headAngles, speed * Time.deltaTime);
                // Pitch stays within DownBound..UpBound, which is -10 to 10 by default.
                headRotate.x = Mathf.Clamp(headRotate.x, DownBound, UpBound);
                Vector3 angles = headRotate;
                target.DOLocalRotate(angles, time, RotateMode.Fast).SetEase(ease);
            }
            else
            {
                // Yaw turns opposite to the horizontal drag: a 5 px drag to the right with speed 1
                // adds -5 degrees.
                Vector3 angles = new Vector3(0, -h * speed, 0);
                target.DOLocalRotate(angles, time, RotateMode.LocalAxisAdd).SetEase(ease).OnUpdate(OnUpdateAxis);
            }
        }

        public void StopRotation()
        {
            if(null != target)
            {
                target.DOKill(false);
                target.localEulerAngles = Vector3.zero;
            }
        }

        void OnUpdateAxis()
        {
            if(null != target)
            {
                Vector3 ea = target.localEulerAngles;
                if (limitRotate)
                {
                    float y = ea.y;
                    // localEulerAngles.y is read in the range 0 to 360. A value between limitLeft
                    // and 180 snaps to limitLeft, for example 45 becomes 30 when limitLeft is 30.
                    // A value above 180 whose distance from 360 exceeds limitRight snaps to 360 -
                    // limitRight, for example 300 becomes 330 when limitRight is 30. The
                    // right-side check applies only when limitRight > 0.
                    if(y > 0 && y > limitLeft && y < 180f)
                    {
                        target.localEulerAngles = new Vector3(0, limitLeft, 0);
                    }
                    else if(limitRight > 0 && y > 180 && (360f - Mathf.Abs(y)) > limitRight)
                    {
                        target.localEulerAngles = new Vector3(0, (360 - limitRight), 0);
                    }
                }
            }
        }

        /// <summary>
        /// Set isHeadRotate before calling this, because it picks the branch. Entering head mode
        /// saves the current ease, speed and time; leaving restores them. The saved fields are 0 or
        /// default until a head-mode call has run.
        /// </summary>
        public void SetHeadRotate(float pUp, float pDown, float pTimes, float pSpeed)
        {
            if (isHeadRotate)
            {
                oldEase = ease;
                oldSpeed = speed;
                oldTime = time;
                UpBound = pUp;
                DownBound = pDown;
                time = pTimes;
                speed = pSpeed;
                ease = Ease.Unset;
                headRotate = Vector3.zero;
            }
            else
            {
                ease = oldEase;
                speed = oldSpeed;
                time = oldTime;
            }
        }
    }
}

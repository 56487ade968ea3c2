/*
 * Swings this object around its Z axis in one of two modes. In Curve mode OnEnable starts an
 * endless DOTween rotation to m_Angle shaped by animCurve. In Code mode Update alternates two
 * phases: PingPong swings for m_SpaceTime seconds, then a hold at zero rotation for m_WaitTime
 * seconds. Reset and ResetRota bring the rotation back to zero, smoothly or at once.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 挂上去 闪动 起来
/// </summary>
namespace XGUI
{
    public class XFlickerTween : MonoBehaviour
    {
        public DealType m_DealType;

        [SerializeField]
        private AnimationCurve animCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(3, 40));
        public float m_Angle = 25;
        public float m_SpaceTime = 1f;
        public float m_WaitTime = 1f;
        public float m_Speed = 500;
        public bool autoPlay = true; 
        private RectTransform m_transform;

        void OnEnable()
        {
            if (m_DealType == DealType.Curve && autoPlay)
                Play();

            // Code mode rotates through this reference, fetched on each enable before the first
            // Update.
            m_transform = gameObject.GetComponent<RectTransform>();
        }


        private float t_Spacetime = 0;
        private float t_WaitTime = 0;

        /// <summary>
        /// Current phase of the Code-mode loop; t_Spacetime and t_WaitTime time the swinging and
        /// resting phases.
        /// </summary>
        private MoveStatu m_MoveStatu = MoveStatu.Runing;
        // Update is called once per frame
        void Update()
        {
            if (m_DealType == DealType.Code && autoPlay)
            {
                PlayEffct();
            }
        }

        private void OnDisable() { transform.DOKill(); }



        /// <summary>
        /// 复位到初始状态 解决问题 溢出问题 重新播放 播完后修正状态
        /// </summary>
        public void ResetRota()
        {
            transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }

        private void OnDestroy()
        {
            transform.DOKill();
        }



        /// <summary>
        /// 复位到设置的初始状态 解决问题 溢出问题 重置播放一次
        /// </summary>
        public void Reset(bool replay)
        {
            transform.DOKill();
            // The 0.2 s tween brings Z to zero, then the completion kills it and restarts the
            // Curve loop when replay is true.
            transform.DORotateZ(0, 0.2f).OnComplete(
                () => { transform.DOKill(); if (replay) { Play(); } }
            );

        }

        /// <summary>
        /// 缓动闪动
        /// </summary>
        public void Play()
        {
            // Restart loops jump back to the start rotation each cycle, so the swing goes one way
            // and repeats without end.
            transform.DORotateZ(m_Angle, m_SpaceTime).SetEase(animCurve).SetLoops(-1, LoopType.Restart);
        }

        /// <summary>
        /// 三角闪动
        /// </summary>
        public void PlayEffct()
        {
            if (m_MoveStatu == MoveStatu.Runing)
            {
                if (t_Spacetime < m_SpaceTime)
                {
                    // Example: m_Angle 25 and m_Speed 500 make PingPong run 0 to 50 and back,
                    // shifted to -25..25, one sweep every 0.1 s. This sets world rotation, not
                    // local.
                    m_transform.rotation = Quaternion.Euler(0f, 0f, Mathf.PingPong(Time.time * m_Speed, m_Angle * 2) - m_Angle);
                    t_Spacetime += Time.deltaTime;
                }
                else
                {
                    t_Spacetime = 0;
                    m_MoveStatu = MoveStatu.Wait;
                }
            }
            else
            {
                if (t_WaitTime < m_WaitTime)
                {
                    m_transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                    t_WaitTime += Time.deltaTime;
                }
                else
                {
                    t_WaitTime = 0;
                    m_MoveStatu = MoveStatu.Runing;
                }
            }
        }

        public enum DealType
        {
            Code,
            Curve
        }

        public enum MoveStatu
        {
            Runing,
            Wait
        }
    }
}

using UnityEngine;

namespace SelneRo.Fight
{
    /// <summary>
    /// Knock-up: the body is thrown up and away, hangs at the top for mStayTime seconds, falls back
    /// to the height it started from and, when it may recover, bounces once before landing. A hit
    /// while airborne (SetHitTime) holds it up again.
    /// </summary>
    public class BeatFlyMotion : BaseMotion
    {
        public float mStayTime;
        public float mHitTime;
        public float mMaxHeight;
        public float mCurrentHeight;
        public bool isHit;
        public bool isDown;

        private float m_StartY;
        private float m_VerticalSpeed;
        private float m_Gravity = 9.8f;
        private float m_DownSpeed;
        private Vector3 m_Horizontal;
        private bool m_CanRecover;
        private bool m_Bounced;
        private ActionX m_OnStart;
        private ActionX m_OnComplete;
        private ActionX m_OnFall;
        private ActionX m_OnStop;

        public BeatFlyMotion(Transform relatedTrans) : base(relatedTrans)
        {
        }

        /// <summary>
        /// Flies for animationTime seconds: stay percent of it hanging at the top, the rest split
        /// evenly between rising to height (plus what upForce adds, in units per second of take-off
        /// speed) and falling. The body travels a random distance between minDis and maxDis along
        /// its back, dir -1 turning it forward.
        /// </summary>
        public void BeatFly(float height = 5, float maxDis = -5, float minDis = 5, float stay = 15, float upForce = 0, int dir = 1, float animationTime = 4)
        {
            Stop();
            float stayTime = animationTime * Mathf.Clamp(stay, 0, 100) / 100f;
            float riseTime = Mathf.Max((animationTime - stayTime) * 0.5f, 0.01f);
            float gravity = 2 * Mathf.Max(height, 0.01f) / (riseTime * riseTime);
            float distance = Random.Range(Mathf.Min(minDis, maxDis), Mathf.Max(minDis, maxDis));
            Vector3 horizontal = Back() * dir * distance / Mathf.Max(animationTime, 0.01f);
            float upSpeed = gravity * riseTime + upForce;
            Launch(upSpeed, horizontal, stayTime, upSpeed * upSpeed / (2 * gravity), gravity, 0, false);
        }

        /// <summary>
        /// Flies by the knock-up record: take-off speed upSpeed at angle degrees above the ground
        /// (along the body's back), gravity, floatTime seconds at the top, the fall starting at
        /// downSpeed, at most maxHeight high, one bounce when canRecover is 1.
        /// </summary>
        public void SetData(CfgBlowyInfo cfgInfo, ActionX onStart, ActionX onComlete = null, ActionX onFall = null, ActionX onStop = null)
        {
            Stop();
            m_OnStart = onStart;
            m_OnComplete = onComlete;
            m_OnFall = onFall;
            m_OnStop = onStop;
            float angle = cfgInfo.angle * Mathf.Deg2Rad;
            float gravity = cfgInfo.gravity > 0 ? cfgInfo.gravity : 9.8f;
            float maxHeight = cfgInfo.maxHeight > 0 ? cfgInfo.maxHeight : float.MaxValue;
            Launch(cfgInfo.upSpeed * Mathf.Sin(angle), Back() * cfgInfo.upSpeed * Mathf.Cos(angle), cfgInfo.floatTime,
                maxHeight, gravity, cfgInfo.downSpeed, cfgInfo.canRecover == 1);
        }

        /// <summary>
        /// Ends the rise or the hang at once and starts the fall.
        /// </summary>
        public void FallNow()
        {
            if (mEnable && !isDown)
            {
                StartFall();
            }
        }

        /// <summary>
        /// A hit in the air: the body hangs where it is for stayTime seconds more, even if it was
        /// already falling.
        /// </summary>
        public void SetHitTime(float stayTime = 1)
        {
            mHitTime = stayTime;
            isHit = true;
            if (mEnable)
            {
                mStayTime = stayTime;
                isDown = false;
                m_VerticalSpeed = 0;
            }
        }

        /// <summary>
        /// Runs on dt alone; the second argument is the frame time that FTMotionsAgent passes.
        /// </summary>
        public override void Update(float dt, float gScale)
        {
            if (!mEnable)
            {
                return;
            }
            Vector3 pos = mTransform.position + m_Horizontal * dt;
            if (isDown)
            {
                m_VerticalSpeed -= m_Gravity * dt;
                mCurrentHeight += m_VerticalSpeed * dt;
            }
            else if (m_VerticalSpeed > 0)
            {
                mCurrentHeight += m_VerticalSpeed * dt;
                m_VerticalSpeed -= m_Gravity * dt;
                if (mCurrentHeight >= mMaxHeight)
                {
                    mCurrentHeight = mMaxHeight;
                    m_VerticalSpeed = 0;
                }
            }
            else
            {
                mStayTime -= dt;
                if (mStayTime <= 0)
                {
                    StartFall();
                }
            }

            bool landed = isDown && mCurrentHeight <= 0;
            if (landed)
            {
                mCurrentHeight = 0;
            }
            pos.y = m_StartY + mCurrentHeight;
            mTransform.position = pos;
            if (!landed)
            {
                return;
            }
            if (m_CanRecover && !m_Bounced)
            {
                m_Bounced = true;
                isDown = false;
                mStayTime = 0;
                m_VerticalSpeed = -m_VerticalSpeed * 0.3f;
                return;
            }
            ActionX complete = m_OnComplete;
            m_OnStop = null;
            Stop();
            if (complete != null)
            {
                complete();
            }
        }

        /// <summary>
        /// Interrupting a flight calls onStop; the body stays where it is.
        /// </summary>
        public override void Stop()
        {
            bool flying = mEnable;
            ActionX stop = m_OnStop;
            base.Stop();
            isDown = false;
            isHit = false;
            m_OnStart = null;
            m_OnComplete = null;
            m_OnFall = null;
            m_OnStop = null;
            if (flying && stop != null)
            {
                stop();
            }
        }

        private Vector3 Back()
        {
            Vector3 back = -mTransform.forward;
            back.y = 0;
            return back.normalized;
        }

        private void Launch(float upSpeed, Vector3 horizontal, float stayTime, float maxHeight, float gravity, float downSpeed, bool canRecover)
        {
            m_StartY = mTransform.position.y;
            mCurrentHeight = 0;
            m_VerticalSpeed = upSpeed;
            m_Horizontal = horizontal;
            mStayTime = stayTime;
            mMaxHeight = maxHeight;
            m_Gravity = gravity;
            m_DownSpeed = downSpeed;
            m_CanRecover = canRecover;
            m_Bounced = false;
            isDown = false;
            isHit = false;
            mEnable = true;
            if (m_OnStart != null)
            {
                m_OnStart();
            }
        }

        private void StartFall()
        {
            isDown = true;
            m_VerticalSpeed = -m_DownSpeed;
            if (m_OnFall != null)
            {
                m_OnFall();
            }
        }
    }
}

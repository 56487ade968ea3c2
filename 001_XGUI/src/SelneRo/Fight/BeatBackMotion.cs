/*
 * Pushes a transform along a direction for a set span of time, as a knock-back. A BeatBack
 * overload stores the direction, the start time and an absolute end time taken from FtTime.time,
 * then enables the motion, and the caller drives Update each frame. With a speed curve, speed is
 * the curve sampled at elapsed time times speedX; without one, speedX changes by accerateX every
 * frame. Either path stops once time reaches delayTime.
 */
using UnityEngine;
using SelneRo.Fight.Util;

namespace SelneRo.Fight
{
    public class BeatBackMotion : BaseMotion
    {
        public Vector3 dir;
        /// <summary>
        /// Absolute end time, FtTime.time plus the requested duration, not a duration itself.
        /// </summary>
        public float delayTime;
        //speedX
        public float speedX;
        public float accerateX;

        private Vector3 dirction = Vector3.zero;
        private float mstartTime;
        protected AnimationCurve backSpeedCurve;

        public BeatBackMotion(Transform trans) : base(trans)
        {
        }

        public override void Update(float deltaTime, float time)
        {
            if (!mEnable)
            {
                return;
            }
            if (backSpeedCurve != null)
            {
                MoveFun2(deltaTime, time);
                return;
            }
            MoveFun1(deltaTime, time);
        }

        private void MoveFun2(float deltaTime, float time)
        {
            float deltaTime2 = time - mstartTime;
            // The curve is sampled by seconds since start; e.g. speedX 3 and a curve value of 0.5
            // give a speed of 1.5 along dir.
            float speedX = backSpeedCurve.Evaluate(deltaTime2) * this.speedX;
            DoMove(deltaTime, speedX);

            if (time >= this.delayTime)
            {
                Stop();
            }
        }

        private void MoveFun1(float deltaTime, float time)
        {
            (speedX) += accerateX * deltaTime;
            DoMove(speedX, deltaTime);

            if (time >= this.delayTime)
            {
                Stop();
            }
        }

        private void DoMove(float spX, float deltaTime)
        {
            // Displacement is dir scaled by the product of speed and frame time, so the order of
            // the two arguments does not change the result.
            Vector3 pos = mTransform.position + dir * deltaTime * spX;
            mTransform.position = pos;
        }

        public void BeatBack(Vector3 dirc, AnimationCurve speedCurve, float delayTimec = 2, float speedc = 1.0f, int canRecover = 1)
        {
            // Stop first clears any running curve before the new setup.
            Stop();
            this.dir = dirc;
            this.speedX = speedc;
            backSpeedCurve = speedCurve;
            mstartTime = FtTime.time;
            delayTime = FtTime.time + delayTimec;
            mEnable = true;
        }

        public void BeatBack(Vector3 dirc, float delayTimec = 1, float speedc = 1.0f, float acceraeX = 0f)
        {
            Stop();
            this.backSpeedCurve = null;
            mstartTime = FtTime.time;
            this.dir = dirc;
            delayTime = FtTime.time + delayTimec;
            this.speedX = speedc;
            this.accerateX = acceraeX;
            mEnable = true;
        }

        public void BeatBack(float dirx, float diry, float dirz, float delayTimec = 1, float speedc = 1.0f, float acceraeX = 0f)
        {
            Stop();
            dirction.x = dirx;
            dirction.y = diry;
            dirction.z = dirz;

            this.backSpeedCurve = null;
            mstartTime = FtTime.time;
            this.dir = dirction;
            delayTime = FtTime.time + delayTimec;
            this.speedX = speedc;
            this.accerateX = acceraeX;
            mEnable = true;
        }

        /// <summary>
        /// 停止动画
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            backSpeedCurve = null;

            this.mEnable = false;
        }
    }
}

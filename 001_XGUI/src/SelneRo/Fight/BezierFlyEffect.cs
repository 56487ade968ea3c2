/*
 * Moves an effect along a sampled Bezier curve toward an end point that is either fixed or follows
 * a target transform. A Set call picks the mode and builds the curve, then UpdateBz runs each
 * frame and steps the object corner by corner until it reaches the last one. While tracking a
 * target it also rebuilds the curve every fifth frame. Each rebuild rescales the progress index so
 * motion keeps its fraction of the path, and ResetMove, also run by Reset, returns the effect to
 * idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelneRo.Fight.Util;
using SelneRo.Mapfting;

namespace SelneRo.Fight
{
    public class BezierFlyEffect : AloneEffect
    {
        private float length;
        /// <summary>
        /// Index of the corner being approached; it is kept as a float but only ever floored,
        /// clamped or stepped by whole units.
        /// </summary>
        private float curIndex;
        private Vector3 dirction;
        List<Vector3> corners = new List<Vector3>();
        public int totalCorners = 30;
        private Vector3 tempPos;

        public float speed;
        public float accelerat;//加速度
        public bool lookAtDir;

        Vector3 startPoint;
        Vector3 endPoint;
        Transform endTans;
        Vector3[] startOffset;
        Vector3[] centerOffset;
        List<Vector3> keyPoints = new List<Vector3>();

        /// <summary>
        /// 0 is idle, 1 tracks endTans, 2 uses a fixed endPoint.
        /// </summary>
        int logicType; //逻辑类型

        public BezierFlyEffect()
        {
            
        }

        protected void PushOffset(Vector3 point, Vector3[] Offset, List<Vector3> list)
        {
            if (Offset != null && Offset.Length > 0)
            {
                for (int i = 0; i < Offset.Length; i++)
                {
                    Vector3 v = Vector3.zero;
                    v.x = point.x + Offset[i].x;
                    v.y = point.y + Offset[i].y;
                    v.z = point.z + Offset[i].z;
                    list.Add(v);
                }
            }
        }

        protected void UpdateBezier()
        {
            keyPoints.Clear();
            // Key points run start, start offsets, mid-path offsets, end; startOffset entries are
            // used as given.
            keyPoints.Add(startPoint);
            if(startOffset!=null)
            {
                foreach(Vector3 v in startOffset)
                {
                    keyPoints.Add(v);
                }
            }

            if(centerOffset!=null)
            {
                // The anchor for centerOffset uses the normalized direction with its height part
                // dropped: start (0,0,0) and end (0,0,10) give (0,0,5), so an offset (0,3,0)
                // becomes a control point at (0,3,5).
                float dis = Vector3.Distance(endPoint, startPoint);
                Vector3 dir =endPoint - startPoint;
                dir.Normalize();
                dir.y = 0;
                Vector3 midP = startPoint + (dir * (dis * 0.5f));
                PushOffset(midP, centerOffset, keyPoints);
            }

            keyPoints.Add(endPoint);
            BezierUtil.Bezier(keyPoints, totalCorners, corners);
            var reder = transfrom.GetComponentInChildren<LineRenderer>();
            // The curve is drawn with a LineRenderer only in the editor when the fight program's
            // showEffectLine flag is on.
            if (Application.isEditor&& MapFtingPro.instance.fightProgram.showEffectLine)
            {
                if (reder == null)
                {
                    reder = transfrom.gameObject.AddComponent<LineRenderer>();
                }
                reder.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                reder.receiveShadows = false;
                reder.startWidth = 0.3f;
                reder.endWidth = 0.1f;
                reder.positionCount = corners.Count;
                reder.SetPositions(corners.ToArray());
            }
            UpdateIndex(corners);
        }

        protected void UpdateIndex(List<Vector3> corners)
        {
            // Progress scales by the ratio of new to old corner count: index 15 of 30, rebuilt
            // with 20 corners, becomes floor(15/30*20) = 10, clamped to the last corner.
            if (curIndex > 0)
            {
                float v = curIndex / length;
                v = corners.Count * v;
                curIndex = Mathf.Floor(v);
                if (curIndex >= corners.Count)
                {
                    curIndex = corners.Count - 1;
                }
            }
            else
            {
                curIndex = 0;
            }
            length = corners.Count;
            tempPos = corners[(int)curIndex];
            dirction = (tempPos - mtransfrom.position);
            dirction.Normalize();
        }

        public void SetBezierOffsetPos(Vector3[] startOff,Vector3[] centerOff)
        {
            startOffset = startOff;
            centerOffset = centerOff;
            curIndex = 0;
            length = 0;
        }

        /// <summary>
        /// Tracking mode: the end follows end's position, refreshed by UpdateBz every fifth frame.
        /// </summary>
        public void SetBezierCorner(Vector3 start, Transform end)
        {
            startPoint = start;
            endTans = end;
            endPoint = end.position;
            logicType = 1;

            UpdateBezier();
        }

        /// <summary>
        /// 目标消失时，由于不再跟踪目标，这里不再受忌目标位置
        /// </summary>
        public void TargetDisappear()
        {
            // endPoint keeps the last tracked position, so the periodic rebuilds still run but aim
            // at where the target was.
            endTans = null;
        }

        public void SetBezierCorner2(Vector3 startPos, Vector3 endPos)
        {

            startPoint = startPos;
            endPoint = endPos;
            logicType = 2;
            UpdateBezier();
        }

        /// <summary>
        /// Switching to mode 2 rebuilds at once; switching to 1 waits for the next tracking frame,
        /// and 0 stops movement.
        /// </summary>
        public void SwithLogin(int logtype)
        {
            if (logicType == logtype) { return; }
            logicType = logtype;
            if(logicType == 2)
            {
                UpdateBezier();
            }
        }

        public bool UpdateBz(float deltaTime , float time)
        {
         
            if (logicType == 0)
            {
                return false;
            }
            //添加轨迹跟踪（5帧）
            if (logicType == 1 && Time.frameCount % 5 == 0)
            {
                if (endTans != null)
                {
                    endPoint = endTans.position;
                }
                UpdateBezier();
            }

            return MoveByBeier(deltaTime, time);
        }


        protected bool MoveByBeier(float deltaTime, float time)
        {
            Vector3 pos = mtransfrom.position;
            speed += accelerat * deltaTime;

            Vector3 temX = pos + dirction * speed * deltaTime;
            float dis = Vector3.Distance(pos, temX);
            float tempDis = Vector3.Distance(pos, tempPos);
            bool bMoveEnd = false;
            // A step that would reach or pass the target corner snaps onto it. With speed 10 and
            // deltaTime 0.1 the step is 1, so a corner 0.6 away is landed on exactly and the spare
            // 0.4 is dropped. A zero heading also counts as arrival.
            if (dis >= tempDis|| dirction == Vector3.zero)
            {
                temX = tempPos;
                curIndex++;
                // After the last corner the target stays on it and the heading becomes zero, so
                // further calls keep returning true in place.
                if (curIndex >= corners.Count)
                {
                    bMoveEnd = true;
                }
                else
                {
                    tempPos = corners[(int)curIndex];
                }
                dirction = (tempPos - temX);
                dirction.Normalize();
            }
            if (lookAtDir)
            {
                if (!bMoveEnd)
                {
                    // Looking at the new position before moving there faces the object along its
                    // travel.
                    mtransfrom.LookAt(temX);
                }
                else
                {
                    mtransfrom.localRotation =Quaternion.identity;
                }
            }
            mtransfrom.position = temX;
            return bMoveEnd;
        }

        public void ResetMove()
        {
            logicType = 0;
            curIndex = 0;
            length = 0;
            corners.Clear();
            endTans = null;
            startOffset = null;
            centerOffset = null;
        }

        public override void Reset()
        {
            base.Reset();
            ResetMove();
        }

    }

}

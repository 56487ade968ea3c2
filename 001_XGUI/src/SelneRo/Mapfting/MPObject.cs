using SelneRo.Fight.Util;
using UnityEngine;

namespace SelneRo.Mapfting
{
    /// <summary>
    /// Base of the Lua-driven scene objects (entities and effects): one GameObject, a per-frame
    /// Update through FightFrameUtil while alive, and the transform calls Lua makes on it.
    /// </summary>
    public class MPObject
    {
        protected GameObject gameObject;
        protected Transform mtransfrom;
        /// <summary>
        /// Id of the FightFrameUtil registration; 0 while Update is not registered.
        /// </summary>
        protected int updateNum;

        protected virtual void Update(float deltaTime, float time)
        {
        }

        public virtual void Live(bool lanuchUpdate = true)
        {
            if (lanuchUpdate && updateNum == 0)
            {
                updateNum = FightFrameUtil.instance.AddEvent(Update);
            }
        }

        public virtual void Dead()
        {
            RemoveFrame();
        }

        protected void RemoveFrame()
        {
            if (updateNum != 0)
            {
                FightFrameUtil.instance.Remove(updateNum);
            }
            updateNum = 0;
        }

        public virtual void Dispose()
        {
            RemoveFrame();
        }

        public float GetPosition(out float y, out float z)
        {
            Vector3 pos = mtransfrom.position;
            y = pos.y;
            z = pos.z;
            return pos.x;
        }

        public void SetPosition(float x, float y, float z, bool isLocal = false)
        {
            if (isLocal)
            {
                mtransfrom.localPosition = new Vector3(x, y, z);
            }
            else
            {
                mtransfrom.position = new Vector3(x, y, z);
            }
        }

        public float GetRotation(out float y, out float z, out float w)
        {
            Quaternion rot = mtransfrom.rotation;
            y = rot.y;
            z = rot.z;
            w = rot.w;
            return rot.x;
        }

        public float EulerAnglesY()
        {
            return mtransfrom.eulerAngles.y;
        }

        public float GetForward(out float y, out float z)
        {
            Vector3 forward = mtransfrom.forward;
            y = forward.y;
            z = forward.z;
            return forward.x;
        }

        public void SetRotation(float x, float y, float z, float w, bool isLocal = false)
        {
            if (isLocal)
            {
                mtransfrom.localRotation = new Quaternion(x, y, z, w);
            }
            else
            {
                mtransfrom.rotation = new Quaternion(x, y, z, w);
            }
        }

        /// <summary>
        /// Turns toward the rotation by speed per second of the fight clock.
        /// </summary>
        public void SlerpRotation(float x, float y, float z, float w, float speed)
        {
            mtransfrom.rotation = Quaternion.Slerp(mtransfrom.rotation, new Quaternion(x, y, z, w), speed * FtTime.deltaTime);
        }

        /// <summary>
        /// With isLocal the point is in the parent's space.
        /// </summary>
        public void LookAt(float x, float y, float z, bool isLocal = true)
        {
            Vector3 point = new Vector3(x, y, z);
            if (isLocal && mtransfrom.parent != null)
            {
                point = mtransfrom.parent.TransformPoint(point);
            }
            mtransfrom.LookAt(point);
        }

        public void LookAtDir(float x, float y, float z)
        {
            Vector3 dir = new Vector3(x, y, z);
            if (dir != Vector3.zero)
            {
                mtransfrom.rotation = Quaternion.LookRotation(dir);
            }
        }

        /// <summary>
        /// Levels the object: it keeps its heading and drops any pitch or roll.
        /// </summary>
        public void LookAtForward()
        {
            Vector3 forward = mtransfrom.forward;
            forward.y = 0;
            if (forward != Vector3.zero)
            {
                mtransfrom.rotation = Quaternion.LookRotation(forward);
            }
        }

        public void SetScale(float x, float y, float z)
        {
            mtransfrom.localScale = new Vector3(x, y, z);
        }

        public void OffSetPos(float x, float y, float z)
        {
            mtransfrom.position += new Vector3(x, y, z);
        }
    }
}

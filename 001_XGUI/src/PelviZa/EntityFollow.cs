/*
 * Moves this object after a bone of an entity's body part, or after the mount part's "fabao" bone
 * when one exists. It eases toward that point with SmoothDamp and can orbit around it.
 * SetFollowTarget must run first, because LateUpdate does nothing until m_Entity, target and
 * targetBone are all set. Clear empties target, which stops LateUpdate again.
 */
using UnityEngine;

namespace PelviZa
{
    public class EntityFollow : MonoBehaviour
    {
        public Transform target;
        public Transform targetBone;
        private Vector3 velocity = Vector3.zero;
        private Vector3 pos = Vector3.zero;

        private Quaternion normal_quat = Quaternion.AngleAxis(1.0f, Vector3.up);
        private Quaternion speed_quat = Quaternion.AngleAxis(2.0f, Vector3.up);
        private Quaternion quat = Quaternion.identity;

        public float distance = 1.0f;
        private GMEntity m_Entity;
        public float mountPosY;
        public float normalY;
        public bool isRota;
        void Start()
        {

        }

        void LateUpdate()
        {
            if(m_Entity == null || target == null || targetBone == null)
            {
                return;
            }

            PosUpdate();
        }

        public void PosUpdate()
        {
            //目标临时点
            Vector3 temp = targetBone.position + Vector3.up * normalY;
            // The mount bone takes priority, with mountPosY as its height offset instead of
            // normalY.
            XAvatarPart ap = m_Entity.Utility_GetPartByType(XAvatarPartType.MOUNT, true);
            if (ap != null && ap.transform != null)
            {
                Transform tar = ap.GetBone("fabao");
                if (tar != null)
                {
                    temp = tar.position + Vector3.up * mountPosY;
                }
            }
            //动作中心点
            Vector3 center_pos = new Vector3(temp.x, temp.y, temp.z);
            //基础距离
            Vector3 v = (pos - center_pos).normalized * distance + center_pos;

            // After these assignments v equals temp, so SmoothDamp below aims at the follow point
            // itself.
            v.x = temp.x; v.y = temp.y; v.z = temp.z;
            //移动趋势
            pos = Vector3.SmoothDamp(pos, v, ref velocity, 0.25f);

            //旋转
            if (isRota)
            {
                // When rotating, pos is put 2 units from the centre and turned about world up by a
                // fixed angle each frame. After SetFollowTarget that angle is 1.5 degrees near the
                // target and 3.8 degrees when farther than 1 unit.
                Vector3 dir = (pos - center_pos).normalized * 2;
                //距离拉近
                if (Vector3.Distance(pos, v) < 1L)
                {
                    pos = normal_quat * dir + center_pos;
                }
                else
                {
                    pos = speed_quat * dir + center_pos;
                }
            }

            transform.position = pos;
        }

        /// <summary>
        /// Looks up the entity by guid and stops early if the entity or its BODY part is missing. A
        /// missing bone falls back to the part's own transform for the start position and rotation.
        /// </summary>
        public void SetFollowTarget(int guid, string boneName = "fabao")
        {
            m_Entity = GMEntityManager.GetEntity(guid);
            if(m_Entity == null)
            {
                return;
            }
            XAvatarPart avatarPart = m_Entity.Utility_GetPartByType(XAvatarPartType.BODY, true);
            if (avatarPart == null || avatarPart.transform == null)
            {
                return;
            }
            target = avatarPart.transform;
            targetBone = avatarPart.GetBone(boneName);

            transform.position = pos = targetBone ? targetBone.position : avatarPart.transform.position;
            quat = targetBone ? targetBone.rotation : avatarPart.transform.rotation;

            // Shifts the internal position 1 unit along z and 2 units down while leaving the
            // transform where it is. The next PosUpdate then eases in from that offset point.
            pos.z += 1.0f;
            pos.y -= 2.0f;

            normal_quat = Quaternion.AngleAxis(1.5f, Vector3.up);
            speed_quat = Quaternion.AngleAxis(3.8f, Vector3.up);
        }

        public void Clear()
        {
            pos = Vector3.zero;
            target = null;
        }

        void OnDestroy()
        {
            Clear();
        }
    }
}

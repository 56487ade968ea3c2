/*
 * Switches between two child objects of this transform, found by name: the source is shown for
 * index 0 and the replacement for index 1. Get returns the component on a transform and adds it if
 * missing. Revert shows the source again, but only where the component already exists.
 * InitRenderName must run before SetRenderActive has any effect.
 */
using UnityEngine;

namespace PelviZa
{
    public class EntityRenderReplace : MonoBehaviour
    {

        /// <summary>
        /// 渲染
        /// </summary>
        public Transform srcTrans;
        public Transform replaceTrans;

        private void Start()
        {

        }

        public static EntityRenderReplace Get(Transform trans)
        {
            if (trans == null)
            {
                return null;
            }
            EntityRenderReplace com = trans.GetComponent<EntityRenderReplace>();
            if (com == null)
            {
                com = trans.AddComponent<EntityRenderReplace>();
            }
            return com;
        }
        public static void Revert(Transform trans)
        {
            if (trans == null)
            {
                return;
            }
            EntityRenderReplace com = trans.GetComponent<EntityRenderReplace>();
            if (com == null)
            {
                return;
            }
            com.SetRenderActive(0);
        }
        public void InitRenderName(string srcName, string replaceName)
        {
            // Transform.Find matches a direct child name or a slash-separated path and returns
            // null when nothing matches.
            srcTrans = transform.Find(srcName);
            replaceTrans = transform.Find(replaceName);
        }
        /// <summary>
        /// Does nothing while either child is unresolved. Any index other than 0 or 1 is ignored.
        /// </summary>
        public void SetRenderActive(int index)
        {
            if (srcTrans == null || replaceTrans == null)
            {
                return;
            }
            if (index == 0)
            {
                srcTrans.SetActive(true);
                replaceTrans.SetActive(false);
                return;
            }
            if (index == 1)
            {
                srcTrans.SetActive(false);
                replaceTrans.SetActive(true);
            }
        }
        private void OnDisable()
        {

        }
        void OnDestroy()
        {

        }
    }
}

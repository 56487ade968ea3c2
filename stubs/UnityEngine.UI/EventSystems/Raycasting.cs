// Stand-in for UnityEngine.UI (Unity's UI package, not available here): RaycastResult and BaseRaycaster, the enabled raycasters
// that EventSystem.RaycastAll asks, and the order it puts their hits in (topmost first).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        private GameObject m_GameObject;

        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingOrder;

        public GameObject gameObject
        {
            get { return m_GameObject; }
            set { m_GameObject = value; }
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        private static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();

        public abstract Camera eventCamera { get; }

        // Raycasters of overlay canvases sort by their canvas order; the others by their camera.
        public virtual int sortOrderPriority
        {
            get { return int.MinValue; }
        }

        // Results compare by depth only when they come from the same root.
        internal virtual Object root
        {
            get { return this; }
        }

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        internal static List<BaseRaycaster> Raycasters
        {
            get
            {
                s_Raycasters.RemoveAll(r => r == null);
                return new List<BaseRaycaster>(s_Raycasters);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Raycasters.Contains(this))
            {
                s_Raycasters.Add(this);
            }
        }

        protected override void OnDisable()
        {
            s_Raycasters.Remove(this);
            base.OnDisable();
        }

        // Higher camera depth first, then the module's sort priority, sorting order, depth (draw order), nearer, and the
        // order the hits came in. Sorting layers are not kept: all are the default layer.
        internal static int Compare(RaycastResult lhs, RaycastResult rhs)
        {
            if (lhs.module != rhs.module)
            {
                Camera lhsCamera = lhs.module.eventCamera;
                Camera rhsCamera = rhs.module.eventCamera;
                if (lhsCamera != null && rhsCamera != null && lhsCamera.depth != rhsCamera.depth)
                {
                    return rhsCamera.depth.CompareTo(lhsCamera.depth);
                }
                if (lhs.module.sortOrderPriority != rhs.module.sortOrderPriority)
                {
                    return rhs.module.sortOrderPriority.CompareTo(lhs.module.sortOrderPriority);
                }
            }
            if (lhs.sortingOrder != rhs.sortingOrder)
            {
                return rhs.sortingOrder.CompareTo(lhs.sortingOrder);
            }
            if (lhs.depth != rhs.depth && lhs.module.root == rhs.module.root)
            {
                return rhs.depth.CompareTo(lhs.depth);
            }
            if (lhs.distance != rhs.distance)
            {
                return lhs.distance.CompareTo(rhs.distance);
            }
            return lhs.index.CompareTo(rhs.index);
        }
    }
}

// Stand-in for UnityEngine.UI (Unity's UI package, not available here): the layout system's interfaces, LayoutElement,
// LayoutUtility and LayoutRebuilder. A rebuild computes the sizes children first, then lets the controllers (fitters first,
// then groups) size and place the children, parents first: horizontally, then vertically, as Unity does.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        float minWidth { get; }

        float preferredWidth { get; }

        float flexibleWidth { get; }

        float minHeight { get; }

        float preferredHeight { get; }

        float flexibleHeight { get; }

        int layoutPriority { get; }

        void CalculateLayoutInputHorizontal();

        void CalculateLayoutInputVertical();
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();

        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController
    {
    }

    public interface ILayoutSelfController : ILayoutController
    {
    }

    public interface ILayoutIgnorer
    {
        bool ignoreLayout { get; }
    }

    // Overrides the sizes the other layout elements on the object report; -1 means no override.
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField]
        private bool m_IgnoreLayout;

        [SerializeField]
        private float m_MinWidth = -1f;

        [SerializeField]
        private float m_MinHeight = -1f;

        [SerializeField]
        private float m_PreferredWidth = -1f;

        [SerializeField]
        private float m_PreferredHeight = -1f;

        [SerializeField]
        private float m_FlexibleWidth = -1f;

        [SerializeField]
        private float m_FlexibleHeight = -1f;

        // True takes the object out of its parent group's layout.
        public virtual bool ignoreLayout
        {
            get { return m_IgnoreLayout; }
            set
            {
                if (m_IgnoreLayout == value)
                {
                    return;
                }
                m_IgnoreLayout = value;
                SetDirty();
            }
        }

        public virtual float minWidth
        {
            get { return m_MinWidth; }
        }

        public virtual float minHeight
        {
            get { return m_MinHeight; }
        }

        public virtual float preferredWidth
        {
            get { return m_PreferredWidth; }
        }

        public virtual float preferredHeight
        {
            get { return m_PreferredHeight; }
        }

        public virtual float flexibleWidth
        {
            get { return m_FlexibleWidth; }
        }

        public virtual float flexibleHeight
        {
            get { return m_FlexibleHeight; }
        }

        public virtual int layoutPriority
        {
            get { return 1; }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
            base.OnDisable();
        }

        private void SetDirty()
        {
            if (IsActive())
            {
                LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
            }
        }
    }

    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis)
        {
            return axis == 0 ? GetLayoutProperty(rect, e => e.minWidth, 0f) : GetLayoutProperty(rect, e => e.minHeight, 0f);
        }

        // Never less than the minimum size.
        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            return axis == 0
                ? Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0f), GetLayoutProperty(rect, e => e.preferredWidth, 0f))
                : Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0f), GetLayoutProperty(rect, e => e.preferredHeight, 0f));
        }

        internal static float GetFlexibleSize(RectTransform rect, int axis)
        {
            return axis == 0 ? GetLayoutProperty(rect, e => e.flexibleWidth, 0f) : GetLayoutProperty(rect, e => e.flexibleHeight, 0f);
        }

        // Among the enabled layout elements on the object, the value of the highest priority (the largest on a tie); a
        // negative value does not count.
        private static float GetLayoutProperty(RectTransform rect, System.Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null)
            {
                return 0f;
            }
            float value = defaultValue;
            int maxPriority = int.MinValue;
            foreach (ILayoutElement element in LayoutRebuilder.Enabled<ILayoutElement>(rect))
            {
                float v = property(element);
                if (v < 0f)
                {
                    continue;
                }
                int priority = element.layoutPriority;
                if (priority > maxPriority || (priority == maxPriority && v > value))
                {
                    value = v;
                    maxPriority = priority;
                }
            }
            return value;
        }
    }

    public class LayoutRebuilder
    {
        private LayoutRebuilder()
        {
        }

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            Rebuild(layoutRoot);
        }

        // Queues a rebuild of the topmost layout group above rect (or of rect, if it has a layout controller).
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null || rect.gameObject == null || rect.gameObject.m_IsAsset)
            {
                return;
            }
            RectTransform root = rect;
            for (RectTransform parent = rect.parent as RectTransform; parent != null; parent = parent.parent as RectTransform)
            {
                if (Enabled<ILayoutGroup>(parent).Count == 0)
                {
                    break;
                }
                root = parent;
            }
            if (root == rect && Enabled<ILayoutController>(rect).Count == 0)
            {
                return;
            }
            CanvasUpdateRegistry.RegisterLayout(root);
        }

        internal static void Rebuild(RectTransform root)
        {
            if (root == null)
            {
                return;
            }
            Calculate(root, e => e.CalculateLayoutInputHorizontal());
            Control(root, c => c.SetLayoutHorizontal());
            Calculate(root, e => e.CalculateLayoutInputVertical());
            Control(root, c => c.SetLayoutVertical());
        }

        // Children before parents, through the objects that take part in layout.
        private static void Calculate(RectTransform rect, System.Action<ILayoutElement> action)
        {
            if (rect == null)
            {
                return;
            }
            List<ILayoutElement> elements = Enabled<ILayoutElement>(rect);
            if (elements.Count == 0 && rect.GetComponent<ILayoutGroup>() == null)
            {
                return;
            }
            for (int i = 0; i < rect.childCount; i++)
            {
                Calculate(rect.GetChild(i) as RectTransform, action);
            }
            foreach (ILayoutElement element in elements)
            {
                action(element);
            }
        }

        // Parents before children; on one object the self-fitting controllers before the groups.
        private static void Control(RectTransform rect, System.Action<ILayoutController> action)
        {
            if (rect == null)
            {
                return;
            }
            List<ILayoutController> controllers = Enabled<ILayoutController>(rect);
            if (controllers.Count == 0)
            {
                return;
            }
            foreach (ILayoutController controller in controllers)
            {
                if (controller is ILayoutSelfController)
                {
                    action(controller);
                }
            }
            foreach (ILayoutController controller in controllers)
            {
                if (!(controller is ILayoutSelfController))
                {
                    action(controller);
                }
            }
            for (int i = 0; i < rect.childCount; i++)
            {
                Control(rect.GetChild(i) as RectTransform, action);
            }
        }

        internal static List<T> Enabled<T>(Component target)
        {
            List<T> list = new List<T>();
            foreach (Component c in target.GetComponents<Component>())
            {
                if (c is T t && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    list.Add(t);
                }
            }
            return list;
        }
    }
}

// Stand-in for UnityEngine.UI (Unity's UI package, not available here): the layout groups and ContentSizeFitter, computed for
// real: the groups size and place their active children (top-left aligned, no padding, Unity's defaults of a new component:
// spacing 0, child size controlled and force-expanded), and a fitter sets its rect to the content's min or preferred size.
// A group is rebuilt when marked dirty and when its active children or its size changed since the last canvas update (which
// stands in for Unity's hierarchy-change callbacks).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        private static readonly List<LayoutGroup> s_Enabled = new List<LayoutGroup>();

        private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        private Vector2 m_TotalMin;
        private Vector2 m_TotalPreferred;
        private Vector2 m_TotalFlexible;
        private string m_LastShape;

        protected RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        // The active children that take part: RectTransforms not marked ignoreLayout.
        protected List<RectTransform> rectChildren
        {
            get { return m_RectChildren; }
        }

        public virtual float minWidth
        {
            get { return m_TotalMin.x; }
        }

        public virtual float preferredWidth
        {
            get { return m_TotalPreferred.x; }
        }

        public virtual float flexibleWidth
        {
            get { return m_TotalFlexible.x; }
        }

        public virtual float minHeight
        {
            get { return m_TotalMin.y; }
        }

        public virtual float preferredHeight
        {
            get { return m_TotalPreferred.y; }
        }

        public virtual float flexibleHeight
        {
            get { return m_TotalFlexible.y; }
        }

        public virtual int layoutPriority
        {
            get { return 0; }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            for (int i = 0; i < rectTransform.childCount; i++)
            {
                RectTransform child = rectTransform.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeInHierarchy)
                {
                    continue;
                }
                bool ignored = false;
                foreach (ILayoutIgnorer ignorer in LayoutRebuilder.Enabled<ILayoutIgnorer>(child))
                {
                    ignored |= ignorer.ignoreLayout;
                }
                if (!ignored)
                {
                    m_RectChildren.Add(child);
                }
            }
        }

        public abstract void CalculateLayoutInputVertical();

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMin[axis] = totalMin;
            m_TotalPreferred[axis] = totalPreferred;
            m_TotalFlexible[axis] = totalFlexible;
        }

        // Anchors the child to the parent's left (axis 0) or top (axis 1) edge, inset by pos, with the given size.
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
            {
                return;
            }
            float anchor = axis == 0 ? 0f : 1f;
            Vector2 anchorMin = rect.anchorMin;
            Vector2 anchorMax = rect.anchorMax;
            anchorMin[axis] = anchor;
            anchorMax[axis] = anchor;
            rect.anchorMin = anchorMin;
            rect.anchorMax = anchorMax;
            Vector2 sizeDelta = rect.sizeDelta;
            sizeDelta[axis] = size;
            rect.sizeDelta = sizeDelta;
            Vector2 position = rect.anchoredPosition;
            position[axis] = axis == 0 ? pos + size * rect.pivot[axis] : -pos - size * (1f - rect.pivot[axis]);
            rect.anchoredPosition = position;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Enabled.Add(this);
            SetDirty();
        }

        protected override void OnDisable()
        {
            s_Enabled.Remove(this);
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected void SetDirty()
        {
            if (IsActive())
            {
                LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            }
        }

        // Marks dirty the enabled groups whose size or active children changed since the last look.
        internal static void MarkChangedGroups()
        {
            s_Enabled.RemoveAll(g => g == null);
            foreach (LayoutGroup group in s_Enabled.ToArray())
            {
                string shape = group.Shape();
                if (shape != group.m_LastShape)
                {
                    group.m_LastShape = shape;
                    group.SetDirty();
                }
            }
        }

        private string Shape()
        {
            RectTransform rt = rectTransform;
            System.Text.StringBuilder shape = new System.Text.StringBuilder();
            shape.Append(rt.rect.width).Append('x').Append(rt.rect.height);
            for (int i = 0; i < rt.childCount; i++)
            {
                Transform child = rt.GetChild(i);
                if (child.gameObject.activeInHierarchy)
                {
                    shape.Append(',').Append(child.GetInstanceID());
                }
            }
            return shape.ToString();
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField]
        protected float m_Spacing;

        [SerializeField]
        protected bool m_ChildForceExpandWidth = true;

        [SerializeField]
        protected bool m_ChildForceExpandHeight = true;

        [SerializeField]
        protected bool m_ChildControlWidth = true;

        [SerializeField]
        protected bool m_ChildControlHeight = true;

        // Sums the children along the group's axis, takes the largest across it.
        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            bool forceExpand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            float totalMin = 0f;
            float totalPreferred = 0f;
            float totalFlexible = 0f;
            foreach (RectTransform child in rectChildren)
            {
                GetChildSizes(child, axis, controlSize, forceExpand, out float min, out float preferred, out float flexible);
                if (alongOtherAxis)
                {
                    totalMin = Mathf.Max(min, totalMin);
                    totalPreferred = Mathf.Max(preferred, totalPreferred);
                    totalFlexible = Mathf.Max(flexible, totalFlexible);
                }
                else
                {
                    totalMin += min + m_Spacing;
                    totalPreferred += preferred + m_Spacing;
                    totalFlexible += flexible;
                }
            }
            if (!alongOtherAxis && rectChildren.Count > 0)
            {
                totalMin -= m_Spacing;
                totalPreferred -= m_Spacing;
            }
            totalPreferred = Mathf.Max(totalMin, totalPreferred);
            SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
        }

        // Across the axis each child fills the group (within its min and preferred or flexible size); along it the children
        // follow each other, shrunk between min and preferred when space is short and grown by their flexible share when
        // there is more.
        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            float size = rectTransform.rect.size[axis];
            bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            bool forceExpand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            if (alongOtherAxis)
            {
                foreach (RectTransform child in rectChildren)
                {
                    GetChildSizes(child, axis, controlSize, forceExpand, out float min, out float preferred, out float flexible);
                    float required = Mathf.Clamp(size, min, flexible > 0f ? size : preferred);
                    SetChildAlongAxis(child, axis, 0f, controlSize ? required : child.sizeDelta[axis]);
                }
                return;
            }
            float pos = 0f;
            float flexibleMultiplier = 0f;
            float totalMin = axis == 0 ? minWidth : minHeight;
            float totalPreferred = axis == 0 ? preferredWidth : preferredHeight;
            float totalFlexible = axis == 0 ? flexibleWidth : flexibleHeight;
            float surplus = size - totalPreferred;
            if (surplus > 0f && totalFlexible > 0f)
            {
                flexibleMultiplier = surplus / totalFlexible;
            }
            float minMaxLerp = 0f;
            if (totalMin != totalPreferred)
            {
                minMaxLerp = Mathf.Clamp01((size - totalMin) / (totalPreferred - totalMin));
            }
            foreach (RectTransform child in rectChildren)
            {
                GetChildSizes(child, axis, controlSize, forceExpand, out float min, out float preferred, out float flexible);
                float childSize = Mathf.Lerp(min, preferred, minMaxLerp) + flexible * flexibleMultiplier;
                SetChildAlongAxis(child, axis, pos, controlSize ? childSize : child.sizeDelta[axis]);
                pos += childSize + m_Spacing;
            }
        }

        private static void GetChildSizes(RectTransform child, int axis, bool controlSize, bool forceExpand, out float min, out float preferred, out float flexible)
        {
            if (controlSize)
            {
                min = LayoutUtility.GetMinSize(child, axis);
                preferred = LayoutUtility.GetPreferredSize(child, axis);
                flexible = LayoutUtility.GetFlexibleSize(child, axis);
            }
            else
            {
                min = child.sizeDelta[axis];
                preferred = min;
                flexible = 0f;
            }
            if (forceExpand)
            {
                flexible = Mathf.Max(flexible, 1f);
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, false);
        }

        public override void CalculateLayoutInputVertical()
        {
            CalcAlongAxis(1, false);
        }

        public override void SetLayoutHorizontal()
        {
            SetChildrenAlongAxis(0, false);
        }

        public override void SetLayoutVertical()
        {
            SetChildrenAlongAxis(1, false);
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, true);
        }

        public override void CalculateLayoutInputVertical()
        {
            CalcAlongAxis(1, true);
        }

        public override void SetLayoutHorizontal()
        {
            SetChildrenAlongAxis(0, true);
        }

        public override void SetLayoutVertical()
        {
            SetChildrenAlongAxis(1, true);
        }
    }

    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode
        {
            Unconstrained = 0,
            MinSize = 1,
            PreferredSize = 2
        }

        [SerializeField]
        private FitMode m_HorizontalFit = FitMode.Unconstrained;

        [SerializeField]
        private FitMode m_VerticalFit = FitMode.Unconstrained;

        public FitMode horizontalFit
        {
            get { return m_HorizontalFit; }
            set
            {
                m_HorizontalFit = value;
                SetDirty();
            }
        }

        public FitMode verticalFit
        {
            get { return m_VerticalFit; }
            set
            {
                m_VerticalFit = value;
                SetDirty();
            }
        }

        public virtual void SetLayoutHorizontal()
        {
            Fit(0);
        }

        public virtual void SetLayoutVertical()
        {
            Fit(1);
        }

        private void Fit(int axis)
        {
            FitMode fit = axis == 0 ? m_HorizontalFit : m_VerticalFit;
            RectTransform rt = transform as RectTransform;
            if (fit == FitMode.Unconstrained || rt == null)
            {
                return;
            }
            float size = fit == FitMode.MinSize ? LayoutUtility.GetMinSize(rt, axis) : LayoutUtility.GetPreferredSize(rt, axis);
            rt.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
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
}

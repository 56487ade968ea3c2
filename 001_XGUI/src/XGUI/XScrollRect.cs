using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace XGUI
{
    /// <summary>
    /// ScrollRect that can glide its content to a position. Positions are the content's
    /// anchoredPosition (a vertical list passes +y for the distance scrolled down, a horizontal one
    /// -x); unless the movement is Unrestricted the target is kept inside the scrollable range.
    /// A drag stops the glide.
    /// </summary>
    public class XScrollRect : ScrollRect
    {
        private bool m_Scrolling;
        private Vector2 m_ScrollTarget;
        private Vector2 m_ScrollVelocity;
        private float m_SmoothTime;

        public bool isScrolling
        {
            get { return m_Scrolling; }
        }

        /// <summary>
        /// A smoothTime of 0 or less moves the content at once; otherwise it is damped towards the
        /// target in LateUpdate, in unscaled time.
        /// </summary>
        public void ScrollToPosition(Vector2 target, float smoothTime)
        {
            if (content == null)
            {
                return;
            }
            StopMovement();
            m_ScrollTarget = ClampTarget(target);
            if (smoothTime <= 0f)
            {
                m_Scrolling = false;
                SetContentAnchoredPosition(m_ScrollTarget);
                return;
            }
            m_SmoothTime = smoothTime;
            m_ScrollVelocity = Vector2.zero;
            m_Scrolling = true;
        }

        public void ScrollToTop(float smoothTime)
        {
            ScrollToEnd(true, smoothTime);
        }

        public void ScrollToBottom(float smoothTime)
        {
            ScrollToEnd(false, smoothTime);
        }

        public void StopScroll()
        {
            m_Scrolling = false;
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            m_Scrolling = false;
            base.OnBeginDrag(eventData);
        }

        protected override void LateUpdate()
        {
            if (m_Scrolling && content != null)
            {
                Vector2 current = content.anchoredPosition;
                Vector2 next = Vector2.SmoothDamp(current, m_ScrollTarget, ref m_ScrollVelocity, m_SmoothTime, float.PositiveInfinity, Time.unscaledDeltaTime);
                if ((next - m_ScrollTarget).magnitude < 0.1f)
                {
                    next = m_ScrollTarget;
                    m_Scrolling = false;
                }
                velocity = Vector2.zero;
                SetContentAnchoredPosition(next);
            }
            base.LateUpdate();
        }

        protected override void OnDisable()
        {
            m_Scrolling = false;
            base.OnDisable();
        }

        // The vertical end (top or bottom) of the content brought to the same end of the view.
        private void ScrollToEnd(bool top, float smoothTime)
        {
            if (content == null)
            {
                return;
            }
            UpdateBounds();
            float shift = top ? m_ViewBounds.max.y - m_ContentBounds.max.y : m_ViewBounds.min.y - m_ContentBounds.min.y;
            ScrollToPosition(content.anchoredPosition + new Vector2(0f, shift), smoothTime);
        }

        private Vector2 ClampTarget(Vector2 target)
        {
            Vector2 current = content.anchoredPosition;
            if (!horizontal)
            {
                target.x = current.x;
            }
            if (!vertical)
            {
                target.y = current.y;
            }
            if (movementType == MovementType.Unrestricted)
            {
                return target;
            }
            UpdateBounds();
            Vector2 delta = target - current;
            Vector2 min = (Vector2)m_ContentBounds.min + delta;
            Vector2 max = (Vector2)m_ContentBounds.max + delta;
            Vector2 viewMin = m_ViewBounds.min;
            Vector2 viewMax = m_ViewBounds.max;
            if (min.x > viewMin.x)
            {
                target.x += viewMin.x - min.x;
            }
            else if (max.x < viewMax.x)
            {
                target.x += viewMax.x - max.x;
            }
            if (max.y < viewMax.y)
            {
                target.y += viewMax.y - max.y;
            }
            else if (min.y > viewMin.y)
            {
                target.y += viewMin.y - min.y;
            }
            return target;
        }
    }
}

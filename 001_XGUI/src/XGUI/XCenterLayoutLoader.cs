/*
 * Lays out rendered list items in a grid from the top-left, filling each row left to right before
 * moving down, and centers a partial last row. RecalculateView recycles the previous items,
 * creates new ones, positions them, then raises onLayoutCompleteLua, logging any listener
 * exception instead of letting it escape. Setting columnCount to a new value calls ForceRefresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using XGUI;
using UnityEngine.Events;

namespace XGUI
{
    public class XCenterLayoutLoader : XLayoutLoader
    {
        private Vector2 m_ItemSize = Vector2.zero;

        UnityEvent m_OnLayoutCompleteLua = new UnityEvent();

        [SerializeField]
        private int m_columnCount = 5;
        LayoutItemRenderer render = null;

        /// <summary>
        /// Total grid height, ceil(itemCount / columnCount) × item height. It is only updated when
        /// the item height is non-zero.
        /// </summary>
        private float m_contentHeight;
        public float contentHeight
        {
            get
            {
                return m_contentHeight;
            }
        }

        public UnityEvent onLayoutCompleteLua
        {
            get { return m_OnLayoutCompleteLua; }
        }
        public int columnCount
        {
            get
            {
                return m_columnCount;
            }
            set
            {
                if (m_columnCount != value)
                {
                    m_columnCount = value;
                    ForceRefresh();
                }
            }
        }
        protected override void RecalculateView()
        {
            Recycle();

            // With no data or no template, the view stays empty after recycling and the completion
            // event is not raised.
            if (m_DataCount < 1 || m_Template == null)
                return;

            CreateItemRenderer();
            SetItemLocation();

            try
            {
                onLayoutCompleteLua.Invoke();
            }
            catch (System.Exception exception)
            {
                XLogger.ERROR(exception.ToString());
            }
        }

        void SetItemLocation()
        {
            RectTransform contentRT = content != null ? content : GetComponent<RectTransform>();

            CalculateItemSize();


            if (m_ItemSize.y != 0f)
            {
                Rect rect = contentRT.rect;
                // For 12 items in 5 columns this gives 3 rows, so the height is 3 × item height.
                rect.height = Mathf.CeilToInt((float)m_DataCount / (float)m_columnCount) * m_ItemSize.y;
                m_contentHeight = rect.height;
            }

            // Number of items in a partial last row; 0 means the last row is full. columnCount
            // must be non-zero, because the integer remainder throws on 0.
            int lineCount = m_DataCount % m_columnCount;
            // Half of the empty slots, in item widths. For 12 items in 5 columns: 2 items in the
            // last row, so (5 - 2) / 2 = 1.5.
            float offsetx = lineCount == 0 ? 0 : (m_columnCount - lineCount) / 2.0f;

            for (int i = 0; i < m_DataCount; i++)
            {
                RectTransform item = listItems[i].gameObject.GetComponent<RectTransform>();
                item.anchorMin = new Vector2(0f, 1f);
                item.anchorMax = new Vector2(0f, 1f);
                item.anchoredPosition = new Vector2(0f, 0f);
                int row = Mathf.FloorToInt((float)(i / m_columnCount));
                int col = i % m_columnCount;
                // True only for the last lineCount items, which are shifted right by offsetx item
                // widths so the partial row sits centered.
                if (m_DataCount - i <= lineCount)
                {
                    item.localPosition = new Vector3(col * m_ItemSize.x + offsetx * m_ItemSize.x, -row * m_ItemSize.y, 0);
                }
                else
                {
                    item.localPosition = new Vector3(col * m_ItemSize.x, -row * m_ItemSize.y, 0);
                }
            }
        }
        void CalculateItemSize()
        {
            if (m_Template != null)
            {
                Vector2 rectSize = m_Template.GetComponent<RectTransform>().rect.size;
                // A non-positive template dimension keeps the previously measured value for that
                // axis.
                m_ItemSize.Set(rectSize.x > 0 ? rectSize.x : m_ItemSize.x, rectSize.y > 0 ? rectSize.y : m_ItemSize.y);
            }
        }
    }

}

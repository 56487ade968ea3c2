/*
 * Implements a single-column virtualized list inside an XScrollRect. ForceRefresh measures all
 * totalCount rows with one hidden measuring renderer that Lua fills per row through
 * onRefreshRendererLua. It stores each row's size and stacked position in ItemRects and sets a
 * dirty flag. On the next Update, OnVisualization tests each row against the viewport. A row that
 * enters the view takes a pooled renderer or a new template clone and raises onUpdateRendererLua;
 * a row that leaves returns its renderer and raises onRecycleRendererLua. Scrolling only sets the
 * dirty flag again. Init must run before ForceRefresh, because measuring uses the renderer Init
 * creates. Lua identifies renderers by GameObject instance ID.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Events;
using UnityEngine.UI;
namespace XGUI
{
    //布局

    [SerializeField]
    public class ItemRect
    {
        /// <summary>
        /// One ItemRect exists per row. pos is in content space, with y growing negative downwards,
        /// and render holds the pooled renderer while visible is true.
        /// </summary>
        public Vector2 size;//大小
        public Vector2 pos;//位置
        public bool visible = false;
        public int index;
        public FlexItemRenderer render = null;
    }




    /// <summary>
    /// Wraps a list GameObject with its RectTransform and instance ID; the ID is the handle passed
    /// to Lua callbacks.
    /// </summary>
    public class FlexItemRenderer
    {
        private int m_Index;//真正的数据存储
        private int m_InstanceID;//gameobject实例id
        private GameObject m_GameObject;
        private RectTransform m_Transform;
        public ContentSizeFitter contentSizeFitter;
        public int index { get { return m_Index; } }//数据下标
        public int instanceID { get { return m_InstanceID; } }
        public GameObject gameObject { get { return m_GameObject; } }
        public RectTransform transform { get { return m_Transform; } }

        public Vector2 offset { get; set; }

        /// <summary>
        /// Must run before SetPos, because it caches the RectTransform that SetPos moves.
        /// </summary>
        public void SetData(int index, GameObject gameObject)
        {
            this.m_Index = index;
            this.m_GameObject = gameObject;
            this.m_Transform = gameObject.GetComponent<RectTransform>();
            this.m_InstanceID = gameObject.GetInstanceID();
        }

        /// <summary>
        /// Reassigns the row index whenever a pooled renderer is reused for another row.
        /// </summary>
        public void SetPos(Vector2 offset, int index)
        {
            this.m_Index = index;
            this.offset = offset;
            this.m_Transform.localPosition = offset;
        }

        public void Destroy()
        {
            UnityEngine.GameObject.Destroy(m_GameObject);
        }
    }


    public class XFlexView : XView, XIEvent
    {
        public class FlexViewEvent : UnityEvent<FlexItemRenderer>
        {

        }
        public class FlexViewLua : UnityEvent<int>
        {

        }
        public class FlexViewLua2 : UnityEvent<int, int>
        {

        }
        /// <summary>
        /// Raised once per renderer created, including the measuring renderer built in Init with
        /// index -1.
        /// </summary>
        private FlexViewEvent m_OnCreateRenderer = new FlexViewEvent();
        private FlexViewLua m_OnUpdateRendererLua = new FlexViewLua();
        private FlexViewLua m_OnRecycleRendererLua = new FlexViewLua();
        private FlexViewLua2 m_OnRefreshRendererLua = new FlexViewLua2();
        private UnityEvent m_OnCompleteLua = new UnityEvent();

        /// <summary>
        /// Serves both as the measuring renderer and as the source for clones; Update does nothing
        /// while it is null.
        /// </summary>
        public GameObject m_Template;
        public int totalCount;
        /// <summary>
        /// A gap added after every row, including the last, so the content height carries one
        /// trailing rowSpace.
        /// </summary>
        public float rowSpace;
        private XScrollRect scrollRect;
        private FlexItemRenderer contentRenderer = null;
        [SerializeField]
        private List<ItemRect> ItemRects = new List<ItemRect>();
        /// <summary>
        /// childPool holds the free renderers, and childAllPool holds every renderer ever created
        /// so that CalcContentSize can reclaim them.
        /// </summary>
        private List<FlexItemRenderer> childPool = new List<FlexItemRenderer>();
        private List<FlexItemRenderer> childAllPool = new List<FlexItemRenderer>();

        /// <summary>
        /// Dirty flag, consumed at most once per Update so that several scroll events in one frame
        /// cause one pass.
        /// </summary>
        private bool m_Recalculate = false;
        private RectTransform m_transform;
        Rect s_viewRect;
        /// <summary>
        /// The content position from the previous pass; OnVisualization compares against it to find
        /// the scroll direction.
        /// </summary>
        Vector2 curScrollPos = Vector2.zero;
        public FlexViewEvent onCreateRenderer { get { return m_OnCreateRenderer; } }
        public FlexViewLua onUpdateRendererLua { get { return m_OnUpdateRendererLua; } }
        public FlexViewLua2 onRefreshRendererLua { get { return m_OnRefreshRendererLua; } }
        public FlexViewLua onRecycleRendererLua { get { return m_OnRecycleRendererLua; } }
        public UnityEvent onCompleteLua { get { return m_OnCompleteLua; } }

        void Awake()
        {

            if (scrollRect == null)
            {
                // The XScrollRect must be on the same GameObject; Awake uses it without further
                // checks.
                scrollRect = GetComponent<XScrollRect>();
            }
            scrollRect.onValueChanged.AddListener((data) =>
            {
                this.ScrollCallback(data);
            });

            m_transform = this.gameObject.GetComponent<RectTransform>();
            // The viewport size is captured here only, so a later resize needs CalcRect to be
            // called again.
            CalcRect();
            m_Recalculate = true;
            curScrollPos = scrollRect.content.anchoredPosition;
        }

        public void Update()
        {
            if (m_Template == null)
                return;
            if (m_Recalculate)
            {
                OnVisualization();
                m_Recalculate = false;
            }
        }

        public void Init()
        {
            if (m_Template)
            {
                // The template is hidden so that it only serves for measuring and cloning.
                m_Template.SetActive(false);
            }
            if (contentRenderer == null)
            {
                contentRenderer = new FlexItemRenderer();
                contentRenderer.SetData(-1, m_Template);
                m_OnCreateRenderer.Invoke(contentRenderer);
            }
        }

        /// <summary> 
        /// 强制刷新 
        /// </summary> 
        public void ForceRefresh()
        {
            // With a negative count the previous layout and visible rows are kept unchanged; zero
            // rows hide them all and empty the content.
            if (totalCount < 0)
                return;
            CalcContentSize();
            m_Recalculate = true;
        }



        /// <summary>
        /// 重置整体大小
        /// </summary>
        private void CalcContentSize()
        {
            // The rows are rebuilt from scratch, so every visible flag starts false and the next
            // pass assigns renderers again. All renderers go back to the pool and are moved to
            // (-9999, -9999); those at pool positions at or beyond totalCount are also
            // deactivated. For example, with 5 renderers and totalCount 3, renderers 3 and 4 are
            // deactivated while all 5 are pooled.
            this.ItemRects.Clear();
            childPool.Clear();
            for (int i = 0; i < childAllPool.Count; i++)
            {
                if (i >= totalCount)
                {
                    childAllPool[i].gameObject.SetActive(false);
                }
                childAllPool[i].transform.localPosition = new Vector3(-9999f, -9999f, 0);
                childPool.Add(childAllPool[i]);
            }
            // Keeps the current content width and builds the height from zero.
            Vector2 total = new Vector2(scrollRect.content.sizeDelta.x, 0);

            // Lua fills the measuring renderer for each row through its instance ID and row index,
            // and its sizeDelta is read straight after.
            contentRenderer.gameObject.SetActive(true);
            for (int i = 0; i < totalCount; i++)
            {
                m_OnRefreshRendererLua.Invoke(contentRenderer.instanceID, i);
                ItemRect rect = new ItemRect();
                rect.size = contentRenderer.transform.sizeDelta;
                // With row heights 100 and 80 and rowSpace 10, pos.y is 0 and then -110, and
                // total.y ends at 200.
                rect.pos = new Vector2(total.x, -total.y);//一列时只需要Y坐标
                total.y += rect.size.y + rowSpace;
                ItemRects.Add(rect);
            }
            scrollRect.content.sizeDelta = total;
            contentRenderer.gameObject.SetActive(false);
        }

        protected RectTransform GetCreateItemParent()
        {
            return scrollRect.content;
        }

        /// <summary>
        /// 滚动回调
        /// </summary>
        /// <param name="data"></param>
        private void ScrollCallback(Vector2 data)
        {
            // With no rows, scroll events do not schedule a pass.
            if (totalCount <= 0)
                return;
            m_Recalculate = true;
        }

        /// <summary>
        /// With a view height of 600, yMin is 0 at the top and yMax is -600 at the bottom.
        /// </summary>
        public void CalcRect()
        {
            float testWidth = m_transform.sizeDelta.x;
            float testHeight = m_transform.sizeDelta.y;
            s_viewRect.xMin = 0;
            s_viewRect.xMax = testWidth;
            s_viewRect.yMin = 0;
            s_viewRect.yMax = -testHeight;
        }

        /// <summary>
        /// Only the y axis is tested: a row counts as visible while content y plus row y lies in
        /// [-height, row height]. For example, with content y at 250 and the row at -200, the value
        /// 50 is visible in a 600-high view. A row at -900 gives -650 and is hidden.
        /// </summary>
        private bool inViewRect(ItemRect item)
        {
            Vector2 pos = scrollRect.content.anchoredPosition;
            pos.x += item.pos.x;
            pos.y += item.pos.y;
            if (pos.y <= s_viewRect.yMin + item.size.y && pos.y >= s_viewRect.yMax)
            {
                return true;
            }
            return false;
        }

        private void OnVisualization()
        {
            // A non-negative offset means the content moved up, that is, the user scrolled toward
            // later rows.
            float offVal = scrollRect.content.anchoredPosition.y - curScrollPos.y;
            curScrollPos = scrollRect.content.anchoredPosition;
            if (offVal >= 0)
            {
                // Rows are visited in the scroll direction, so rows leaving the view return their
                // renderers to the pool before the rows entering it ask for one. This lets
                // renderers be reused instead of newly instantiated.
                for (int i = 0; i < totalCount; ++i)
                {
                    UpdateItem(ItemRects[i], i);
                }
            }
            else
                for (int i = totalCount - 1; i >= 0; --i)
                {
                    UpdateItem(ItemRects[i], i);
                }
        }
      

        private void UpdateItem(ItemRect itemRect, int index)
        {
            if (inViewRect(itemRect))
            {
                if (!itemRect.visible)//不可见 但在当前可见范围内
                {
                    itemRect.visible = true;
                    FlexItemRenderer child = PopInstance(index, itemRect.pos);
                    itemRect.render = child;
                    m_OnUpdateRendererLua.Invoke(child.instanceID);
                }
                else
                {
                    // Rows that are already visible are still sent to Lua on every pass, so each
                    // scroll refreshes all visible rows.
                    if (itemRect.render != null)
                        m_OnUpdateRendererLua.Invoke(itemRect.render.instanceID);
                }
            }
            else
            {
                if (itemRect.visible)//原来可见现在不在当前渲染范围
                {
                    itemRect.visible = false;
                    if (itemRect.render != null)
                    {
                        // The renderer is already inactive and pooled when Lua receives the
                        // recycle callback for its instance ID.
                        PushInstance(itemRect.render);
                        m_OnRecycleRendererLua.Invoke(itemRect.render.instanceID);
                        itemRect.render = null;
                    }
                }
            }
        }

        private FlexItemRenderer PopInstance(int index, Vector2 offset)
        {
            if (childPool == null)
                childPool = new List<FlexItemRenderer>();
            FlexItemRenderer instance = null;

            // The pool is used first-in first-out. A clone is made only when the pool is empty,
            // and it goes under the scroll content and into childAllPool.
            if (childPool.Count <= 0)
            {
                instance = new FlexItemRenderer();
                instance.SetData(index, GameObject.Instantiate(m_Template, GetCreateItemParent(), false));
                m_OnCreateRenderer.Invoke(instance);
                childAllPool.Add(instance);
            }
            else
            {
                instance = childPool[0];
                childPool.RemoveAt(0);
            }
            instance.gameObject.SetActive(true);
            instance.SetPos(offset, index);
            return instance;
        }

        private void PushInstance(FlexItemRenderer render)
        {
            if (childPool == null)
                childPool = new List<FlexItemRenderer>();
            render.gameObject.SetActive(false);
            childPool.Add(render);
        }
        private Vector2 GetPreferredSize(FlexItemRenderer renderer)
        {
            // The layout is rebuilt first so the sizes read afterwards are current. The renderer's
            // GameObject must carry a ContentSizeFitter.
            LayoutRebuilder.ForceRebuildLayoutImmediate(renderer.transform);
            return new Vector2(HandleSelfFittingAlongAxis(0, renderer), HandleSelfFittingAlongAxis(1, renderer));
        }

        private float HandleSelfFittingAlongAxis(int axis, FlexItemRenderer renderer)
        {
            if (renderer.contentSizeFitter == null)
            {
                renderer.contentSizeFitter = renderer.gameObject.GetComponent<ContentSizeFitter>();
            }
            // For each axis, MinSize mode reads the minimum size, and every other mode reads the
            // preferred size.
            ContentSizeFitter.FitMode fitting = (axis == 0 ? renderer.contentSizeFitter.horizontalFit : renderer.contentSizeFitter.verticalFit);
            if (fitting == ContentSizeFitter.FitMode.MinSize)
                return LayoutUtility.GetMinSize(renderer.transform, axis);
            else
                return LayoutUtility.GetPreferredSize(renderer.transform, axis);
        }

        public void ScrollToIndex(int index, float smoothTime = 0.1f, float offsetX = 0, float offsetY = 0)
        {
            // index must be below the row count, because the null check does not guard the range.
            if (!scrollRect || ItemRects[index] == null)
                return;
            // For a row at y -110 with offsetY 20, the target is (offsetX, 130).
            Vector2 position = new Vector2(0, Mathf.Abs(ItemRects[index].pos.y));
            position.x += offsetX;
            position.y += offsetY;
            scrollRect.ScrollToPosition(position, smoothTime);
        }

        private void ClearAll()
        {
            // Only the row layout is dropped; pooled renderers are left untouched.
            this.ItemRects.Clear();
        }
        
        public override void ClearEvent()
        {
            // Afterwards each event is null, so its public getter also returns null.
            base.ClearEvent();
            if (m_OnCreateRenderer != null)
            {
                m_OnCreateRenderer.RemoveAllListeners();
                m_OnCreateRenderer = null;
            }
            if (m_OnUpdateRendererLua != null)
            {
                m_OnUpdateRendererLua.RemoveAllListeners();
                m_OnUpdateRendererLua = null;
            }
            if (m_OnRefreshRendererLua != null)
            {
                m_OnRefreshRendererLua.RemoveAllListeners();
                m_OnRefreshRendererLua = null;
            }
            if (m_OnRecycleRendererLua != null)
            {
                m_OnRecycleRendererLua.RemoveAllListeners();
                m_OnRecycleRendererLua = null;
            }
            if (m_OnDestroy != null)
            {
                m_OnDestroy.RemoveAllListeners();
                m_OnDestroy = null;
            }
            if (m_OnCompleteLua != null)
            {
                m_OnCompleteLua.RemoveAllListeners();
                m_OnCompleteLua = null;
            }
        }

        public override void OnDestroy()
        {
            // Events are cleared and rows dropped before the base class runs its own teardown.
            ClearEvent();
            ClearAll();//释放资源

            base.OnDestroy();
        }
    }
}
